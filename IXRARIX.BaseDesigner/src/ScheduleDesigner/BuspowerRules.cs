/*
 * A WinForms user control that shows one buspower value with a label and lets the user edit it as
 * a number. SetRule stores a rule, copies its value into the Buspower field and fills the label
 * and textbox. Key events limit typing to numeric characters. Leaving the textbox parses the text,
 * clamps it to MinBuspower..MaxBuspower and stores it in the field. GetBuspowerRule copies the
 * field back into the rule before returning it, so edits reach the rule only through that call or
 * ReadForm.
 */
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    public class BuspowerRules : UserControl
    {
        /// <summary>
        /// The last accepted value. It is set by SetRule and by a valid edit on losing focus, and a
        /// failed parse restores the textbox from it.
        /// </summary>
        private double Buspower;
        private BuspowerRule Rule;
        /// <summary>
        /// Tracked from KeyDown and KeyUp so KeyPress can tell the Ctrl shortcuts apart from plain
        /// control characters.
        /// </summary>
        private bool holdingCTRL = false;

        /// <summary>
        /// Inclusive limits for the clamp in txtBuspower_LostFocus. A negative MinBuspower also
        /// lets the minus sign be typed.
        /// </summary>
        public int MaxBuspower = 1000, MinBuspower = -1000;
        private IContainer components;
        private LabelX lblBuspower;
        private DevComponents.DotNetBar.Controls.TextBoxX txtBuspower;

        public BuspowerRules()
        {
            this.InitializeComponent();
            // Set after InitializeComponent because the setter writes to txtBuspower, which must
            // already exist.
            this.MaxTextboxChars = 6;

            // hook lost focus to check values only when leaving the textbox
            this.txtBuspower.LostFocus += txtBuspower_LostFocus;
        }

        // Pass in a buspower rule and it is displayed accordingly
        public void SetRule(BuspowerRule rule)
        {
            this.Rule = rule;
            this.Buspower = rule.Buspower;

            // FillForm shows the rule's own Buspower in the textbox, which matches the field just
            // set.
            FillForm();
        }
        public int MaxTextboxChars
        {
            get { return this.txtBuspower.MaxLength; }
            set
            {
                this.txtBuspower.MaxLength = value;
            }
        }

        public double GetBuspower()
        {
            return this.Buspower;
        }

        /// <summary>
        /// Writes the edited value into the stored rule first, so the returned rule reflects the
        /// last accepted edit.
        /// </summary>
        public BuspowerRule GetBuspowerRule()
        {
            ReadForm();
            return this.Rule;
        }

        //Fill in the data into UI controls provided
        public void FillForm()
        {
            // With no rule, default text is shown, but the Buspower field keeps its previous
            // value.
            if (this.Rule == null)
            {
                this.lblBuspower.Text = "Buspower";
                this.txtBuspower.Text = "0";
                return;
            }

            this.lblBuspower.Text = nameOverride(this.Rule.Name);
            this.txtBuspower.Text = this.Rule.Buspower.ToString();
        }

        /// <summary>
        /// Matching is case-insensitive and by substring, tested in order, so the first match wins.
        /// For example, "NLIGHT AIR Buspower" gives "nLight Air Control Power".
        /// </summary>
        private string nameOverride(string name)
        {
            if (string.IsNullOrEmpty(name)) return "Buspower";
            string lower = name.ToLower();
            if (lower.Contains("nlight air")) return "nLight Air Control Power";
            if (lower.Contains("nlight buspower")) return "nLight Buspower (ma)";
            if (lower.Contains("fresco")) return "Fresco Control Power";
            return name;
        }

        public void ReadForm()
        {
            Rule.Buspower = this.Buspower;
        }

        #region Keypress Logic, allow what we want to be sent through, reject other bad characters

        private void txtBuspower_KeyPress(object sender, KeyPressEventArgs e)
        {
            //We want to allow the ctrl_c, ctrl_v, and ctrl_x commands so that users can copy and paste perhaps betweeen room suggestions
            if (this.holdingCTRL)
            {
                //if key pressed was ctrl+c, ctrl+v, or ctrl+x   
                //3 is ctrl+c
                //22 is ctrl+v
                //24 is ctrl+x
                //1 is ctrl+A (select all)
                if (e.KeyChar == 1 || e.KeyChar == 3 || e.KeyChar == 22 || e.KeyChar == 24)
                {
                    return;  // dont bother suppressing
                }
            }

            // Only the first character of the culture's decimal separator and negative sign is
            // passed to the check.
            var seperator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            var minus = Project.Project.Instance.CultureNegativeSign[0];
            //verify that there is no funny business in the textbox, limit input to numbers
            if (Common.StringHelper.SuppressTextboxKeyPressCheck(txtBuspower.Text ?? "", e.KeyChar, txtBuspower.SelectionStart, txtBuspower.SelectionLength, seperator, minus, this.MinBuspower < 0, true))
                e.Handled = true; //suppress anything out those values
        }

        private void txtBuspower_KeyDown(object sender, KeyEventArgs e)
        {
            //use for allowing ctrl_c, ctrl_v, and ctrl_x
            //do not need to consider the ctrl_z command because of DotNetBar implementation
            this.holdingCTRL = e.Control;
        }

        private void txtBuspower_KeyUp(object sender, KeyEventArgs e)
        {
            //use for allowing ctrl_c, ctrl_v, and ctrl_x
            //do not need to consider the ctrl_z command because of DotNetBar implementation
            this.holdingCTRL = e.Control;
        }

        #endregion

        /// <summary>
        /// TryParse uses the current culture. If the text is not a number, the textbox reverts to
        /// the last accepted value. Otherwise the value is clamped, so with the default limits 1500
        /// becomes 1000 and -2000 becomes -1000.
        /// </summary>
        private void txtBuspower_LostFocus(object sender, EventArgs e)
        {
            double buspowerval = Buspower;
            if (!double.TryParse(this.txtBuspower.Text, out buspowerval))
            {
                this.txtBuspower.Text = Buspower.ToString();
                return;
            }
            if (buspowerval > this.MaxBuspower) buspowerval = this.MaxBuspower;
            else if (buspowerval < this.MinBuspower) buspowerval = this.MinBuspower;
            Buspower = buspowerval;
            this.txtBuspower.Text = buspowerval.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label docks left and the textbox docks right. Key handlers are wired here, while
        /// LostFocus is hooked in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblBuspower = new DevComponents.DotNetBar.LabelX();
            this.txtBuspower = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // lblBuspower
            // 
            this.lblBuspower.AutoSize = true;
            // 
            // 
            // 
            this.lblBuspower.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBuspower.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblBuspower.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.lblBuspower.Location = new System.Drawing.Point(0, 0);
            this.lblBuspower.Name = "lblBuspower";
            this.lblBuspower.PaddingLeft = 1;
            this.lblBuspower.PaddingTop = 3;
            this.lblBuspower.Size = new System.Drawing.Size(52, 20);
            this.lblBuspower.TabIndex = 0;
            this.lblBuspower.Text = "Buspower:";
            // 
            // txtBuspower
            // 
            this.txtBuspower.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtBuspower.Border.Class = "TextBoxBorder";
            this.txtBuspower.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtBuspower.DisabledBackColor = System.Drawing.Color.White;
            this.txtBuspower.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtBuspower.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.txtBuspower.ForeColor = System.Drawing.Color.Black;
            this.txtBuspower.Location = new System.Drawing.Point(150, 0);
            this.txtBuspower.Name = "txtBuspower";
            this.txtBuspower.PreventEnterBeep = true;
            this.txtBuspower.Size = new System.Drawing.Size(50, 22);
            this.txtBuspower.TabIndex = 1;
            this.txtBuspower.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBuspower_KeyDown);
            this.txtBuspower.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBuspower_KeyPress);
            this.txtBuspower.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtBuspower_KeyUp);
            // 
            // BuspowerRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtBuspower);
            this.Controls.Add(this.lblBuspower);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "BuspowerRules";
            this.Size = new System.Drawing.Size(200, 24);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
