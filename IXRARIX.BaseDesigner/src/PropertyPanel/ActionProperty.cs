/*
 * Shows a command's action bar in the property panel: btnConfirm, btnCancel and up to three
 * command-specific buttons. RenderPropertyValue reads the BaseCommand from MyProperty.Value and
 * stores it in currentCommand. It shows each button only when the command defines it and fills it
 * from that button's data. The click handlers then send Confirm to Execute, Cancel to Cancel and
 * the three extra buttons to CommandButtonClicked. Button positions are set when the inner panel
 * is resized.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Commands;
using System;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    public class ActionProperty : BaseProperty
    {
        /// <summary>
        /// Command rendered last; every click handler calls into it, so RenderPropertyValue must
        /// run before any button can be clicked.
        /// </summary>
        protected BaseCommand currentCommand;

        public ActionProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the inherited label so only the buttons show, and copies the control's Enabled
        /// state onto each button. Setting PropertyType to Command last overrides whatever the base
        /// constructor chose and switches the background to the accent color.
        /// </summary>
        public ActionProperty(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            this.lblLabel.Visible = false;

            this.btn1.ForeColor = System.Drawing.Color.White;
            this.btn2.ForeColor = System.Drawing.Color.White;
            this.btn3.ForeColor = System.Drawing.Color.White;

            this.btn1.Enabled = this.Enabled;
            this.btn2.Enabled = this.Enabled;
            this.btn3.Enabled = this.Enabled;
            this.btnCancel.Enabled = this.Enabled;

            this.PropertyType = PropertyTypes.Command;
        }

        /// <summary>
        /// Ignores both parameters and reads the command from MyProperty.Value, so the stored value
        /// must be a BaseCommand.
        /// </summary>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            currentCommand = (BaseCommand)MyProperty.Value;

            this.btn1.Visible = currentCommand.CommandButton1 != null;
            this.btn2.Visible = currentCommand.CommandButton2 != null;
            this.btn3.Visible = currentCommand.CommandButton3 != null;

            this.btnCancel.Visible = currentCommand.Cancelbutton != null;

            // Each present slot is reset first so text, symbol or image left from a previously
            // rendered command can't show through. Then one of image, text or symbol is filled: an
            // image wins; otherwise a name longer than one character, e.g. "Undo", becomes the
            // text, and a one-character or empty name goes to Symbol.
            CommandButton cBtn = null;
            if (currentCommand.CommandButton1 != null)
            {
                cBtn = currentCommand.CommandButton1;

                this.btn1.Text = "";
                this.btn1.Symbol = "";
                this.btn1.Image = null;
                this.btn1.Tooltip = cBtn.Tooltip;
                // The Tag carries the CommandButton back to CommandButtonClicked when the button
                // is pressed; the same holds for btn2 and btn3.
                this.btn1.Tag = cBtn;
                if (cBtn.Image != null)
                {
                    this.btn1.Image = cBtn.Image;
                }
                else if (cBtn.Name.Length > 1)
                {
                    this.btn1.Text = cBtn.Name;
                }
                else
                {
                    this.btn1.Symbol = cBtn.Name;
                }
            }
            if (currentCommand.CommandButton2 != null)
            {
                cBtn = currentCommand.CommandButton2;

                this.btn2.Text = "";
                this.btn2.Symbol = "";
                this.btn2.Image = null;
                this.btn2.Tooltip = cBtn.Tooltip;
                this.btn2.Tag = cBtn;
                if (cBtn.Image != null)
                {
                    this.btn2.Image = cBtn.Image;
                }
                else if (cBtn.Name.Length > 1)
                {
                    this.btn2.Text = cBtn.Name;
                }
                else
                {
                    this.btn2.Symbol = cBtn.Name;
                }
            }
            if (currentCommand.CommandButton3 != null)
            {
                cBtn = currentCommand.CommandButton3;

                this.btn3.Text = "";
                this.btn3.Symbol = "";
                this.btn3.Image = null;
                this.btn3.Tooltip = cBtn.Tooltip;
                this.btn3.Tag = cBtn;
                if (cBtn.Image != null)
                {
                    this.btn3.Image = cBtn.Image;
                }
                else if (cBtn.Name.Length > 1)
                {
                    this.btn3.Text = cBtn.Name;
                }
                else
                {
                    this.btn3.Symbol = cBtn.Name;
                }
            }


            // Confirm shows only for commands that set showEndButton.
            this.btnConfirm.Visible = currentCommand.showEndButton;

            // Cancel sits right after Confirm when Confirm is shown, e.g. Confirm at 0 with width
            // 40 puts Cancel at 40; otherwise Cancel moves to the left edge.
            this.btnCancel.Left = this.btnConfirm.Visible ? this.btnConfirm.Left + this.btnConfirm.Width : 0;
        }

        /// <summary>
        /// Lays the buttons in one row at the top: Confirm at the left edge, then btn1 to btn3 at
        /// 32 pixels each, chained after btnCancel's current right edge with no gap since p is 0.
        /// For example, Cancel at 40 with width 44 puts btn1 at 84, btn2 at 116 and btn3 at 148.
        /// The width computed from the panel is replaced by the fixed 32.
        /// </summary>
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            int p = 0;
            int width = (panel1.Width - p * 2) / 4;
            int t = 0;

            btnConfirm.Top =  btnCancel.Top = btn1.Top = btn2.Top = btn3.Top = t;


            width = 32;
            btn1.Width = width;
            btn2.Width = width;
            btn3.Width = width;

            btnConfirm.Left = 0;
            this.btn1.Left = btnCancel.Left + btnCancel.Width + p;
            this.btn2.Left = btn1.Left + btn1.Width + p;
            this.btn3.Left = btn2.Left + btn2.Width + p;
        }

        /// <summary>
        /// Confirm runs the current command.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {
            currentCommand.Execute();
        }

        /// <summary>
        /// The three extra-button handlers share one shape: the sender's Tag, set in
        /// RenderPropertyValue, is the CommandButton handed to the command.
        /// </summary>
        private void btn3_Click(object sender, EventArgs e)
        {
            ButtonX btn = (ButtonX)sender;
            currentCommand.CommandButtonClicked((CommandButton) btn.Tag);
        }

        private void btn1_Click(object sender, EventArgs e)
        {
            ButtonX btn = (ButtonX)sender;
            currentCommand.CommandButtonClicked((CommandButton)btn.Tag);
        }

        private void btn2_Click(object sender, EventArgs e)
        {
            ButtonX btn = (ButtonX)sender;
            currentCommand.CommandButtonClicked((CommandButton)btn.Tag);
        }

        /// <summary>
        /// Cancel aborts the current command.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            currentCommand.Cancel();
        }

        #region Destroy
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btn2;
        private DevComponents.DotNetBar.ButtonX btn1;
        private DevComponents.DotNetBar.ButtonX btnConfirm;
        private DevComponents.DotNetBar.ButtonX btn3;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn3 = new DevComponents.DotNetBar.ButtonX();
            this.btnConfirm = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btn2 = new DevComponents.DotNetBar.ButtonX();
            this.btn1 = new DevComponents.DotNetBar.ButtonX();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btn3);
            this.panel1.Controls.Add(this.btnConfirm);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btn2);
            this.panel1.Controls.Add(this.btn1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(363, 33);
            this.panel1.TabIndex = 9;
            this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
            // 
            // btn3
            // 
            this.btn3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn3.Location = new System.Drawing.Point(309, 4);
            this.btn3.Name = "btn3";
            this.btn3.Size = new System.Drawing.Size(57, 30);
            this.btn3.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btn3.SymbolColor = System.Drawing.Color.White;
            this.btn3.SymbolSize = 12F;
            this.btn3.TabIndex = 3;
            this.btn3.Text = "btn3";
            this.btn3.Click += new System.EventHandler(this.btn3_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnConfirm.Location = new System.Drawing.Point(99, 3);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(40, 30);
            this.btnConfirm.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnConfirm.SymbolColor = System.Drawing.Color.White;
            this.btnConfirm.SymbolSize = 12F;
            this.btnConfirm.TabIndex = 10;
            this.btnConfirm.Text = "End";
            this.btnConfirm.Tooltip = "Execute Command";
            this.btnConfirm.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Location = new System.Drawing.Point(145, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(44, 30);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnCancel.SymbolColor = System.Drawing.Color.White;
            this.btnCancel.SymbolSize = 12F;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Tooltip = "Cancel command (Esc)";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btn2
            // 
            this.btn2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn2.Location = new System.Drawing.Point(257, 1);
            this.btn2.Name = "btn2";
            this.btn2.Size = new System.Drawing.Size(35, 30);
            this.btn2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btn2.SymbolColor = System.Drawing.Color.White;
            this.btn2.SymbolSize = 12F;
            this.btn2.TabIndex = 1;
            this.btn2.Text = "btn2";
            this.btn2.Click += new System.EventHandler(this.btn2_Click);
            // 
            // btn1
            // 
            this.btn1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn1.Location = new System.Drawing.Point(238, 10);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(54, 30);
            this.btn1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btn1.Symbol = "\uF0E2";
            this.btn1.SymbolColor = System.Drawing.Color.White;
            this.btn1.SymbolSize = 12F;
            this.btn1.TabIndex = 0;
            this.btn1.Text = "btn1";
            this.btn1.Click += new System.EventHandler(this.btn1_Click);
            // 
            // ActionProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
            this.Controls.Add(this.panel1);
            this.Name = "ActionProperty";
            this.Size = new System.Drawing.Size(366, 33);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
