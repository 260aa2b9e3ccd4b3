/*
 * Lets the user manage print-page templates, each stored as one folder: in open mode a listed
 * template can be renamed or deleted, and in save mode the user picks or types a name that comes
 * back through Value. TemplateController supplies the two root folders and lists the user template
 * folders, and the dialog shows one checkable button per folder. Selecting a button copies its
 * name and folder path into tempName and tempFullPath, which the rename, delete and save handlers
 * then act on. The controller must be set before Setmode or LoadNoteList run, because both read
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System.Windows.Forms;

namespace VisualControls.Dialogs
{
    public partial class ManageTemplates : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Shared with the handlers for paths and error reporting; the constructors that take a
        /// controller assign it before anything else runs.
        /// </summary>
        public TemplateController controller;
        /// <summary>
        /// Guards Btn_CheckedChanged against re-entry, since unchecking the other buttons raises
        /// their own CheckedChanged events.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// Mode of operation
        /// </summary>
        public enum selectionModes
        {
            /// <summary>
            /// The open
            /// </summary>
            open,
            /// <summary>
            /// The save
            /// </summary>
            save
        }

        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        /// <value>The selection mode.</value>
        public selectionModes SelectionMode { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }


        /// <summary>
        /// Name of the selected template as shown when it was picked; the text box is compared to
        /// it to decide whether Rename or Save is enabled.
        /// </summary>
        private string tempName = "";
        /// <summary>
        /// Folder path of the selected template, taken from the button's Tag; empty until something
        /// is selected.
        /// </summary>
        private string tempFullPath = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageTemplates"/> class.
        /// </summary>
        public ManageTemplates()
        {
            InitializeComponent();
            // SelectionMode still holds its default here, open, because open is the enum's zero
            // value.
            Setmode();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageTemplates"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public ManageTemplates(TemplateController controller)
        {
            this.controller = controller;
            InitializeComponent();
            Setmode();
            LoadNoteList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageTemplates"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="defTitle">Default page name</param>
        public ManageTemplates(TemplateController controller, string defTitle)
        {
            this.controller = controller;
            InitializeComponent();
            Value = defTitle;
            // The mode must be set before Setmode so that the save branch runs and trims Value.
            SelectionMode = selectionModes.save;
            Setmode();
            LoadNoteList();
            // LoadNoteList has just cleared the text box, so the default name is written again.
            // The resulting TextChanged enables Save because "My Template" differs from the empty
            // tempName.
            textBoxX1.Text = Value.Trim();
        }

        /// <summary>
        /// Sets the mode.
        /// </summary>
        public void Setmode()
        {
            // Sets the dialog to the current SelectionMode. The Default button is hidden in both
            // modes.
            btnDefault.Visible = false;
            try
            {
                //Make sure the directories exists
                FileIO.CreateAndValidateDirectory(controller.CommonNotePath);
                FileIO.CreateAndValidateDirectory(controller.UserNotePath);
            }
            catch (Exception e)
            {
                // A failure is reported through the main form and the dialog still opens.
                controller.mainForm.UI_HandleError("Cannot save note.", e, "");
            }
            // Open mode reuses the two action buttons as Rename and Delete. Both stay disabled,
            // with the text box, until a template is selected.
            if (SelectionMode == selectionModes.open)
            {
                bOKLeft.Visible = true;
                bOKLeft.Text = "&Rename";

                btnAccept.Text = "&Delete";
                btnAccept.Enabled = false;
                bOKLeft.Enabled = false;
                textBoxX1.Enabled = false;
            }
            else
            {
                Text = "Save Template As...";
                bOKLeft.Visible = false;
                btnAccept.Text = "&Save";
                btnAccept.Enabled = true;
                bOKLeft.Enabled = false;
                textBoxX1.Enabled = true;
                // In save mode Value must already be set, or Trim throws on null.
                textBoxX1.Text = Value.Trim();
            }
        }



        /// <summary>
        /// Loads the notes list.
        /// </summary>
        public void LoadNoteList()
        {
            // Rebuilds the button list from the user template folders and leaves nothing selected
            // and both action buttons disabled. It is called again after each rename or delete.
            Application.DoEvents();
            itemPanel1.Items.Clear();
            // Passing true drops the common templates, so only user templates are listed.
            List<TemplateController.TemplateItem> notes = controller.GetTemplateList(true);
            foreach (TemplateController.TemplateItem item in notes)
            {
                DevComponents.DotNetBar.ButtonItem btn = new DevComponents.DotNetBar.ButtonItem();
                btn.Text = item.name;
                btn.Image = Properties.Resources.document_template;
                btn.AutoCheckOnClick = true;
                // The folder path rides in Tag so that Btn_CheckedChanged can recover it into
                // tempFullPath.
                btn.Tag = item.path;
                btn.ImagePosition = DevComponents.DotNetBar.eImagePosition.Left;
                btn.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
                btn.CheckedChanged += Btn_CheckedChanged; ;
                itemPanel1.Items.Add(btn);

            }
            // Clearing the text raises TextChanged; the two assignments below then override
            // whatever that handler enabled.
            textBoxX1.Text = "";
            Application.DoEvents();
            itemPanel1.Invalidate();
            itemPanel1.Refresh();
            itemPanel1.RefreshItems();
            itemPanel1.Focus();
            btnAccept.Enabled = false;
            bOKLeft.Enabled = false; 
        }



        /// <summary>
        /// Keeps a single selection: it unchecks every button, then checks the sender and loads its
        /// name and path.
        /// </summary>
        private void Btn_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            isUpdating = true; ;
            DevComponents.DotNetBar.ButtonItem btn = null;
            foreach (var item in itemPanel1.Items)
            {
                btn = (DevComponents.DotNetBar.ButtonItem)item;
                btn.Checked = false;
            }
            btn = (DevComponents.DotNetBar.ButtonItem)sender;
            if (btn != null)
            {
                if (btn != null)
                {
                    // Setting the text raises TextChanged while tempName still holds the previous
                    // name. That may enable Rename, so it is disabled again below.
                    textBoxX1.Text = btn.Text;
                    tempFullPath = btn.Tag.ToString();
                    btn.Checked = true;
                }
                else
                    textBoxX1.Text = "";
            }
            // Enables Delete or Save, and the text box, once an item is selected.
            btnAccept.Enabled = (btn != null);
            textBoxX1.Enabled = (btn != null);
            isUpdating = false;
            bOKLeft.Enabled = false;
            // The new name becomes the baseline, so Rename stays off until the user edits it.
            tempName = textBoxX1.Text;
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Renames the selected template folder within its parent. For example, tempFullPath
        /// "...\PrintPages\A" with text "B" moves it to "...\PrintPages\B\". An existing target is
        /// refused with a message instead.
        /// </summary>
        private void bOKLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // The typed name is sanitised before it is used as a folder name.
                string f = FileIO.GetValidFileName(textBoxX1.Text.Trim());
                var NamePath = System.IO.Path.GetDirectoryName(tempFullPath); 
                var rpath = System.IO.Path.Combine(NamePath, f) + "\\"; // tacking on the last backwards slash
                if (!System.IO.Directory.Exists(rpath))
                {
                    System.IO.Directory.Move(tempFullPath, rpath);
                    tempFullPath = rpath;
                }
                else
                    MessageBox.Show(this, "Cannot rename, template alreadys exists.", "Exists");

            }
            catch (Exception ex)
            {
                controller.mainForm.UI_HandleError("Cannot rename " + tempFullPath, ex, "");
            }
            // The list is reloaded even after a failed rename, which also clears the selection in
            // the UI.
            LoadNoteList();
            bOKLeft.Enabled = false;
        }

        /// <summary>
        /// Rename is offered only while the text differs from the selected name; in save mode the
        /// same rule gates Save.
        /// </summary>
        private void textBoxX1_TextChanged(object sender, EventArgs e)
        {
            bOKLeft.Enabled = (textBoxX1.Text != tempName);
            if (SelectionMode == selectionModes.save)
                btnAccept.Enabled = (textBoxX1.Text != tempName);
        }

        private void ManageTemplates_FormClosing(object sender, FormClosingEventArgs e)
        {
            var str = e.CloseReason.ToString();
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            // Open mode deletes the selected folder. The prompt defaults to No, and when the
            // folder does not exist no prompt is shown and nothing is deleted.
            if (SelectionMode == selectionModes.open)
            {
                DialogResult d = DialogResult.No;
                if (System.IO.Directory.Exists(tempFullPath))
                {
                    d = MessageBox.Show(this, "Sure you want to delete a template?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                }
                if (d == DialogResult.Yes)
                {
                    try
                    {
                        string err="";
                        FileIO.DeleteEntireDirectory(tempFullPath, true, ref err, false);
                    }
                    catch (Exception ex)
                    {
                        controller.mainForm.UI_HandleError("Cannot delete " + tempFullPath, ex, "");
                    }
                    // Reloads after any delete attempt, whether it succeeded or not.
                    LoadNoteList();
                }
            }
            else if (SelectionMode == selectionModes.save)
            {
                // Save proceeds by default. Only a clash with a sibling folder of a selected
                // template asks first.
                DialogResult d = DialogResult.Yes;
                string f = FileIO.GetValidFileName(textBoxX1.Text.Trim());
                string rpath = f;
                // Without a selection there is no parent folder to check, so no overwrite prompt
                // appears. For example, with "...\User\PrintPages\A" selected and "A" typed,
                // Combine(parent, "A") exists and the user is asked.
                if (!string.IsNullOrEmpty(tempFullPath))
                {
                    var NamePath = System.IO.Path.GetDirectoryName(tempFullPath);
                    rpath = f;
                    if (System.IO.Directory.Exists(System.IO.Path.Combine(NamePath, rpath)))
                        d = MessageBox.Show(this, "File alreadys exists. Save anyway?", "Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                }
                if (d==DialogResult.Yes)
                {
                    // Value receives only the sanitised folder name, not a full path.
                    Value = rpath;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
        }
    }

    /// <summary>
    /// Holds the two template roots and the owning main form, and opens ManageTemplates in either
    /// mode.
    /// </summary>
    public class TemplateController
    {
        public frmMain mainForm;
        public string CommonNotePath { get; set; }
        public string UserNotePath { get; set; }
        public TemplateController(frmMain mainForm)
        {
            this.mainForm = mainForm;
            // Plain concatenation adds no separator, so these are proper subfolders only if
            // CommonApplicationPath ends with one.
            CommonNotePath = Project.Instance.Properties.CommonApplicationPath + "Templates\\Common\\PrintPages\\";
            UserNotePath = Project.Instance.Properties.CommonApplicationPath + "Templates\\User\\PrintPages\\";

        }




        /// <summary>
        /// Merges common and user templates by name, with user entries replacing same-named common
        /// ones, and sorts the result by name with string.Compare. For example, common {A, B} and
        /// user {B, C} give A (common), B (user), C (user). With onlyUserTemplates true only the
        /// sorted user list remains.
        /// </summary>
        public List<TemplateItem> GetTemplateList(bool onlyUserTemplates)
        {
            List<TemplateItem> common = GetTemplateList(CommonNotePath);
            List<TemplateItem> user = GetTemplateList(UserNotePath);

            if (onlyUserTemplates)
                common.Clear();
            foreach (var item in user)
            {
                foreach (var item2 in common)
                {
                    if (item.name == item2.name)
                    {
                        // Removing during the foreach is followed at once by break, so the
                        // enumeration never resumes.
                        common.Remove(item2);
                        break;
                    }
                }
                common.Add(item);
            }
            common.Sort(delegate (TemplateItem x, TemplateItem y)
            {
                return string.Compare(x.name, y.name);
            });
            return common;
        }

        /// <summary>
        /// Treats each immediate subfolder of path as one template, named after its last path
        /// segment. A missing folder yields an empty list.
        /// </summary>
        public List<TemplateItem> GetTemplateList(string path)
        {
            List<TemplateItem> list = new List<TemplateItem>();

            if (System.IO.Directory.Exists(path))
            {
                if (System.IO.Directory.Exists(path))
                {
                    var folders = System.IO.Directory.GetDirectories(path);
                    foreach (var folder in folders)
                    {
                        TemplateItem item = new TemplateItem();
                        item.name = System.IO.Path.GetFileName(folder);
                        item.path = folder;
                        list.Add(item);

                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Name and folder path of one template.
        /// </summary>
        public class TemplateItem
        {
            public string name { get; set; }
            public string path { get; set; }
        }



        /// <summary>
        /// Shows the template manager.
        /// </summary>
        public void ShowTemplateManager()
        {
            // Constructed without a mode, so the dialog opens in open mode for rename and delete.
            var frm = new ManageTemplates(this);
            frm.ShowDialog(mainForm);
            frm.Dispose();
        }

        /// <summary>
        /// Shows the dialog in save mode with "My Template" as the proposed name, then disposes it
        /// after it closes.
        /// </summary>
        public void SaveTemplateDialog(NotePageItem note)
        {
            var frm = new ManageTemplates(this, "My Template") { controller = this };
            frm.ShowDialog(mainForm);
            frm.Dispose();
    }
    }
}
