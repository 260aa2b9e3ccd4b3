/*
 * Hosts a switch schedule editing control inside a grid designer form. The control is built when
 * the designer is activated, and its data is saved when the designer is deactivated or when the
 * ribbon Close button is clicked. A static flag shared by all instances gates activation: while it
 * is set, a repeat activation only resets the status bar and property panel. Deactivation and
 * closing clear that flag. The constructor applies settings before the control exists, and
 * SaveDesignerState calls Save with no null check, so ActivateDesigner must run before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.GridDesigner;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.ClosetDesigner;

using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner
{
    /// <summary>
    /// Hosts a SwitchScheduleUI that fills the window, and saves it whenever the designer is
    /// deactivated or closed with the Close button.
    /// </summary>
    public class SwitchDesigner : BaseGridDesigner
    {
        /// <summary>
        /// Static, so it is shared by every SwitchDesigner instance, pop-outs included. While it is
        /// set, a repeat activation only refreshes the status bar.
        /// </summary>
        static bool isActive = false;
        /// <summary>
        /// Null until the first activation, and rebuilt in ActivateDesigner whenever it has been
        /// disposed.
        /// </summary>
        SwitchScheduleUI switchUI;
        private IContainer components;
        private DevComponents.Editors.ComboItem comboItem12;
        private DevComponents.Editors.ComboItem comboItem13;
        private DevComponents.Editors.ComboItem comboItem14;
        private DevComponents.DotNetBar.RibbonBarMergeContainer ribbonBarMerge2;
        private DevComponents.DotNetBar.RibbonBar ribbonBar3;
        private DevComponents.DotNetBar.ButtonItem btnSaveSymbol;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private DevComponents.DotNetBar.ButtonItem btnViewRoomAssignment;
        private DevComponents.DotNetBar.ButtonItem btnShowAssigned;

        /// <summary>
        /// Together with the null and disposed checks on switchUI, this flag decides whether
        /// ActivateDesigner builds a new schedule control.
        /// </summary>
        bool firstActivation = true;

        /// <summary>
        /// Does not call InitializeComponent, so an instance made this way has no ribbon controls
        /// and no settings applied.
        /// </summary>
        private SwitchDesigner() : base() { }
        public SwitchDesigner(string title, string summary, int id, Project.Design design)
            : base(title, summary, id, design)
        {
            InitializeComponent();

            this.DesignerName = "Switch Schedule";
            this.Text = "Switch Schedule";
            this.designerIcon16 = RibbonXMLReader.IconHelper("panelCreate", 16);
            this.SetFormIcon(this.designerIcon16);

            // Replaces the resource image that InitializeComponent assigned, so this line must
            // come after that call.
            btnSaveSymbol.Image = RibbonXMLReader.IconHelper("Close", 32);

            // switchUI is not created yet at this point, so only the background color is applied
            // here.
            ApplyDesignerSettings(Project.Project.Instance.settings);

            //Set designer state
            canPopOut = true;
        }

        //Used for popouts to set the designer that is popped out
        public BaseDesigner.BaseDesigner sourceDesigner { get; set; }

        /// <summary>
        /// Runs the base activation first, then clears the status bar, coordinate display and
        /// property panel before checking the shared flag.
        /// </summary>
        public override void ActivateDesigner()
        {
            base.ActivateDesigner();
            UI.RaiseUpdateUIStatus1("");
            UI.ClearCoordinateStatus("");
            UI.SetPropertiesUI(false);

            // The status-bar and property-panel resets above run on every activation. Only the
            // form rebuild and refill below are skipped while the designer is already active.
            if (isActive)
                return;
            // Stays set until DeActivateDesigner or CloseThisForm clears it.
            isActive = true;

            // Raised only on a guarded entry, so a repeat activation does not refresh the undo
            // state.
            this.UndoRedo.RaiseUndoStateChanged();
            // A new schedule UI is built on first use or after the previous one was disposed.
            // Otherwise the existing control is reused.
            if (firstActivation || switchUI == null || switchUI.IsDisposed)
            {
                firstActivation = false;
                switchUI = new SwitchScheduleUI();
                Controls.Add(switchUI);
                switchUI.Dock = DockStyle.Fill;
            }
            // Refills on every activation that gets past the guard, so the form shows the current
            // project data.
            switchUI.FillForm();
        }

        //Saves data and then closes the designer, need to handle specific case where the check changes need to be saved.
        public override void DeActivateDesigner()
        {
            // Cleared before saving, so the next activation refills the form even if the save
            // throws.
            isActive = false;
            // If the designer was never activated, nothing is saved and no error is reported.
            if (switchUI != null)
                try
                {
                    switchUI.Save();
                }
                catch (Exception ex)
                {
                    // A failed save is reported rather than rethrown, so deactivation still
                    // completes.
                    IXRARIX.Project.Project.Instance.ActiveDesigner.UI.HandleError("There was a problem saving your changes.", ex, "");
                }
        }
        void ReadForm()
        {
        }

        //Sets values based upon settings
        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            // The background is set even when switchUI is still null, which is the case during
            // construction.
            this.BackColor = settings.BackGroundColor;
            if (switchUI != null)
                switchUI.ApplyDesignerSettings(settings);
        }
        //Save Form data
        private void btnSaveClose_Click(object sender, EventArgs e)
        {
            if (switchUI != null)
                try
                {
                    switchUI.Save();
                }
                catch (Exception ex)
                {
                    // The error goes through the project's current active designer, not through
                    // this form's UI property.
                    IXRARIX.Project.Project.Instance.ActiveDesigner.UI.HandleError("There was a problem saving your changes.", ex, "");
                }
            // The designer closes even after a failed save; the error has already been shown.
            CloseThisForm();
        }
        public override void SaveDesignerState()
        {
            // Requires a prior activation, since switchUI is only created in ActivateDesigner.
            switchUI.Save();
        }
        /// <summary>
        /// Clears the shared flag before asking the UI to close the active designer, so the next
        /// activation rebuilds or refills the form.
        /// </summary>
        private void CloseThisForm()
        {
            if (isActive)
                isActive = false;
            UI.RaiseCloseActiveDesigner();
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
        /// The ribbon bar holds just two items: the Close button, wired to btnSaveClose_Click, and
        /// btnViewRoomAssignment. The merge container starts hidden and targets ribbon tab index 2,
        /// under the group name Panel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwitchDesigner));
            this.comboItem12 = new DevComponents.Editors.ComboItem();
            this.comboItem13 = new DevComponents.Editors.ComboItem();
            this.comboItem14 = new DevComponents.Editors.ComboItem();
            ribbonBarMerge2 = new DevComponents.DotNetBar.RibbonBarMergeContainer();
            this.ribbonBar3 = new DevComponents.DotNetBar.RibbonBar();
            this.btnSaveSymbol = new DevComponents.DotNetBar.ButtonItem();
            this.btnViewRoomAssignment = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowAssigned = new DevComponents.DotNetBar.ButtonItem();
            ribbonBarMerge2.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboItem12
            // 
            this.comboItem12.Text = "Fresco";
            this.comboItem12.Value = "1";
            // 
            // comboItem13
            // 
            this.comboItem13.Text = "Relay 1 Column";
            this.comboItem13.Value = "2";
            // 
            // comboItem14
            // 
            this.comboItem14.Text = "Relay 2 Column";
            this.comboItem14.Value = "3";
            // 
            // ribbonBarMerge2
            // 
            this.ribbonBarMerge2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ribbonBarMerge2.Controls.Add(this.ribbonBar3);
            this.ribbonBarMerge2.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ribbonBarMerge2.Location = new System.Drawing.Point(15, 9);
            this.ribbonBarMerge2.MergeRibbonGroupName = "Panel";
            this.ribbonBarMerge2.MergeRibbonTabItemIndex = 2;
            this.ribbonBarMerge2.Name = "ribbonBarMerge2";
            this.ribbonBarMerge2.RibbonTabText = "Switch Schedule";
            this.ribbonBarMerge2.Size = new System.Drawing.Size(946, 81);
            // 
            // 
            // 
            this.ribbonBarMerge2.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ribbonBarMerge2.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ribbonBarMerge2.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMerge2.TabIndex = 22;
            this.ribbonBarMerge2.Tag = "controls";
            this.ribbonBarMerge2.Visible = false;
            // 
            // ribbonBar3
            // 
            this.ribbonBar3.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.ribbonBar3.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ribbonBar3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar3.ContainerControlProcessDialogKey = true;
            this.ribbonBar3.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar3.DragDropSupport = true;
            this.ribbonBar3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ribbonBar3.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {this.btnSaveSymbol,this.btnViewRoomAssignment});
            this.ribbonBar3.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.ribbonBar3.Location = new System.Drawing.Point(0, 0);
            this.ribbonBar3.Margin = new System.Windows.Forms.Padding(2);
            this.ribbonBar3.Name = "ribbonBar3";
            this.ribbonBar3.Size = new System.Drawing.Size(67, 81);
            this.ribbonBar3.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ribbonBar3.TabIndex = 62;
            this.ribbonBar3.TabStop = false;
            this.ribbonBar3.Text = "Modify";
            // 
            // 
            // 
            this.ribbonBar3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ribbonBar3.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar3.TitleVisible = false;
            // 
            // btnSaveSymbol
            // 
            this.btnSaveSymbol.CommandParameter = "";
            this.btnSaveSymbol.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveSymbol.Image")));
            this.btnSaveSymbol.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnSaveSymbol.Name = "btnSaveSymbol";
            this.btnSaveSymbol.SubItemsExpandWidth = 14;
            this.btnSaveSymbol.Text = "Close";
            this.btnSaveSymbol.Click += new System.EventHandler(this.btnSaveClose_Click);
            // 
            // btnViewRoomAssignment
            // 
            this.btnViewRoomAssignment.Name = "btnViewRoomAssignment";
            // 
            // buttonItem1
            // 
            this.buttonItem1.CommandParameter = "";
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.SubItemsExpandWidth = 14;
            this.buttonItem1.Text = "Save";
            // 
            // buttonItem2
            // 
            this.buttonItem2.CommandParameter = "";
            this.buttonItem2.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem2.Image")));
            this.buttonItem2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.SubItemsExpandWidth = 14;
            this.buttonItem2.Text = "Save";
            // 
            // btnShowAssigned
            // 
            this.btnShowAssigned.Name = "btnShowAssigned";
            // 
            // SwitchDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1035, 578);
            this.Controls.Add(this.ribbonBarMerge2);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "SwitchDesigner";
            this.Text = "SOODesigner";
            ribbonBarMerge2.ResumeLayout(false);
            this.ResumeLayout(false);

        }


    }
}
