/*
 * Opens the display functions window for a folder the user picks, unless that window is already
 * shown. The folder dialog starts at the last used folder if it still exists, and a confirmed
 * choice is saved back to user settings. The chosen folder is stored in the form class's static
 * selectedDir before the form is shown modeless, owned by the designer, near the main window's
 * top-right corner.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ShowDisplayFunctions : baseOpenGLCommand
    {
        #region Constructors

        public ShowDisplayFunctions(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ShowDisplayFunctions";
            _shortcutKey = "xyz";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "SHOW DISPLAY VIEWER";
        }

        #endregion

        #region Methods

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // string.Format with an empty format gives an empty status text, here and in the later
            // status calls.
            if (frmDisplayFunctions.alreadyShown) { RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("", StatusBarName)); return true; };
            string selectedPath = null;

            //select the folder location of the display functions
            using (FolderBrowserDialog fd = new FolderBrowserDialog())
            {
                fd.RootFolder = Environment.SpecialFolder.Desktop;

                // The stored path is used only when it is not blank and still exists on disk;
                // otherwise the dialog opens at the desktop.
                if (!string.IsNullOrWhiteSpace(Project.Project.Instance.settings.User.LastDisplayFunctionsPath) && System.IO.Directory.Exists(Project.Project.Instance.settings.User.LastDisplayFunctionsPath) == true)
                { fd.SelectedPath = Project.Project.Instance.settings.User.LastDisplayFunctionsPath; }

                if (fd.ShowDialog(Project.Project.Instance.MDIForm) == DialogResult.OK)
                {
                    selectedPath = fd.SelectedPath;

                    Project.Project.Instance.settings.User.LastDisplayFunctionsPath = fd.SelectedPath;
                    Project.Project.Instance.UI.RaiseSaveSettings();
                }
            }

            // A cancelled dialog leaves selectedPath null, which ends the command with a Cancel
            // status.
            if (string.IsNullOrWhiteSpace(selectedPath)) { RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("", StatusBarName)); return true; };


            frmDisplayFunctions displayForm = new frmDisplayFunctions();

            //set the directory the instance will use
            frmDisplayFunctions.selectedDir = selectedPath;

            //convert the position to the open GL's location on the screen, mdiform must be positioned correctly
            int loc_X = Project.Project.Instance.MDIForm.Location.X +
                Project.Project.Instance.MDIForm.Width - displayForm.Width - 16;
            // Example: a main window at (100,50) that is 1200 wide, with a form 300 wide, places
            // the form at (984,214).
            int loc_Y = Project.Project.Instance.MDIForm.Location.Y + 164;


            //set the location that the form will be shown (must be able to convert coordinates)
            displayForm.Location = new System.Drawing.Point(loc_X, loc_Y);

            //show the display functions form
            displayForm.Show(designer);

            RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("", StatusBarName));
            return true;
        }

        #endregion
    }
}
