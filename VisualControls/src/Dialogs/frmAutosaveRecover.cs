/*
 * Shows a fixed-size dialog asking whether to recover a backup file that was never closed, and
 * reports the user's choice through DialogResult. Recover gives Yes, Ignore gives No and Save For
 * Later gives OK. The constructors preset No before the dialog is shown.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualControls.Dialogs {
    public class frmAutosaveRecover : MetroForm {
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.LabelX lblDescription;
        private ButtonX btnRecover;
        private ButtonX btnIgnore;
        private ButtonX btnSaveForLater;

        private frmAutosaveRecover() {
            InitializeComponent();
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Builds the layout first, because SetFileName writes to the label that
        /// InitializeComponent creates.
        /// </summary>
        public frmAutosaveRecover(string name) {
            InitializeComponent();
            DialogResult = DialogResult.No;
            SetFileName(name);
        }
        private void SetFileName(string name) {
            lblDescription.Text = "Found a backup file that was never closed.\r\nDo you want to recover \"" + name + "\" ?";
        }

        private void btnRecover_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void btnIgnore_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.No;
            this.Close();
        }

        private void btnSaveForLater_Click(object sender, EventArgs e) {
            // Save For Later returns OK rather than Yes, so callers must check for OK separately
            // from the recover answer.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            lblDescription = new DevComponents.DotNetBar.LabelX();
            btnRecover = new ButtonX();
            btnIgnore = new ButtonX();
            btnSaveForLater = new ButtonX();
            SuspendLayout();
            // lblDescription
            lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDescription.BackColor = Color.White;
            lblDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblDescription.ForeColor = Color.Black;
            lblDescription.Location = new Point(12, 12);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new Size(332, 65);
            lblDescription.TabIndex = 0;
            lblDescription.Text = "Found a backup file that was never closed.";
            lblDescription.TextLineAlignment = StringAlignment.Near;
            lblDescription.WordWrap = true;
            // btnRecover
            btnRecover.AccessibleRole = AccessibleRole.PushButton;
            btnRecover.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRecover.Location = new Point(35, 90);
            btnRecover.Name = "btnRecover";
            btnRecover.Size = new Size(100, 23);
            btnRecover.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            btnRecover.TabIndex = 1;
            btnRecover.Text = "Recover";
            btnRecover.Click += btnRecover_Click;
            // btnIgnore
            btnIgnore.AccessibleRole = AccessibleRole.PushButton;
            btnIgnore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnIgnore.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            btnIgnore.Location = new Point(141, 90);
            btnIgnore.Name = "btnIgnore";
            btnIgnore.Size = new Size(100, 23);
            btnIgnore.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            btnIgnore.TabIndex = 2;
            btnIgnore.Text = "Ignore";
            btnIgnore.Click += btnIgnore_Click;
            // btnSaveForLater
            btnSaveForLater.AccessibleRole = AccessibleRole.PushButton;
            btnSaveForLater.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSaveForLater.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            btnSaveForLater.Location = new Point(247, 90);
            btnSaveForLater.Name = "btnSaveForLater";
            btnSaveForLater.Size = new Size(100, 23);
            btnSaveForLater.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            btnSaveForLater.TabIndex = 3;
            btnSaveForLater.Text = "Save For Later";
            btnSaveForLater.Click += btnSaveForLater_Click;
            // frmAutosaveRecover
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(348, 114);
            Controls.Add(btnSaveForLater);
            Controls.Add(btnIgnore);
            Controls.Add(btnRecover);
            Controls.Add(lblDescription);
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAutosaveRecover";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Backup File";
            ResumeLayout(false);

        }
    }
}
