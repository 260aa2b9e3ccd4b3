/*
 * Drives the "Other" devices step of a smart-room wizard. Start stores the parent panel, fills the
 * device grid with "Other" products and builds one requirement row per entry from GetRequirements.
 * UpdateRequirementsGrid then generates a room configuration on a scratch copy of the SOO2 manager
 * and checks each row against it. It hides met rows, sets allComplete and reports the result to
 * the parent through NextStatus. Start must run before the other members, since they use parent,
 * which Finish sets back to null.
 */
#region Imports

using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#endregion Imports

namespace IXRARIX.ControlsDesigner.SidePanels
{
    public partial class SmartRoomSubOther : UserControl, ISmartRoomSub
    {
        #region Fields

        /// <summary>
        /// Written by UpdateRequirementsGrid and read by NextClicked. It stays false until the
        /// first update completes.
        /// </summary>
        public bool allComplete;
        /// <summary>
        /// Records whether the click and resize handlers are attached, so they are attached at most
        /// once.
        /// </summary>
        private bool _EnableEvents;

        #endregion Fields

        #region Constructors

        public SmartRoomSubOther()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Assigned in Start and cleared in Finish.
        /// </summary>
        public BaseDesigner.SidePanels.BaseSmartRoomPanel parent
        {
            get;
            set;
        }

        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                // Only a real change of state touches the subscriptions. Setting the same value
                // twice does nothing, so a handler is never added twice or removed when it was not
                // attached.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    gridDevices.CellClick += gridDevices_CellClick;
                    SizeChanged += ResizeGrid_event;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    gridDevices.CellClick -= gridDevices_CellClick;
                    SizeChanged -= ResizeGrid_event;
                }
            }
        }

        #endregion Properties

        #region Methods

        private void ResizeGrid_event(object sender, EventArgs e)
        {
            ResizeGrid();
        }
        #region ISmartSub Members

        /// <summary>
        /// With unmet requirements the user is warned, and any answer other than Yes leaves the
        /// step unfinished.
        /// </summary>
        public void NextClicked()
        {
            if (!allComplete)
            {
                if (parent.designer.UI.ShowMessageBox("Continue?", "You have not completed all the requirements for this room,\r\nare you sure you would like to continue?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    return;
            }

            parent.Finish();
        }

        /// <summary>
        /// Goes back to the latest earlier step that is enabled, checked in this order: sensors,
        /// then switches, then load when there are embedded luminaires, and otherwise Nema.
        /// </summary>
        public void BackClicked()
        {
            if (parent.doSensors)
                parent.ChangeStep(BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.Sensors);
            else if (parent.doSwitches)
                parent.ChangeStep(BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.Switches);
            else if (parent.embeddedLums)
                parent.ChangeStep(BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.Load);
            else
                parent.ChangeStep(BaseDesigner.SidePanels.BaseSmartRoomPanel.subStep.Nema);
        }

        /// <summary>
        /// Parent is assigned first because the requirement loading below reads it. Events are
        /// enabled last, so no click or resize is handled while the grids load.
        /// </summary>
        public void Start(BaseDesigner.SidePanels.BaseSmartRoomPanel Parent)
        {
            parent = Parent;
            parent.designer.CancelCurrentCommand();
            parent.LoadProductGrid("Other", gridDevices);

            LoadRequirementsGrid();

            EnableEvents = true;
        }

        public void Finish()
        {
            parent = null;
        }

        public void ApplySettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);
            settings.ThemeSuperGridSmartRoom(gridDevices);
            settings.ThemeSuperGridSmartRoom(gridRequirements);

            this.BackColor = lblReqs.BackColor = tblGrids.BackColor = lblDevices.BackColor = settings.PanelBackground;
        }

        /// <summary>
        /// Each row is tagged with its requirement key and starts with the error icon.
        /// UpdateRequirementsGrid then sets the real icon and visibility for every row.
        /// </summary>
        public void LoadRequirementsGrid()
        {
            // The caller's event state is saved, turned off while the rows are rebuilt, then
            // restored afterwards.
            bool entryEnable = EnableEvents;
            EnableEvents = false;

            gridRequirements.BegingUpdates();
            gridRequirements.PrimaryGrid.Rows.Clear();

            foreach (Tuple<string, string> r in GetRequirements(parent))
            {
                GridRow row = new GridRow();
                row.Tag = r.Item1;
                row.Cells.Add(new GridCell(" ") { InfoImage = Properties.Resources.error, InfoText = "Requirements Not Met" });
                row.Cells.Add(new GridCell(r.Item2));
                gridRequirements.PrimaryGrid.Rows.Add(row);
            }

            UpdateRequirementsGrid();
            gridRequirements.EndUpdates();

            EnableEvents = entryEnable;
            // The resize runs after the rebuild because the device grid's height depends on how
            // many requirement rows exist.
            ResizeGrid();
        }

        public void UpdateRequirementsGrid()
        {
            // With no requirement rows there is nothing to check, so the room counts as complete.
            if (gridRequirements.PrimaryGrid.Rows.Count > 0)
            {
                // If the room, designer or entity manager is missing, the method returns without
                // touching allComplete or the parent's status.
                if (parent.room == null || parent.designer == null || parent.designer.EntManager == null) return;

                int numEmbedded = 0;
                // The configuration is generated into a deep copy whose configurations are
                // cleared, not into the project's manager. The copy is deleted once the checks
                // finish.
                Project.SOO2DataManager simple = Project.Project.Instance.SOO2Manager.DeepCopy();
                simple.ClearConfigurations();
                parent.designer.EntManager.RefreshRoomProductLookup(parent.room);
                SOO2Configuration config = Project.RoomSOOGeneration.GenerateRoomSOOConfig(parent.designer.DesignerID, parent.room.ID, simple, false, ref numEmbedded, true);

                allComplete = true;

                // Every tagged row is checked against the generated config. Met rows are hidden
                // and unmet rows stay shown. A single unmet row leaves allComplete false.
                foreach (GridElement g in gridRequirements.PrimaryGrid.Rows)
                    if (g is GridRow)
                    {
                        GridRow row = g as GridRow;
                        if (row.Tag is string && row.Cells.Count >= 1)
                        {
                            if (parent.HasRequirement(row.Tag as string, config))
                            {
                                row.Cells[0].InfoImage = Properties.Resources.check_16;
                                row.Cells[0].InfoText = "Requirements Met";
                                row.Visible = false;
                            }
                            else
                            {
                                row.Cells[0].InfoImage = Properties.Resources.error;
                                row.Cells[0].InfoText = "Requirements Not Met";
                                allComplete = false;
                                row.Visible = true;
                            }
                        }
                    }

                // The argument is true while any requirement is still unmet.
                parent.NextStatus(!allComplete);

                simple.DeleteManager();
            }
            else
            {
                allComplete = true;
                if (parent != null)
                    parent.NextStatus(false);
            }
        }

        /// <summary>
        /// Returns an empty list for a null parent or when no room-type config values are selected.
        /// Each tuple holds a key and its display text. For the last four entries, HasRequirement
        /// is called here with a null config to decide whether to list them. The critical cable
        /// entry depends on hasCritical instead.
        /// </summary>
        public static List<Tuple<string, string>> GetRequirements(BaseDesigner.SidePanels.BaseSmartRoomPanel parent)
        {
            List<Tuple<string, string>> requirements = new List<Tuple<string, string>>();
            if (parent == null) return requirements;
            if (parent.selectedRoomTypeConfigValues == null) return requirements;

            if (parent.hasCritical)
                requirements.Add(new Tuple<string, string>("iso_cable", "Need CAT5 Isolator Cable for Critical"));
            if (parent.HasRequirement("plug_load_control", null))
                requirements.Add(new Tuple<string, string>("plug_load_control", "At Least 1 Plug Load Relay"));
            if (parent.HasRequirement("av_interface", null))
                requirements.Add(new Tuple<string, string>("av_interface", "AV Interface Device"));
            if (parent.HasRequirement("local_contact_input", null))
                requirements.Add(new Tuple<string, string>("local_contact_input", "Local Contact Input Device"));
            if (parent.HasRequirement("local_contact_output", null))
                requirements.Add(new Tuple<string, string>("local_contact_output", "Local Contact Output Device"));

            return requirements;
        }
        #endregion
        /// <summary>
        /// The device grid loses 31 pixels per requirement row, hidden rows included, plus 25 more.
        /// For example, with Height 492, the grid at Y 137 and 2 rows, the new height is 492 − 137
        /// − 62 − 25 = 268.
        /// </summary>
        private void ResizeGrid()
        {
            gridDevices.Size = new Size(gridDevices.Width,this.Height - gridDevices.Location.Y - (gridRequirements.PrimaryGrid.Rows.Count * 31) - 25);
        }
        #endregion Methods
        /// <summary>
        /// Clicking a product row starts placing that product (found or added by catalog) in the drawing.
        /// </summary>
        private void gridDevices_CellClick(object sender, GridCellClickEventArgs e)
        {
            // Rows whose tag is not a SmartRoom2Products are ignored, and so are clicks that
            // arrive after Finish has cleared parent.
            var srp = e.GridCell?.GridRow?.Tag as IXRARIX.BaseDesigner.Information.ReadJsonRules.SmartRoom2Products;
            if (srp == null || parent == null)
                return;
            IXRARIX.BaseDesigner.Information.Product product = parent.GetProduct(srp.Catalog);
            if (product == null)
                return;
            // The placement command needs the concrete OpenGLDesigner, so the parent's designer is
            // cast to it.
            OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)parent.designer);
            command.product = product;
            parent.designer.StartCommand(command);
        }
    }
}
