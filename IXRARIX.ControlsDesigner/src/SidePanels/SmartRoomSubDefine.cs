/*
 * Runs the first step of a multi-step smart room panel: the user picks a code source, a solution
 * type, standard or embedded luminaires, a room type and a room name, and these are handed to the
 * parent panel. Start attaches the parent, builds the lists in LoadData and only then turns on
 * event handling, while Finish turns events off, asks the parent to update its steps, releases the
 * configuration copy and drops the parent. Earlier choices are kept in static fields, so a later
 * instance of the panel opens with the same code, solution, room type and luminaire option.
 * Handlers that change this panel's own controls switch EnableEvents off while they work, so the
 * programmatic changes do not start other handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.Project;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using DevComponents.DotNetBar;
using WindowsControls = IXRARIX.Common.WindowsControls;
using RadioButton = System.Windows.Forms.RadioButton;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    using Point = System.Drawing.Point;
    public partial class SmartRoomSubDefine : UserControl, ISmartRoomSub
    {
        /// <summary>
        /// Static, so these choices are shared by every instance and survive after a panel is
        /// finished. LoadData and the handlers read and overwrite them.
        /// </summary>
        private static string previousCodeType = null;
        private static string previousSolutionType = null;
        private static string previousRoomType = null;
        private static bool previousEmbeddedFixtures = false;

        /// <summary>
        /// Read by the constructor and by CreateFlowBtn, so it has to be set before a panel is
        /// constructed or loaded to have any effect.
        /// </summary>
        public static bool useFixedWidthForFlowButtons = false;

        /// <summary>
        /// Set by Start and cleared by Finish. NextClicked, the room type handler and LoadData all
        /// dereference it, so they must only run between those two calls.
        /// </summary>
        public BaseSmartRoomPanel parent { get; set; }
        private Image open;
        private Image pressed;
        /// <summary>
        /// Holds a deep copy of the project's SOO manager, which JSON room definitions are
        /// converted against. It is released in LoadData before a new copy is taken, and again in
        /// Finish.
        /// </summary>
        private SOO2DataManager configMngr;

        /// <summary>
        /// Backing flag for EnableEvents. It starts false, so no handler is attached until Start
        /// turns events on.
        /// </summary>
        private bool _EnableEvents = false;

        public SmartRoomSubDefine()
        {
            InitializeComponent();

            // A fixed-width layout turns AutoSize off, and the designer's 104x24 size is used
            // instead.
            radioEmbedded.AutoSize = !useFixedWidthForFlowButtons;
            radioNormal.AutoSize = !useFixedWidthForFlowButtons;

            open = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("open", 16);
            pressed = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("pressed", 16);

            radioEmbedded.RadioFilled = radioNormal.RadioFilled = pressed;
            radioEmbedded.RadioOpen = radioNormal.RadioOpen = open;
            // Each button's Group lists only the other button of the pair, which ties Standard and
            // Embedded together as one choice.
            radioEmbedded.Group = new List<WindowsControls.RadioButton> { radioNormal };
            radioNormal.Group = new List<WindowsControls.RadioButton> { radioEmbedded };
            radioNormal.Pressed = true;
        }

        //  WARNING: events that use controls on the panel only, turn EnableEvents OFF
        //           other events, rely on the context of things out of this panel, keep EnableEvents ON
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                // The handlers are attached or detached only when the flag actually changes.
                // Setting true twice therefore never subscribes a handler twice, and the
                // save-and-restore pattern (wasEnabled) in the handlers stays balanced.
                if (value == true && _EnableEvents == false)   //  switching it on here
                {
                    _EnableEvents = true;

                    cmboRoomType.SelectedIndexChanged += cmboRoomType_SelectedIndexChanged;

                    radioNormal.Click += btnNormal_Click;
                    radioEmbedded.Click += btnEmbedded_Click;
                    drpCodes.SelectedIndexChanged += drpCodes_SelectedIndexChanged;
                }
                else if (value == false && _EnableEvents == true)  //  switching it off here
                {
                    // Mirror of the branch above. Detaching uses the same four handlers, so none
                    // is left attached when events are off.
                    _EnableEvents = false;

                    cmboRoomType.SelectedIndexChanged -= cmboRoomType_SelectedIndexChanged;

                    radioNormal.Click -= btnNormal_Click;
                    radioEmbedded.Click -= btnEmbedded_Click;
                    drpCodes.SelectedIndexChanged -= drpCodes_SelectedIndexChanged;
                }
            }
        }

        /// <summary>
        /// Called by the parent when Next is pressed. It does nothing while events are off, for
        /// example after this step has already moved on.
        /// </summary>
        public void NextClicked()
        {
            if (!EnableEvents) { return; }

            ComboboxItem selectedItem = cmboRoomType.SelectedItem as ComboboxItem;
            if (selectedItem != null)
            {
                SOO2Configuration config = selectedItem.Value as SOO2Configuration;
                if (config != null) 
                {
                    bool canSolutionAccomplishReqs = CanSolutionAccomplishRoomType(config);
                    if (!canSolutionAccomplishReqs)
                    {
                        Project.Project.Instance.UI.ShowMessageBox("Cannot Meet Requirements", "The solution you've selected is unable to accomplish this room type's requirements.\r\nPlease select another solution before continuing.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // Events go off before the parent's fields are filled and the step changes, so
                    // a second Next click or a room type change cannot re-enter while the hand-off
                    // is in progress.
                    EnableEvents = false;

                    // The solution type passed on comes from the static field set by the solution
                    // buttons or by LoadData's default, not from the buttons' current pressed
                    // state.
                    parent.newRoomName = txtName.Text == null ? "" : txtName.Text;
                    parent.selectedSolutionType = previousSolutionType;
                    // The configuration's key/value pairs are copied into a new dictionary, so the
                    // parent does not keep the configuration's own Values object.
                    parent.selectedRoomTypeConfigValues = new Dictionary<string, string>();
                    foreach (string configKey in config.Values.Keys)
                    {
                        parent.selectedRoomTypeConfigValues.Add(configKey, config.Values[configKey]);
                    }
                    parent.embeddedLums = radioEmbedded.Pressed;

                    parent.ChangeStep(BaseSmartRoomPanel.subStep.spacePlanner);
                    return;
                }
            }

            // Reached when no item is selected or the selected item carries no configuration, as
            // with the "Select a Type" placeholder at index 0.
            Project.Project.Instance.UI.ShowMessageBox("No Room Type Selected", "You must select a room type before proceeding.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This is the first step, so going back has nothing to do. It is still part of the step
        /// interface the parent calls.
        /// </summary>
        public void BackClicked()
        {
            //  parent should already be on this panel
            //  there is no step backward
            return;
        }

        /// <summary>
        /// Stacks the controls vertically below the solution label. Each label sits 6 pixels under
        /// the panel above it, and each input sits 24 pixels under its label. Example:
        /// lblSolutionType at Y 56 with three solution buttons (height 90) puts flowSolutions at
        /// 80, lblLums at 176 and flowLums at 200. Two luminaire buttons (height 60) then give
        /// lblRoomType 266, cmboRoomType 290, lblName 314 and txtName 338.
        /// </summary>
        private void smartRoomSubDefine_Resize(object sender, EventArgs e)
        {
            ControlHelper.BegingUpdates(this);

            RecalcFlowPanelHeight(flowSolutions);
            RecalcFlowPanelHeight(flowLums);

            // lblSolutionType itself is not moved, so its designer position anchors the whole
            // stack.
            flowSolutions.Location = new Point(1, 24 + lblSolutionType.Location.Y);
            lblLums.Location = new Point(1, 6 + flowSolutions.Location.Y + flowSolutions.Height);
            flowLums.Location = new Point(1, 24 + lblLums.Location.Y);
            lblRoomType.Location = new Point(1, 6 + flowLums.Location.Y + flowLums.Height);
            cmboRoomType.Location = new Point(1, 24 + lblRoomType.Location.Y);
            lblName.Location = new Point(1, 24 + cmboRoomType.Location.Y);
            txtName.Location = new Point(1, 24 + lblName.Location.Y);

            ControlHelper.EndUpdates(this);
        }

        /// <summary>
        /// Both luminaire handlers store radioEmbedded.Pressed, so the remembered value is the
        /// pair's state after either button is clicked.
        /// </summary>
        private void btnEmbedded_Click(object sender, EventArgs e)
        {
            previousEmbeddedFixtures = radioEmbedded.Pressed;
        }

        private void btnNormal_Click(object sender, EventArgs e)
        {
            previousEmbeddedFixtures = radioEmbedded.Pressed;
        }

        /// <summary>
        /// Fills the name box with the first free name for the chosen type, remembers the type, and
        /// tells the parent whether Next can proceed. Events are paused while the text box changes,
        /// then restored to their previous state.
        /// </summary>
        private void cmboRoomType_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool wasEnabled = EnableEvents;
            EnableEvents = false;
            ComboboxItem selectedItem = cmboRoomType.SelectedItem as ComboboxItem;
            if (selectedItem != null)
            {
                if (selectedItem.Value != null)
                {
                    txtName.Text = GetAvailableRoomName(selectedItem.Text);
                    txtName.Focus();
                    txtName.SelectAll();
                    previousRoomType = selectedItem.Text;
                }
                else
                {
                    txtName.Text = "";
                }
            }
            else
            {
                txtName.Text = "";
                previousRoomType = null;
            }

            // The requirement check below runs with events restored, so that an open message box
            // does not leave the panel with handlers detached.
            EnableEvents = wasEnabled;

            
            bool canSolutionAccomplishReqs = true;
            ComboboxItem roomTypeItem = cmboRoomType.SelectedItem as ComboboxItem;
            if (roomTypeItem != null)
            {
                SOO2Configuration config = roomTypeItem.Value as SOO2Configuration;
                if (config != null)
                {
                    if (!CanSolutionAccomplishRoomType(config))
                    {
                        canSolutionAccomplishReqs = false;
                    }
                }
            }

            // Passes true when the placeholder at index 0 is selected or the chosen room type
            // conflicts with the current solution type, and false otherwise.
            parent.NextStatus(cmboRoomType.SelectedIndex == 0 || !canSolutionAccomplishReqs);

            if (!canSolutionAccomplishReqs)
            {
                Project.Project.Instance.UI.ShowMessageBox("Cannot Meet Requirements", "The solution you've selected is unable to accomplish this room type's requirements.\r\nPlease select another solution before continuing.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Attached directly to each created solution button in LoadData, not through EnableEvents.
        /// It therefore has its own guard, so clicks are ignored while events are off.
        /// </summary>
        private void solutionBtn_Click(object sender, EventArgs e)
        {
            // Only the button that raised the click is matched. Its Tag, set to the solution type
            // string in LoadData, becomes the remembered solution type.
            if (!EnableEvents) { return; }

            bool wasEnabled = EnableEvents;
            EnableEvents = false;

            foreach (Control f in flowSolutions.Controls)
            {
                WindowsControls.RadioButton r = f as WindowsControls.RadioButton;
                if (r != null)
                {
                    if (r == sender)
                    {
                        previousSolutionType = r.Tag as string;
                    }
                }
            }

            EnableEvents = wasEnabled;
        }

        private void drpCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) { return; }

            bool wasEnabled = EnableEvents;
            EnableEvents = false;

            previousCodeType = drpCodes.Text;
            LoadData(true);

            EnableEvents = wasEnabled;
        }

        /// <summary>
        /// Returns false when there is no configuration or no value table. For one particular
        /// solution type, any of five feature flags stored as exactly "True" rejects the room type:
        /// a value such as "true" does not match. Every other solution type accepts any
        /// configuration that has values.
        /// </summary>
        private bool CanSolutionAccomplishRoomType(SOO2Configuration config)
        {
            if (config == null) { return false; }
            if (config.Values == null) { return false; }

            if (previousSolutionType == "nLight Air")
            {
                if (config.Values.ContainsKey("graphic_touchscreen") && config.Values["graphic_touchscreen"] == "True") { return false; }
                if (config.Values.ContainsKey("exterior_location") && config.Values["exterior_location"] == "True") { return false; }
                if (config.Values.ContainsKey("wet_location") && config.Values["wet_location"] == "True") { return false; }
                if (config.Values.ContainsKey("local_contact_output") && config.Values["local_contact_output"] == "True") { return false; }
                if (config.Values.ContainsKey("av_interface") && config.Values["av_interface"] == "True") { return false; }
            }
            return true;
        }

        /// <summary>
        /// Order matters here. Parent must be set before LoadData, which can report failures
        /// through it, and events are turned on last, so loading and restoring the luminaire
        /// buttons do not fire handlers.
        /// </summary>
        public void Start(BaseSmartRoomPanel Parent)
        {
            parent = Parent;

            LoadData();

            parent.designer.CancelCurrentCommand();

            parent.NextStatus(cmboRoomType.SelectedIndex == 0);

            // Restores the luminaire choice from the static field, overriding the constructor's
            // default of Standard.
            radioNormal.Pressed = !previousEmbeddedFixtures;
            radioEmbedded.Pressed = previousEmbeddedFixtures;
            EnableEvents = true;
        }

        /// <summary>
        /// Events go off first, so no handler can reach the parent after it is cleared below.
        /// </summary>
        public void Finish()
        {
            EnableEvents = false;

            // Called while parent is still set, because parent becomes null at the end of this
            // method.
            parent.UpdateRequiredSteps();

            if (configMngr != null) { configMngr.DeleteManager(); }

            parent = null;
        }

        /// <summary>
        /// Applies theme colors. Only solution buttons present in flowSolutions when this method
        /// runs are recolored, so buttons rebuilt later by LoadData keep whatever color they were
        /// created with.
        /// </summary>
        public void ApplySettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);
            this.BackColor = settings.PanelBackground;
            flowLums.BackColor = flowSolutions.BackColor = settings.PanelBackground;
            lblCode.BackColor = lblLums.BackColor = lblSolutionType.BackColor = lblRoomType.BackColor = lblName.BackColor = settings.PanelBackground;
            txtName.BackColor = settings.PanelBackground;
            txtName.Border.BorderColor = txtName.Border.BorderColor2 = settings.ComboSelectedBorderColor;

            radioEmbedded.BackColor = radioNormal.BackColor = settings.PanelBackground;
            foreach (Control c in flowSolutions.Controls)
            {
                WindowsControls.RadioButton r = c as WindowsControls.RadioButton;
                if (r != null)
                {
                    r.BackColor = settings.PanelBackground;
                }
            }
        }

        /// <summary>
        /// Returns the type name followed by the lowest number, from 1 upward, that no room label
        /// in any layout uses. Example: with "Office 1" and "Office 2" already used, the result is
        /// "Office 3".
        /// </summary>
        string GetAvailableRoomName(string roomType)
        {
            string prefix = roomType;
            // An empty or whitespace type falls back to the prefix "Room", giving names like "Room
            // 1".
            if (String.IsNullOrWhiteSpace(roomType)) { prefix = "Room"; }
            HashSet<string> roomNames = new HashSet<string>();
            // Labels are collected from every layout's entity manager. Null managers, null room
            // arrays, non-room entities and null labels are skipped.
            foreach (BaseDesignerData designerData in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (designerData.EntMgr != null)
                {
                    Entity[] rooms = designerData.EntMgr.GetAllRooms();
                    if (rooms != null)
                    {
                        foreach (Entity en in rooms)
                        {
                            Room roomEntity = en as Room;
                            if (roomEntity != null)
                            {
                                if (roomEntity.Label != null)
                                {
                                    roomNames.Add(roomEntity.Label);
                                }
                            }
                        }
                    }
                }
            }

            string newName = prefix + " 1";
            int count = 2;

            while (roomNames.Contains(newName))
            {
                newName = prefix + " " + count.ToString();
                count++;
            }
            return newName;
        }

        /// <summary>
        /// Rebuilds the lists from project and JSON data. With roomTypesOnly true, the solution
        /// buttons and the drpCodes items are kept, and only the configuration copy, the room type
        /// list and the name are rebuilt for the remembered code type. Events are off for the whole
        /// rebuild, so setting SelectedIndex here does not call drpCodes_SelectedIndexChanged,
        /// which would start LoadData again.
        /// </summary>
        private void LoadData(bool roomTypesOnly = false)
        {
            bool wasEnabled = EnableEvents;
            EnableEvents = false;

            cmboRoomType.Items.Clear();

            // replace flowSolutions.Controls with what is in BaseSmartRoomPanel.solutionTypes
            if (!roomTypesOnly)
            {
                // The control list is copied with ToList before anything is removed, because
                // removing items from flowSolutions.Controls while enumerating it directly would
                // change the collection being looped over.
                foreach (Control c in flowSolutions.Controls.Cast<Control>().ToList())
                {
                    RadioButton r = c as RadioButton;
                    if (r != null)
                    {
                        flowSolutions.Controls.Remove(r);
                        r.Dispose();
                    }
                }
            }

            if (!roomTypesOnly)
            {
                // With no remembered choice, the first entry of BaseSmartRoomPanel.solutionTypes
                // becomes the default and its button starts pressed.
                if (previousSolutionType == null) { previousSolutionType = BaseSmartRoomPanel.solutionTypes[0]; }
                foreach (string s in BaseSmartRoomPanel.solutionTypes)
                {
                    WindowsControls.RadioButton flowSolButton = CreateFlowBtn(s);

                    flowSolButton.Tag = s;

                    if (previousSolutionType == s)
                    {
                        flowSolButton.Pressed = true;
                    }

                    flowSolButton.Click += solutionBtn_Click;

                    flowSolutions.Controls.Add(flowSolButton);
                }

                // After all buttons are added, each one's Group is set to every other solution
                // button, so they act as a single choice.
                foreach (Control c in flowSolutions.Controls)
                {
                    WindowsControls.RadioButton rdB = c as WindowsControls.RadioButton;
                    if (rdB != null)
                    {
                        rdB.Group = new List<WindowsControls.RadioButton>();
                        foreach (Control k in flowSolutions.Controls)
                        {
                            WindowsControls.RadioButton innerRdB = k as WindowsControls.RadioButton;
                            if (innerRdB != null)
                            {
                                if (innerRdB != rdB)
                                {
                                    rdB.Group.Add(innerRdB);
                                }
                            }
                        }
                    }
                }
            }

            // The previous copy is released before a fresh deep copy of the project's SOO manager
            // replaces it.
            if (configMngr == null) { configMngr = new SOO2DataManager(); }
            else { configMngr.DeleteManager(); }
            configMngr = Project.Project.Instance.SOO2Manager.DeepCopy();

            // Maps each code name to its configurations. "Project SOO" is always added first, so
            // the fallback below can always be looked up.
            Dictionary<string, HashSet<SOO2Configuration>> codeLookup = new Dictionary<string, HashSet<SOO2Configuration>>();

            codeLookup.Add("Project SOO", new HashSet<SOO2Configuration>());

            List<SOO2Configuration> projectConfigs = Project.Project.Instance.SOO2Manager.GetAllConfigurations();


            if (!roomTypesOnly) { drpCodes.Items.Clear(); }
            if (!roomTypesOnly) { drpCodes.Items.Add(new ComboboxItem("Project SOO", "Project SOO")); }
            foreach (SOO2Configuration config in projectConfigs)
            {
                if (config != null)
                {
                    codeLookup["Project SOO"].Add(config);
                }
            }

            // The JSON room definitions are read on first use. If they are still null afterwards,
            // a warning is shown and only project configurations are listed.
            if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types == null) { Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms2(); }
            if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types == null)
            {
                parent.designer.UI.ShowNotificationBar("Failed to load the codes for smart rooms!", IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
            }
            else
            {
                foreach (SmartRoom2Data smartRoom in Project.Project.Instance.JsonRuleLookup.smartRoom2Types)
                {
                    if (!codeLookup.ContainsKey(smartRoom.CodeType))
                    {
                        codeLookup.Add(smartRoom.CodeType, new HashSet<SOO2Configuration>());
                    }

                    SOO2Configuration config = smartRoom.ConvertToConfig(configMngr);
                    if (config != null)
                    {
                        codeLookup[smartRoom.CodeType].Add(config);
                    }
                }
            }


            // A remembered code that is missing, or absent from the lookup just built, falls back
            // to "Project SOO".
            if (previousCodeType == null)
            {
                previousCodeType = "Project SOO";
            }
            else if (!codeLookup.ContainsKey(previousCodeType))
            {
                previousCodeType = "Project SOO";
            }

            if (!roomTypesOnly)
            {
                // "Project SOO" is added first, and the other codes follow in
                // CompoundStringCompare order.
                foreach (string CodeType in codeLookup.Keys.OrderBy(x => x, new CompoundStringCompare()))
                {
                    if (CodeType != "Project SOO")
                    {
                        drpCodes.Items.Add(new ComboboxItem(CodeType, CodeType));
                    }
                }
            }

            // Index 0 is selected first, then replaced by the remembered code if it is found in
            // the list.
            if (drpCodes.Items.Count > 0)
            {
                drpCodes.SelectedIndex = 0;
            }
            for (int i = 0; i < drpCodes.Items.Count; i++)
            {
                ComboboxItem item = drpCodes.Items[i] as ComboboxItem;
                if (item != null)
                {
                    string codeType = item.Value as string;
                    if (codeType != null)
                    {
                        if (codeType == previousCodeType)
                        {
                            drpCodes.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }

            // put the configs for the CodeType into roomType drpDown, alphabetically
            if (codeLookup[previousCodeType].Count <= 0)
            {
                // An empty set shows a single non-selectable message item with a null value, which
                // NextClicked treats as having no room type selected.
                if (previousCodeType == "Project SOO")
                {
                    cmboRoomType.Items.Add(new ComboboxItem("No SOO In Project", null));
                }
                else
                {
                    cmboRoomType.Items.Add(new ComboboxItem("Failed to Load Code", null));
                }
                cmboRoomType.SelectedIndex = 0;
            }
            else
            {
                // The placeholder stays at index 0, so SelectedIndex 0 means no type is chosen in
                // every check that tests for 0.
                cmboRoomType.Items.Add(new ComboboxItem("Select a Type", null));
                cmboRoomType.SelectedIndex = 0;
                var soo2Set = codeLookup[previousCodeType].OrderBy(x => x.displayText);

                // A remembered room type that is not in this code's set is cleared, so no other
                // item is selected by accident.
                if (soo2Set.FirstOrDefault(x => x.displayText == previousRoomType) == null)
                {
                    previousRoomType = null;
                }
                foreach (SOO2Configuration config in soo2Set)
                {
                    cmboRoomType.Items.Add(new ComboboxItem(config.displayText, config));
                    if (config.displayText == previousRoomType)
                    {
                        cmboRoomType.SelectedIndex = cmboRoomType.Items.Count - 1;
                    }
                }
            }

            // With a type selected, the name box gets the next free name for it, and with the
            // placeholder it is emptied.
            if (cmboRoomType.SelectedIndex != 0)
            {
                txtName.Text = GetAvailableRoomName(previousRoomType);
            }
            else
            {
                txtName.Text = "";
            }

            // The layout is recalculated only when solution buttons were rebuilt, since only then
            // can flowSolutions change height.
            if (!roomTypesOnly) { smartRoomSubDefine_Resize(null, null); }

            EnableEvents = wasEnabled;
        }

        /// <summary>
        /// Builds a solution button with the shared radio icons, using a fixed 110x24 size or
        /// AutoSize depending on useFixedWidthForFlowButtons.
        /// </summary>
        private WindowsControls.RadioButton CreateFlowBtn(string text)
        {
            WindowsControls.RadioButton rdB = new WindowsControls.RadioButton();
            rdB.RadioOpen = open;
            rdB.RadioFilled = pressed;
            rdB.Font = new Font("Segoe UI", 9, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            if (useFixedWidthForFlowButtons)
            {
                rdB.Size = new Size(110, 24);
            }
            else
            {
                rdB.AutoSize = true;
            }
            rdB.Text = text;
            return rdB;
        }

        /// <summary>
        /// Gives a flow panel 30 pixels per child control, with a minimum of 30 when it holds one
        /// control or none.
        /// </summary>
        private void RecalcFlowPanelHeight(FlowLayoutPanel flow)
        {
            if(flow.Controls.Count <= 1) //Generally not gonna be ever 0 long, but just get safe for vs2015 :)
            {
                flow.Height = 30;
                return;
            }

            int maxWidth = 0;
            foreach (Control c in flow.Controls)
            {
                RadioButton r = c as RadioButton;
                if (r != null)
                {
                    maxWidth = Math.Max(maxWidth, 6+r.Width);
                }
            }
            // Example: three solution buttons make flowSolutions 90 pixels tall, and the
            // Standard/Embedded pair makes flowLums 60.
            flow.Height = flow.Controls.Count * (30); //hight of a radio button
        }
    }
}
