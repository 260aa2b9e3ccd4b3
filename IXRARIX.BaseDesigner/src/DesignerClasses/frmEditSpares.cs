/*
 * Borderless dialog for editing a spares setting, given either as an absolute count or as a
 * percentage with a minimum. The constructor copies the incoming values into public fields and
 * text boxes. Shown picks the mode and then turns on EnableEvents, which wires the OK, Cancel,
 * radio and lost-focus handlers; FormClosing unwires them. OK parses and clamps all three boxes
 * back into the public fields and sets DialogResult. Mouse handlers on the form, panel, title and
 * label let the user drag the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    using Project = IXRARIX.Project;
    public class frmEditSpares : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Form UI Move Code

        /// <summary>
        /// Set by MouseDown and cleared by MouseUp; MouseMove moves the form only while it is true.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Cursor position at the press, relative to the control that was pressed; MouseMove keeps
        /// this point under the cursor.
        /// </summary>
        private Point lastLocation;

        /// <summary>
        /// These four fields are inputs on construction and results after OK, which keeps percent
        /// in 0..100 and the other two at 0 or above.
        /// </summary>
        public bool usePercent;
        public int absolute;
        public int percent;
        public int minimum;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private RadioButton rdPercent;
        private RadioButton rdAbsolute;
        private DevComponents.DotNetBar.LabelX lblMin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPercent;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAbsolute;

        #endregion Form UI Move Code

        /// <summary>
        /// Initializes a new instance of the <see cref="frmEditSpares"/> class.
        /// </summary>
        private frmEditSpares() => this.InitializeComponent();

        /// <summary>
        /// Initializes a new instance of the <see cref="frmEditSpares"/> class.
        /// </summary>
        public frmEditSpares(bool UsePercent, int Absolute, int Percent, int Min)
        {
            // Must run first, because it creates the text boxes that the following lines fill.
            this.InitializeComponent();

            this.usePercent = UsePercent;
            this.absolute = Absolute;
            this.percent = Percent;
            this.minimum = Min;

            // All three boxes are filled, so OK hands back the values of the inactive mode
            // unchanged.
            this.txtPercent.Text = Percent.ToString();
            this.txtMin.Text = Min.ToString();
            this.txtAbsolute.Text = Absolute.ToString();

            // Form UI Move Code
            this.MouseDown += this.Form1_MouseDown;
            // The same three drag handlers go on the form, panel, title and label, so a drag can
            // start on any of them.
            this.MouseUp += this.Form1_MouseUp;
            this.MouseMove += this.Form1_MouseMove;
            this.panelEx1.MouseDown += this.Form1_MouseDown;
            this.panelEx1.MouseUp += this.Form1_MouseUp;
            this.panelEx1.MouseMove += this.Form1_MouseMove;
            this.lblTitle.MouseDown += this.Form1_MouseDown;
            this.lblTitle.MouseUp += this.Form1_MouseUp;
            this.lblTitle.MouseMove += this.Form1_MouseMove;
            this.lblMin.MouseDown += this.Form1_MouseDown;
            this.lblMin.MouseUp += this.Form1_MouseUp;
            this.lblMin.MouseMove += this.Form1_MouseMove;
            this.txtAbsolute.KeyPress += this.txtInt_KeyPress;
            this.txtPercent.KeyPress += this.txtInt_KeyPress;
            this.txtMin.KeyPress += this.txtInt_KeyPress;
            this.FormClosing += this.frmEditSpares_FormClosing;
            this.Shown += this.frmEditSpares_Shown;
        }

        /// <summary>
        /// Guards the setter so each handler is added at most once and removed only if it was
        /// added.
        /// </summary>
        private bool _EnableEvents = false;
        public bool EnableEvents
        {
            get => this._EnableEvents;
            set
            {
                if (value && !this._EnableEvents)
                {
                    this._EnableEvents = true;
                    this.btnOK.Click += this.btnOK_Click;
                    this.btnCancel.Click += this.btnCancel_Click;
                    this.rdAbsolute.CheckedChanged += this.rdAbsolute_CheckedChanged;
                    this.txtAbsolute.LostFocus += this.txtInt_LostFocus;
                    this.txtPercent.LostFocus += this.txtInt_LostFocus;
                    this.txtMin.LostFocus += this.txtInt_LostFocus;
                }
                else if (!value && this._EnableEvents)
                {
                    this._EnableEvents = false;
                    this.btnOK.Click -= this.btnOK_Click;
                    this.btnCancel.Click -= this.btnCancel_Click;
                    this.rdAbsolute.CheckedChanged -= this.rdAbsolute_CheckedChanged;
                    this.txtAbsolute.LostFocus -= this.txtInt_LostFocus;
                    this.txtPercent.LostFocus -= this.txtInt_LostFocus;
                    this.txtMin.LostFocus -= this.txtInt_LostFocus;
                }
            }
        }

        /// <summary>
        /// Clicking Percent unchecks rdAbsolute and raises this event as well, so this one handler
        /// switches the boxes in both directions.
        /// </summary>
        private void rdAbsolute_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rdAbsolute.Checked)
            {
                this.txtAbsolute.Enabled = true;
                this.txtPercent.Enabled = false;
                this.txtMin.Enabled = false;
                this.txtAbsolute.SelectAll();
                this.txtAbsolute.Focus();
            }
            else
            {
                this.txtAbsolute.Enabled = false;
                this.txtPercent.Enabled = true;
                this.txtMin.Enabled = true;
                this.txtPercent.SelectAll();
                this.txtPercent.Focus();
            }
        }

        #region Move Form UI Code

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            this.mouseDown = true;
            this.lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.mouseDown)
            {
                // Offsets the form by the cursor's movement since the press. Example: form at
                // (100,100), pressed at (10,5), cursor now at (15,8) gives (105,103).
                this.Location = new Point((this.Location.X - this.lastLocation.X) + e.X, (this.Location.Y - this.lastLocation.Y) + e.Y);
                // Repaints at once, so the form does not smear while it is dragged.
                this.Update();
            }
        }

        #endregion Move Form UI Code

        private void btnOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;

            this.usePercent = this.rdPercent.Checked;

            // TryParse writes 0 when parsing fails, so an empty or unparseable box becomes 0 here
            // rather than keeping the old value.
            int.TryParse(this.txtAbsolute.Text, out this.absolute);
            if (this.absolute < 0) this.absolute = 0;

            int.TryParse(this.txtPercent.Text, out this.percent);
            // For example, "150" becomes 100 and "-5" becomes 0; absolute and minimum have no
            // upper clamp.
            if (this.percent > 100) this.percent = 100;
            else if (this.percent < 0) this.percent = 0;

            int.TryParse(this.txtMin.Text, out this.minimum);
            if (this.minimum < 0) this.minimum = 0;

            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Turning EnableEvents off unhooks the buttons and lost-focus handlers, and it also makes
        /// ProcessCmdKey stop treating Escape as Cancel.
        /// </summary>
        private void frmEditSpares_FormClosing(object sender, FormClosingEventArgs e) => EnableEvents = false;

        private void Form1_MouseUp(object sender, MouseEventArgs e) => this.mouseDown = false;

        /// <summary>
        /// Normalises a box when it loses focus. Blank, unparseable or negative text becomes "0",
        /// and the percent box is capped at "100". For example, "abc" gives "0", "250" in the
        /// percent box gives "100", and "250" in the minimum box is left unchanged.
        /// </summary>
        private void txtInt_LostFocus(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX txtBoxX = sender as DevComponents.DotNetBar.Controls.TextBoxX;

            if (string.IsNullOrWhiteSpace(txtBoxX.Text))
            {
                txtBoxX.Text = "0";
                return;
            }

            int outInt = 0;
            if (!int.TryParse(txtBoxX.Text, out outInt))
            {
                txtBoxX.Text = "0";
                return;
            }

            if(outInt < 0)
            {
                txtBoxX.Text = "0";
                return;
            }
            else if (sender == txtPercent)
            {
                if(outInt > 100)
                {
                    txtBoxX.Text = "100";
                    return;
                }
            }
        }

        private void txtInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the first character of the project's culture decimal separator and negative
            // sign is used, so both strings must be non-empty.
            char decimalSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negativeSign = Project.Project.Instance.CultureNegativeSign[0];
            DevComponents.DotNetBar.Controls.TextBoxX txtBoxX = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            // A true result marks the key as handled, so the typed character never reaches the
            // box.
            bool cancel = StringHelper.SuppressTextboxKeyPressCheck(txtBoxX.Text ?? "", e.KeyChar, txtBoxX.SelectionStart, txtBoxX.SelectionLength, decimalSep, negativeSign, false, false);
            if(cancel == true)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Processes the cmd key.
        /// </summary>
        /// <param name="msg">The MSG value.</param>
        /// <param name="keyData">The keydata value.</param>
        /// <returns>True if key data command is not supported; otherwise false.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape cancels only while EnableEvents is on; before Shown finishes or once closing
            // has begun, it goes to the base handling.
            if (keyData == Keys.Escape)
            {
                if (this.EnableEvents)
                {
                    this.btnCancel_Click(null, null);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void frmEditSpares_Shown(object sender, EventArgs e)
        {
            // EnableEvents is still off here, so checking rdPercent does not run
            // rdAbsolute_CheckedChanged; this block sets the enabled state and focus itself. In
            // the else branch rdAbsolute is already checked from the designer defaults.
            if (this.usePercent)
            {
                this.rdPercent.Checked = true;
                this.txtAbsolute.Enabled = false;
                this.txtPercent.Enabled = true;
                this.txtMin.Enabled = true;
                this.txtPercent.SelectAll();
                this.txtPercent.Focus();
            }
            else
            {
                this.txtAbsolute.Enabled = true;
                this.txtPercent.Enabled = false;
                this.txtMin.Enabled = false;
                this.txtAbsolute.SelectAll();
                this.txtAbsolute.Focus();
            }
            // Enabling events last means the setup above raises none of the handlers.
            EnableEvents = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent never assigns components, so the null-conditional call skips
                // it here.
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panelEx1 = new PanelEx();
            txtMin = new DevComponents.DotNetBar.Controls.TextBoxX();
            txtPercent = new DevComponents.DotNetBar.Controls.TextBoxX();
            lblMin = new DevComponents.DotNetBar.LabelX();
            txtAbsolute = new DevComponents.DotNetBar.Controls.TextBoxX();
            rdPercent = new RadioButton();
            rdAbsolute = new RadioButton();
            lblTitle = new DevComponents.DotNetBar.LabelX();
            btnCancel = new DevComponents.DotNetBar.ButtonX();
            btnOK = new DevComponents.DotNetBar.ButtonX();
            panelEx1.SuspendLayout();
            SuspendLayout();

            panelEx1.CanvasColor = SystemColors.Control;
            panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            panelEx1.Controls.Add(txtMin);
            panelEx1.Controls.Add(txtPercent);
            panelEx1.Controls.Add(lblMin);
            panelEx1.Controls.Add(txtAbsolute);
            panelEx1.Controls.Add(rdPercent);
            panelEx1.Controls.Add(rdAbsolute);
            panelEx1.Controls.Add(lblTitle);
            panelEx1.Controls.Add(btnCancel);
            panelEx1.Controls.Add(btnOK);
            panelEx1.DisabledBackColor = Color.Empty;
            panelEx1.Dock = DockStyle.Fill;
            panelEx1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            panelEx1.Location = new Point(0, 0);
            panelEx1.Margin = new Padding(2, 2, 2, 2);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new Size(227, 175);
            panelEx1.Style.Alignment = StringAlignment.Center;
            panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            panelEx1.Style.Border = eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 0;

            txtMin.BackColor = Color.White;
            txtMin.Border.Class = "TextBoxBorder";
            txtMin.Border.CornerType = eCornerType.Square;
            txtMin.DisabledBackColor = Color.White;
            txtMin.ForeColor = Color.Black;
            txtMin.Location = new Point(109, 108);
            txtMin.MaxLength = 3;
            txtMin.Name = "txtMin";
            txtMin.PreventEnterBeep = true;
            txtMin.Size = new Size(100, 23);
            txtMin.TabIndex = 17;
            txtMin.Text = "0";

            txtPercent.BackColor = Color.White;
            txtPercent.Border.Class = "TextBoxBorder";
            txtPercent.Border.CornerType = eCornerType.Square;
            txtPercent.DisabledBackColor = Color.White;
            txtPercent.ForeColor = Color.Black;
            txtPercent.Location = new Point(109, 73);
            txtPercent.MaxLength = 3;
            txtPercent.Name = "txtPercent";
            txtPercent.PreventEnterBeep = true;
            txtPercent.Size = new Size(100, 23);
            txtPercent.TabIndex = 16;
            txtPercent.Text = "0";

            lblMin.AutoSize = true;
            lblMin.BackgroundStyle.CornerType = eCornerType.Square;
            lblMin.Location = new Point(20, 108);
            lblMin.Name = "lblMin";
            lblMin.Size = new Size(56, 18);
            lblMin.TabIndex = 15;
            lblMin.Text = "Minimum:";

            txtAbsolute.BackColor = Color.White;
            txtAbsolute.Border.Class = "TextBoxBorder";
            txtAbsolute.Border.CornerType = eCornerType.Square;
            txtAbsolute.DisabledBackColor = Color.White;
            txtAbsolute.ForeColor = Color.Black;
            txtAbsolute.Location = new Point(109, 38);
            txtAbsolute.MaxLength = 5;
            txtAbsolute.Name = "txtAbsolute";
            txtAbsolute.PreventEnterBeep = true;
            txtAbsolute.Size = new Size(100, 23);
            txtAbsolute.TabIndex = 14;
            txtAbsolute.Text = "0";

            rdPercent.AutoSize = true;
            rdPercent.Location = new Point(12, 73);
            rdPercent.Name = "rdPercent";
            rdPercent.Size = new Size(68, 19);
            rdPercent.TabIndex = 13;
            rdPercent.Text = "Percent:";
            rdPercent.UseVisualStyleBackColor = true;

            rdAbsolute.AutoSize = true;
            rdAbsolute.Checked = true;
            rdAbsolute.Location = new Point(12, 38);
            rdAbsolute.Name = "rdAbsolute";
            rdAbsolute.Size = new Size(75, 19);
            rdAbsolute.TabIndex = 12;
            rdAbsolute.TabStop = true;
            rdAbsolute.Text = "Absolute:";
            rdAbsolute.UseVisualStyleBackColor = true;

            lblTitle.BackgroundStyle.CornerType = eCornerType.Square;
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(227, 23);
            lblTitle.TabIndex = 11;
            lblTitle.Text = "Spares";
            lblTitle.TextAlignment = StringAlignment.Center;

            btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.ColorTable = eButtonColor.BlueWithBackground;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(164, 146);
            btnCancel.Margin = new Padding(2, 2, 2, 2);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(57, 23);
            btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";

            btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOK.Location = new Point(103, 146);
            btnOK.Margin = new Padding(2, 2, 2, 2);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(57, 23);
            btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            btnOK.TabIndex = 5;
            btnOK.Text = "OK";

            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(227, 175);
            Controls.Add(panelEx1);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(2, 2, 2, 2);
            Name = "frmEditSpares";
            StartPosition = FormStartPosition.CenterParent;
            Text = "frmRoomAssign";
            panelEx1.ResumeLayout(false);
            panelEx1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
