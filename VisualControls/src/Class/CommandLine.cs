/*
 * Decides at startup, from the first command-line argument, whether the main form opens a project
 * file or starts a new project. It shows a status line on the splash screen first and keeps the
 * form in a field.
 */
using System;
using System.IO;


using LANVATIA.Cloud;
using LT_Cloud_Base;

using IXRARIX.Project;

using ip = IXRARIX.Project;
using VisualControls.Dialogs;

namespace VisualControls.Class
{
    public class CommandLine
    {
        frmMain mainForm;

        public void HandleCMDLineArgs(frmMain mainForm)
        {
            SplashScreen.UpdateStatusText("Commands...");
            this.mainForm = mainForm;
            // Element 0 of this array is the program itself, so a project path is present only
            // when the length is more than one.
            string[] args = Environment.GetCommandLineArgs();

            if (args.Length > 1)
            {
                // Quotes are stripped, so an argument passed as "My Project.vsp" in quotes is
                // checked and opened without them.
                string projFileName = args[1].Replace("\"", "");
                if (File.Exists(projFileName . Replace("\"","")))
                {
                    // If the open returns false, a new project is created, just as when the file
                    // does not exist.
                    if (!mainForm.OpenProjectFile(projFileName, false))
                    {
                        mainForm.NewProjectFile();
                    }
                }
                else
                {
                    mainForm.NewProjectFile();
                }
            }
            else
            {
                string templateFile = mainForm.CommonTemplatesPath + @"Project\Blank Project.vsp";

                if (mainForm.settings != null && mainForm.settings.User!=null && !String.IsNullOrEmpty(mainForm.settings.User.DefaultUserTemplate) && File.Exists(mainForm.settings.User.DefaultUserTemplate))
                    templateFile = mainForm.settings.User.DefaultUserTemplate;

                if (mainForm.settings != null && mainForm.settings.User != null && mainForm.settings.User.DebugEnabled && !String.IsNullOrEmpty(mainForm.settings.LastProjectFile))
                {
                    templateFile = mainForm.settings.LastProjectFile;
                }
                
            }
        }
    }

  

}
