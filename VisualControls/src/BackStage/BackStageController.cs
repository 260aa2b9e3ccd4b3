/*
 * Connects the backstage buttons and template toggle on the main form to their actions. The
 * constructor stores the form, attaches the handlers and then applies icons and theming, so every
 * later call works through that one stored form. All five import buttons share one click handler:
 * it reads a command from the clicked button's CommandParameter and arguments from its Tag, closes
 * the backstage and passes both to the active designer. Flipping the template toggle refills the
 * project template list from the common and user template folders.
 */
using VisualControls.Class;

namespace VisualControls.BackStage
{
    #region References
    using DevComponents.AdvTree;
    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Controls;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.DesignerClasses;
    using IXRARIX.BaseDesigner.Project;
    using IXRARIX.Common.WindowsControls;
    using IXRARIX.PrintPageDesigner;
    using IXRARIX.Project;
    using IXRARIX.SharedData;

    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    
    using Path = System.IO.Path;
    #endregion

    /// <summary>
    /// Holds all of the logic related to the backstage
    /// </summary>
    public class BackStageController
    {
        #region Private Variables
        /// <summary>
        /// The form whose controls this class wires and themes; it is set once in the constructor.
        /// </summary>
        private frmMain mainForm;
        #endregion

        public BackStageController(frmMain mainForm)
        {
            this.mainForm = mainForm;
            // Handlers are attached before SetTheme runs, so the toggle handler is already in
            // place when SetTheme switches the toggle on.
            this.WireEvents();
            this.SetTheme();
        }

        /// <summary>
        /// Each call adds another subscription, so calling this again without DeWireEvents first
        /// makes every click start its command twice.
        /// </summary>
        public void WireEvents()
        {
            // wire the buttons to the common event handler
            this.mainForm.btnImport1.Click += this.BtnImport1_Click;
            this.mainForm.btnImport2.Click += this.BtnImport1_Click;
            this.mainForm.btnImport3.Click += this.BtnImport1_Click;
            this.mainForm.btnImport4.Click += this.BtnImport1_Click;
            this.mainForm.btnImport5.Click += this.BtnImport1_Click;

            mainForm.ImperialTemplateToggle.ToggleChanged += ImperialTemplateToggle_ToggleChanged;
        }

        /// <summary>
        /// Removes exactly the handlers that WireEvents adds; removing a handler that was never
        /// added does nothing.
        /// </summary>
        public void DeWireEvents()
        {
            mainForm.btnImport1.Click -= this.BtnImport1_Click;
            mainForm.btnImport2.Click -= this.BtnImport1_Click;
            mainForm.btnImport3.Click -= this.BtnImport1_Click;
            mainForm.btnImport4.Click -= this.BtnImport1_Click;
            mainForm.btnImport5.Click -= this.BtnImport1_Click;

            mainForm.ImperialTemplateToggle.ToggleChanged -= ImperialTemplateToggle_ToggleChanged;

        }

        public void SetTheme()
        {
            this.mainForm.btnImport1.Image = mainForm.IconHelper("importDWG", 32);
            this.mainForm.btnImport2.Image = mainForm.IconHelper("importImage", 32);
            this.mainForm.btnImport3.Image = mainForm.IconHelper("importPDF", 32); 
            this.mainForm.btnImport4.Image = mainForm.IconHelper("importVisualControls", 32);
            this.mainForm.btnImport5.Image = mainForm.IconHelper("importVisualLighting", 32);
            this.mainForm.btnDoPurge.Image = mainForm.IconHelper("purge", 32);
            this.mainForm.btnHelpWebsite.Image = mainForm.IconHelper("ProductWebsite", 32);
            this.mainForm.btnHelpDocumentation.Image = mainForm.IconHelper("CopyProduct", 32);
            this.mainForm.btnHelpEmail.Image = mainForm.IconHelper("Import", 32);
            this.mainForm.btnNlightResources.Image = mainForm.IconHelper("CopyProduct", 32);
            this.mainForm.btnTrainingVideos.Image = mainForm.IconHelper("ProductDisplaySmall", 32);
            this.mainForm.btnNewsletter.Image = mainForm.IconHelper("Import", 32);


            mainForm.ImperialTemplateToggle.OnImage = mainForm.IconHelper("ToggleOn Textless", 32); 
            mainForm.ImperialTemplateToggle.OffImage = mainForm.IconHelper("ToggleOff Textless", 32); 
            mainForm.ImperialTemplateToggle.On = true;

            // Icons are set in every case, but the six help-area buttons are themed only when
            // settings exist.
            if( this.mainForm.settings != null)
            {
                this.mainForm.settings.ThemeControl(this.mainForm.btnHelpWebsite);
                this.mainForm.settings.ThemeControl(this.mainForm.btnHelpDocumentation);
                this.mainForm.settings.ThemeControl(this.mainForm.btnHelpEmail);
                this.mainForm.settings.ThemeControl(this.mainForm.btnNlightResources);
                this.mainForm.settings.ThemeControl(this.mainForm.btnTrainingVideos);
                this.mainForm.settings.ThemeControl(this.mainForm.btnNewsletter);
            }
        }

        private void ImperialTemplateToggle_ToggleChanged(object sender, EventArgs e)
        {
            // Rebuilds the template list on every change, whether the toggle turns on or off.
            RecentFilesAndPlaces.FillProjectTemplates(this.mainForm, mainForm.listProjTemplates, "", this.mainForm.CommonTemplatesPath, this.mainForm.UserTemplatesPath);
        }

        private void BtnImport1_Click(object sender, EventArgs e)
        {
            try
            {
                ButtonX b = (ButtonX)sender;
                string command = "";
                string args = "";
                // A button without a string CommandParameter passes an empty command, and a
                // non-string Tag gives empty arguments; for example, a Tag of 5 is ignored and
                // args stays empty.
                if (b.CommandParameter is string)
                {
                    command = b.CommandParameter.ToString();
                }

                if (b.Tag is string)
                {
                    args = b.Tag.ToString();
                }

                // The backstage is hidden before the command starts, so it stays hidden even if
                // StartCommand throws.
                this.mainForm.HideBackStage();
                this.mainForm.ActiveDesigner.StartCommand(command, args);
            }
            catch (Exception ex)
            {
                // Catches a failed cast of sender as well as failures from hiding the backstage or
                // starting the command, and reports all of them as an import error.
                this.mainForm.ActiveDesigner.UI.HandleError("Import error.", ex, "");
            }
        }
    }
}
