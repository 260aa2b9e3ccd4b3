/*
 * A two-mode dialog for note template files that are listed as buttons in an item panel. In open
 * mode the user picks a template to rename or delete, and, for dwg controllers, copies a CAD file
 * into a user notes folder. In save mode the user types a name and the given note is saved through
 * the controller under the user note path. Picking a button loads its text into the text box and
 * its tag path into tempFullPath. Text changes then enable the action buttons by comparing against
 * tempName and checking that the path lies under UserNotePath.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.DesignerClasses;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    public class ManageNotes : DevComponents.DotNetBar.Metro.MetroForm
    {
        private bool isActive = false;
        /// <summary>
        /// Set while Btn_CheckedChanged unchecks and rechecks buttons, so any CheckedChanged events
        /// those assignments raise return at once instead of re-running the handler.
        /// </summary>
        private bool isUpdating = false;

        /// <summary>
        /// The default value is open, so a form built without setting SelectionMode manages
        /// existing templates.
        /// </summary>
        public enum selectionModes
        {
            open,
            save
        }

        public NoteController controller;
        public PageItems.NotePageItem SelectedNote { get; set; }
        public selectionModes SelectionMode { get; set; }
        /// <summary>
        /// Name shown when the current button was picked; Rename and Save stay disabled until the
        /// typed text differs from it.
        /// </summary>
        private string tempName = "";
        /// <summary>
        /// Path taken from the picked button's Tag; it is the target of delete and rename, and the
        /// UserNotePath substring test on it limits changes to user templates.
        /// </summary>
        private string tempFullPath = "";

        #region Constructors

        public ManageNotes()
        {
            InitializeComponent();

            Setmode();
        }

        /// <summary>
        /// SelectionMode is not set here, so the dialog opens in open mode.
        /// </summary>
        public ManageNotes(NoteController controller)
        {
            this.controller = controller;
            InitializeComponent();
            Setmode();
            LoadNoteList();
        }

        public ManageNotes(NoteController controller, NotePageItem note)
        {
            this.controller = controller;
            InitializeComponent();
            this.SelectedNote = note;
            // Set before Setmode runs so that the save layout is applied.
            this.SelectionMode = selectionModes.save;

            LoadNoteList();
            Setmode();
        }

        #endregion

        public void ApplyProjectSettings()
        {
            Project.Project.Instance.settings.ThemeAllControls(this);

        }

        /// <summary>
        /// Creates both note directories, then shows or hides the buttons and enables the text box
        /// for the current SelectionMode; a directory failure is reported and the layout is still
        /// applied.
        /// </summary>
        public void Setmode()
        {
            try
            {
                FileIO.CreateAndValidateDirectory(controller.CommonNotePath);
                FileIO.CreateAndValidateDirectory(controller.UserNotePath);
            }
            catch (Exception ex)
            {
                controller.designer.UI.HandleError("Cannot create directory.", ex);
            }

            if (SelectionMode == selectionModes.open)
            {

                this.bOKLeft.Visible = true;
                this.bOKLeft.Text = "&Rename";
                this.bOK.Text = "&Delete";
                this.bOK.Enabled = false;
                this.bOKLeft.Enabled = false;
                this.textBoxX1.Enabled = false;

                // The New button appears only when the controller works with dwg files.
                this.btnNewNote.Visible = controller.FileType == NoteController.fileType.dwg;
                this.btnNewNote.Enabled = true;
            }
            else
            {
                this.Text = "Save Template As...";
                this.bOKLeft.Visible = false;
                this.bOK.Text = "&Save";
                this.bOK.Enabled = false;
                this.bOKLeft.Enabled = false;
                this.btnNewNote.Visible = false;
                this.textBoxX1.Enabled = true;
                this.textBoxX1.Text = "";
                textBoxX1.Focus();
            }
        }

        /// <summary>
        /// Only pumps pending window messages through Application.DoEvents; the panel's items are
        /// not rebuilt here.
        /// </summary>
        public void LoadNoteList()
        {
            Application.DoEvents();
        }

        private void Btn_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {

                return;
            }
            // Colours are captured so they can be restored after the checked state and the enabled
            // state change.
            Color back = textBoxX1.BackColor;
            Color fore = textBoxX1.ForeColor;
            isUpdating = true;
            ButtonItem Btn;
            foreach (ButtonItem btn in itemPanel1.Items)
            {
                btn.Checked = false;

            }
            Btn = (ButtonItem)sender;

            if (Btn != null)
            {
                if (Btn != null)
                {
                    // Assigning Text raises textBoxX1_TextChanged while tempName still holds the
                    // old name, which can enable Rename; the lines below reset that.
                    textBoxX1.Text = Btn.Text;
                    tempFullPath = Btn.Tag.ToString();
                    Btn.Checked = true;
                }
                else
                {
                    textBoxX1.Text = "";
                }
            }
            // Substring test: with UserNotePath "D:\N\User\" the path "D:\N\User\a.xml" enables
            // Delete, while a template under CommonNotePath does not.
            bOK.Enabled = Btn != null && tempFullPath.Contains(controller.UserNotePath);
            textBoxX1.Enabled = Btn != null;
            isUpdating = false;
            bOKLeft.Enabled = false;
            // tempName becomes the new baseline, so Rename stays off until the user edits the
            // name.
            tempName = textBoxX1.Text;
            textBoxX1.BackColor = back;
            textBoxX1.ForeColor = fore;
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void bOK_Click(object sender, EventArgs e)
        {

            // In open mode this button deletes tempFullPath after confirmation; the No default
            // means a missing file is never deleted.
            if (SelectionMode == selectionModes.open)
            {
                DialogResult treepath = DialogResult.No;
                if (File.Exists(tempFullPath))
                {
                    treepath = MessageBox.Show(this, "Sure you want to delete this note template?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                }

                if (treepath == DialogResult.Yes)
                {
                    try
                    {
                        File.Delete(tempFullPath);
                    }
                    catch (Exception ex)
                    {
                        controller.designer.UI.HandleError("Cannot delete note.", ex);
                    }
                    this.LoadNoteList();
                }
                return;
            }
            // Example: "Wall.XML" becomes "Wall", is made valid, then becomes UserNotePath +
            // "Wall.xml"; the Replace calls remove exact-case ".xml" and ".XML" anywhere in the
            // text.
            string filename = textBoxX1.Text;
            filename = filename.Replace(".xml", "");
            filename = filename.Replace(".XML", "");
            filename = FileIO.GetValidFileName(filename);

            // Plain concatenation, so UserNotePath must end with a separator.
            filename = controller.UserNotePath + filename + ".xml";


            // Yes by default, so a new file saves without a prompt and only an existing one asks.
            DialogResult result = DialogResult.Yes;
            if (File.Exists(filename))
            {
                result = MessageBox.Show(this, "File alreadys exists. Save anyway?", "Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            }

            if (result == DialogResult.Yes)
            {
                controller.Save(SelectedNote, filename);
                this.Close();
            }


        }

        private void ManageNotes_Activated(object sender, EventArgs e)
        {
        }

        private void bOKLeft_Click(object sender, EventArgs e)
        {


            try
            {
                FileInfo fi = new FileInfo(tempFullPath);
                // Text before the first dot is kept, so "a.b" gives "a"; the original file's
                // extension and directory are reused.
                string filename = FileIO.GetValidFileName(this.textBoxX1.Text.Split('.')[0]);
                filename = Path.Combine(fi.DirectoryName, filename + fi.Extension);
                // An existing target is never overwritten; the user is told instead.
                if (!File.Exists(filename))
                {
                    File.Move(tempFullPath, filename);
                }
                else
                {
                    MessageBox.Show(this, "Cannot rename file. File alreadys exists.", "Exists");
                }
            }
            catch (Exception ex)
            {
                controller.designer.UI.HandleError("Cannot rename note.", ex);
            }


            this.LoadNoteList();
            this.bOKLeft.Enabled = false;
        }

        private void ManageNotes_Load(object sender, EventArgs e)
        {

        }

        private void textBoxX1_TextChanged(object sender, EventArgs e)
        {
            // Rename needs a changed name on a user template; in save mode any change from
            // tempName enables Save.
            bOKLeft.Enabled = textBoxX1.Text != tempName && tempFullPath.Contains(controller.UserNotePath);
            if (SelectionMode == selectionModes.save)
            {
                bOK.Enabled = (textBoxX1.Text != tempName);
            }
            else
            {
                bOK.Enabled = tempFullPath.Contains(controller.UserNotePath);
            }
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {

        }

        private void btnDefault_Click_1(object sender, EventArgs e)
        {

        }

        private void btnNewNote_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "CAD file (*.dwg)|*.dwg";
            ofd.Title = "Save Note As...";
            ofd.InitialDirectory = Project.Project.Instance.settings.LastFolderBrowsed;

            // The picked dwg is copied into the CADNotes folder under CommonApplicationPath,
            // overwriting a file of the same name.
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK && ofd.FileName != "" && OpenFileDialogResultVerification.VerifyFileFilter(ofd))
            {
                string noteDir = Project.Project.Instance.Properties.CommonApplicationPath + @"Templates\User\CADNotes\";
                //create directory for project
                try
                {
                    string newpath = noteDir + System.IO.Path.GetFileName(ofd.FileName);

                    FileIO.CreateAndValidateDirectory(noteDir);
                    File.Copy(ofd.FileName, newpath, true);
                    LoadNoteList();

                }
                catch (Exception ex)
                {
                    controller.designer.UI.HandleError("Cannot add Note.", ex);
                }
            }
        }

        #region Designer

        private IContainer components = null;
        private ButtonX bOK;
        private ButtonX bCancel;
        private TextBoxX textBoxX1;
        private ButtonX bOKLeft;
        private ItemPanel itemPanel1;
        private ButtonX btnNewNote;

        /// <summary>
        /// Disposes the component container when disposing is true, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel, text box and four buttons and wires their handlers; bCancel is the
        /// CancelButton, so Esc closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.bOK = new DevComponents.DotNetBar.ButtonX();
            this.bCancel = new DevComponents.DotNetBar.ButtonX();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.bOKLeft = new DevComponents.DotNetBar.ButtonX();
            this.itemPanel1 = new DevComponents.DotNetBar.ItemPanel();
            this.btnNewNote = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // bOK
            // 
            this.bOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOK.Location = new System.Drawing.Point(244, 334);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(100, 31);
            this.bOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bOK.TabIndex = 23;
            this.bOK.Text = "&OK";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bCancel.Location = new System.Drawing.Point(350, 334);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(100, 31);
            this.bCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bCancel.TabIndex = 22;
            this.bCancel.Text = "&Close";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // textBoxX1
            // 
            this.textBoxX1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxX1.BackColor = System.Drawing.Color.White;
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.DisabledBackColor = System.Drawing.Color.White;
            this.textBoxX1.ForeColor = System.Drawing.Color.Black;
            this.textBoxX1.Location = new System.Drawing.Point(2, 298);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.PreventEnterBeep = true;
            this.textBoxX1.Size = new System.Drawing.Size(448, 23);
            this.textBoxX1.TabIndex = 25;
            this.textBoxX1.TextChanged += new System.EventHandler(this.textBoxX1_TextChanged);
            // 
            // bOKLeft
            // 
            this.bOKLeft.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bOKLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOKLeft.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOKLeft.Location = new System.Drawing.Point(138, 334);
            this.bOKLeft.Name = "bOKLeft";
            this.bOKLeft.Size = new System.Drawing.Size(100, 31);
            this.bOKLeft.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bOKLeft.TabIndex = 26;
            this.bOKLeft.Text = "&OK";
            this.bOKLeft.Click += new System.EventHandler(this.bOKLeft_Click);
            // 
            // itemPanel1
            // 
            this.itemPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.itemPanel1.AutoScroll = true;
            this.itemPanel1.BackColor = System.Drawing.Color.White;
            this.itemPanel1.BackgroundStyle.Class = "ItemPanel";
            this.itemPanel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemPanel1.ContainerControlProcessDialogKey = true;
            this.itemPanel1.DragDropSupport = true;
            this.itemPanel1.ForeColor = System.Drawing.Color.Black;
            this.itemPanel1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemPanel1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.itemPanel1.Location = new System.Drawing.Point(2, 12);
            this.itemPanel1.Name = "itemPanel1";
            this.itemPanel1.ReserveLeftSpace = false;
            this.itemPanel1.Size = new System.Drawing.Size(448, 280);
            this.itemPanel1.TabIndex = 27;
            this.itemPanel1.Text = "itemPanel1";
            // 
            // btnNewNote
            // 
            this.btnNewNote.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNewNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewNote.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnNewNote.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNewNote.Location = new System.Drawing.Point(2, 334);
            this.btnNewNote.Name = "btnNewNote";
            this.btnNewNote.Size = new System.Drawing.Size(100, 31);
            this.btnNewNote.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNewNote.TabIndex = 28;
            this.btnNewNote.Text = "&New";
            this.btnNewNote.Click += new System.EventHandler(this.btnNewNote_Click);
            // 
            // ManageNotes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(451, 367);
            this.Controls.Add(this.btnNewNote);
            this.Controls.Add(this.itemPanel1);
            this.Controls.Add(this.bOKLeft);
            this.Controls.Add(this.textBoxX1);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageNotes";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Notes";
            this.Activated += new System.EventHandler(this.ManageNotes_Activated);
            this.Load += new System.EventHandler(this.ManageNotes_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
