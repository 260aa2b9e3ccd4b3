/*
 * Shows a labelled text box and a Browse button that edit one file-path property for the owning
 * face-material editor. Each change is reported through owner.UpdateValue. The constructor fills
 * in the initial text. For an editable property it wires events through EnableEvents; otherwise it
 * makes the box read-only and disables Browse. Deref unhooks the handlers and drops the owner and
 * property references, and after that no updates reach the owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Input for a file path property. A value is committed when the box loses focus or when a file
    /// is chosen with Browse.
    /// </summary>
    public class FMFileInput : UserControl, IFMPropInput {
        public frmFaceMatEdit owner;
        public FMProp prop;
        public string title, filter;
        /// <summary>
        /// EnableEvents compares against this flag to decide whether handlers are attached, so it
        /// must only change through that property.
        /// </summary>
        public bool _EnableEvents;
        private IContainer components;
        private DevComponents.DotNetBar.LabelX lblName;
        private TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.TextBoxX txtInput;
        private DevComponents.DotNetBar.ButtonX btnBrowse;

        /// <summary>
        /// Builds the controls but leaves owner and prop null and events off.
        /// </summary>
        private FMFileInput() {
            InitializeComponent();
        }
        public FMFileInput(frmFaceMatEdit Owner, FMProp Prop, object InitialValue, string Title = null, string Filter = null) {
            InitializeComponent();

            prop = Prop;
            owner = Owner;
            title = Title;
            filter = Filter;

            // A property without a name is labelled "Name:".
            lblName.Text = (Prop.name ?? "Name") + ":";

            // Both branches show the initial value the same way; only editable properties get
            // handlers, so a read-only input never calls UpdateValue.
            if(Prop.allowEdit) {
                if(InitialValue != null) {
                    txtInput.Text = InitialValue.ToString();
                }
                EnableEvents = true;
            } else {
                if(InitialValue != null) {
                    txtInput.Text = InitialValue.ToString();
                }
                txtInput.ReadOnly = true;
                btnBrowse.Enabled = false;
            }
        }


        #region Events
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }
            set {
                // Handlers are attached or detached only when the state actually changes, so
                // setting true twice never adds a handler twice and setting false never removes
                // one that is not attached.
                if(value && (!_EnableEvents)) {
                    _EnableEvents = true;

                    txtInput.LostFocus += txtInput_LostFocus;
                    btnBrowse.Click += btnBrowse_Click;
                } else if(!value && _EnableEvents) {
                    _EnableEvents = false;

                    txtInput.LostFocus -= txtInput_LostFocus;
                    btnBrowse.Click -= btnBrowse_Click;
                }
            }
        }

        public void Deref() {
            // Events are switched off before owner and prop are cleared, so no handler can run
            // against the cleared references.
            EnableEvents = false;
            owner = null;
            prop = null;
        }

        /// <summary>
        /// This handler is attached only while events are enabled, so owner has not yet been
        /// cleared by Deref.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e) {
            using (OpenFileDialog dlg = new OpenFileDialog()) {
                dlg.Multiselect = false;
                // A blank title falls back to a default. The filter is applied only when
                // non-blank. Cancelling changes neither the text nor the value.
                if(string.IsNullOrWhiteSpace(title))
                    dlg.Title = "Select a File";
                else
                    dlg.Title = title;
                if(!string.IsNullOrWhiteSpace(filter)) {
                    dlg.Filter = filter;
                }
                if(dlg.ShowDialog(this) == DialogResult.OK) {
                    txtInput.Text = dlg.FileName;
                    owner.UpdateValue(prop, dlg.FileName);
                }
            }
        }


        /// <summary>
        /// The raw text is reported as-is, including empty text, without checking that the path
        /// exists.
        /// </summary>
        private void txtInput_LostFocus(object sender, EventArgs e) {
            // prop is null after Deref, which stops any update.
            if(prop != null) {
                owner.UpdateValue(prop, txtInput.Text);
            }
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a three-column table: an auto-sized label, a text box that takes all the spare
        /// width, and an auto-sized Browse button.
        /// </summary>
        private void InitializeComponent() {
            lblName = new global::DevComponents.DotNetBar.LabelX();
            tblMain = new TableLayoutPanel();
            txtInput = new global::DevComponents.DotNetBar.Controls.TextBoxX();
            btnBrowse = new global::DevComponents.DotNetBar.ButtonX();
            tblMain.SuspendLayout();
            SuspendLayout();
            // 
            // lblName
            // 
            lblName.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            lblName.Location = new System.Drawing.Point(3, 3);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(96, 18);
            lblName.TabIndex = 0;
            lblName.Text = "Name:";
            lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // tblMain
            // 
            tblMain.BackColor = System.Drawing.Color.Transparent;
            tblMain.ColumnCount = 3;
            tblMain.ColumnStyles.Add(new ColumnStyle());
            tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblMain.ColumnStyles.Add(new ColumnStyle());
            tblMain.Controls.Add(lblName, 0, 0);
            tblMain.Controls.Add(txtInput, 1, 0);
            tblMain.Controls.Add(btnBrowse, 2, 0);
            tblMain.Dock = DockStyle.Fill;
            tblMain.Location = new System.Drawing.Point(0, 0);
            tblMain.Name = "tblMain";
            tblMain.RowCount = 1;
            tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblMain.Size = new System.Drawing.Size(342, 29);
            tblMain.TabIndex = 1;
            // 
            // txtInput
            // 
            txtInput.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            txtInput.Border.Class = "TextBoxBorder";
            txtInput.Border.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            txtInput.DisabledBackColor = System.Drawing.Color.White;
            txtInput.Dock = DockStyle.Fill;
            txtInput.ForeColor = System.Drawing.Color.Black;
            txtInput.Location = new System.Drawing.Point(105, 3);
            txtInput.Name = "txtInput";
            txtInput.PreventEnterBeep = true;
            txtInput.Size = new System.Drawing.Size(159, 23);
            txtInput.TabIndex = 1;
            // 
            // btnBrowse
            // 
            btnBrowse.AccessibleRole = AccessibleRole.PushButton;
            btnBrowse.ColorTable = global::DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnBrowse.Location = new System.Drawing.Point(267, 3);
            btnBrowse.Margin = new Padding(0, 3, 0, 3);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(75, 23);
            btnBrowse.Style = global::DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = "Browse...";
            // 
            // FMFileInput
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tblMain);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            Name = "FMFileInput";
            Size = new System.Drawing.Size(342, 29);
            tblMain.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
