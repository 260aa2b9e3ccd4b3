/*
 * Drives the sensors step of a smart room side panel. Start binds the control to its parent panel,
 * cancels any running designer command, fills the sensor product grid and builds a requirements
 * grid from the room type's sensor needs. Each requirement is checked by generating a room
 * configuration from a deep copy of the project's data manager, and the result sets allComplete
 * and the parent's next-button status. Clicking a sensor row starts a placement command in the
 * drawing. Event handlers are attached only while EnableEvents is true, and loading turns them off
 * temporarily.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common.WindowsControls;
using IXRARIX.ControlsDesigner.Properties;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    public partial class SmartRoomSubSensors : UserControl, ISmartRoomSub
    {
        public SmartRoomSubSensors()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by Start and cleared by Finish; NextClicked, BackClicked and the non-empty branch of
        /// UpdateRequirementsGrid dereference it without a null check, so they belong between those
        /// two calls.
        /// </summary>
        public BaseSmartRoomPanel parent { get; set; }

        private bool _EnableEvents = false;
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Acting only on a change of state keeps handlers from being subscribed twice,
                // which would make each click start two commands and each resize run twice.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    gridSensors.CellClick += gridSensors_CellClick;
                    SizeChanged += ResizeGrid_event;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    gridSensors.CellClick -= gridSensors_CellClick;
                    SizeChanged -= ResizeGrid_event;
                }
            }
        }

        private void ResizeGrid_event(object sender, EventArgs e)
        {
            ResizeGrid();
        }

        /// <summary>
        /// True when there are no requirement rows or every tagged row's requirement is met; an
        /// early return in UpdateRequirementsGrid leaves it unchanged.
        /// </summary>
        public bool allComplete = false;

        public void NextClicked()
        {
            if (!allComplete)
            {
                // Any answer other than Yes keeps the user on this step.
                if (parent.designer.UI.ShowMessageBox("Continue?",
                    "You have not completed all the requirements for this room," + Environment.NewLine + "" +
                    "are you sure you would like to continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }

            if (parent.doOther)
                parent.ChangeStep(BaseSmartRoomPanel.subStep.other);
            else
                parent.Finish();
        }

        public void BackClicked()
        {
            // Goes back to the switches step first, then the embedded luminaires step, and only
            // falls back to the product step when neither applies.
            if (parent.doSwitches)
                parent.ChangeStep(BaseSmartRoomPanel.subStep.switches);
            else if (parent.embeddedLums)
                parent.ChangeStep(BaseSmartRoomPanel.subStep.selectionLums);
            else
                parent.ChangeStep(BaseSmartRoomPanel.subStep.product);
        }

        public void Start(BaseSmartRoomPanel Parent)
        {
            // Assigned before loading because both grid loads read the parent; events are enabled
            // last so no handler fires while the grids are filled.
            parent = Parent;
            parent.designer.CancelCurrentCommand();
            parent.LoadProductGrid("Sensors", gridSensors);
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
            settings.ThemeSuperGridSmartRoom(gridSensors);
            settings.ThemeSuperGridSmartRoom(gridRequirements);
            tblGrids.BackColor = lblSensors.BackColor = lblReqs.BackColor = BackColor = settings.PanelBackground;
        }

        public void LoadRequirementsGrid()
        {
            // Disabling events stops resize handling while rows are rebuilt; the previous state is
            // restored afterwards and the grid is sized once explicitly.
            bool eventsEnabledPrevious = EnableEvents;
            EnableEvents = false;

            ControlHelper.BegingUpdates(gridRequirements);

            gridRequirements.PrimaryGrid.Rows.Clear();

            List<Tuple<string, string>> allReqs = GetRequirements(parent);

            foreach (var req in allReqs)
            {
                GridRow row = new GridRow();
                row.Tag = req.Item1;
                // Every row starts as unmet; UpdateRequirementsGrid then sets the real state. The
                // tag holds the requirement key, the second cell its display text.
                row.Cells.Add(new GridCell(" ") { InfoImage = Resources.error, InfoText = "Requirements Not Met" });
                row.Cells.Add(new GridCell(req.Item2));
                gridRequirements.PrimaryGrid.Rows.Add(row);
            }

            UpdateRequirementsGrid();

            ControlHelper.EndUpdates(gridRequirements);

            EnableEvents = eventsEnabledPrevious;

            ResizeGrid();
        }

        public void UpdateRequirementsGrid()
        {
            if (gridRequirements.PrimaryGrid.Rows.Count > 0)
            {
                if (parent.room == null || parent.designer == null || parent.designer.EntManager == null)
                {
                    return;
                }

                int numComplies = 0;
                //get reduced Room from SOO gen
                SOO2DataManager copy = Project.Project.Instance.SOO2Manager.DeepCopy();
                copy.ClearConfigurations();

                parent.designer.EntManager.RefreshRoomProductLookup(parent.room);

                SOO2Configuration roomConfig = RoomSOOGeneration.GenerateRoomSOOConfig(parent.designer.DesignerID, parent.room.ID, copy, false, ref numComplies, true);

                // With the room, designer or entity manager missing, this is never reached and
                // allComplete keeps its previous value.
                allComplete = true;

                // Met rows are hidden and unmet rows shown, so the grid lists only what is
                // missing. Rows without a string tag or without cells are skipped and cannot clear
                // allComplete.
                foreach (GridElement r in gridRequirements.PrimaryGrid.Rows)
                {
                    GridRow row = r as GridRow;
                    if (row != null)
                    {
                        string reqName = row.Tag as string;

                        if (reqName != null)
                        {
                            if (row.Cells.Count >= 1)
                            {
                                if (parent.HasRequirement(reqName, roomConfig))
                                {
                                    row.Cells[0].InfoImage = Resources.check_16;
                                    row.Cells[0].InfoText = "Requirements Met";
                                    row.Visible = false;
                                }
                                else
                                {
                                    row.Cells[0].InfoImage = Resources.error;
                                    row.Cells[0].InfoText = "Requirements Not Met";
                                    allComplete = false;
                                    row.Visible = true;
                                }
                            }
                        }
                    }
                }
                // Passes true when at least one requirement is still unmet.
                parent.NextStatus(!allComplete);

                copy.DeleteManager();
            }
            else
            {
                // With nothing required the step counts as complete.
                allComplete = true;
                if (parent != null)
                    parent.NextStatus(false);
            }
        }

        /// <summary>
        /// Checks three fixed keys against the parent with a null dictionary and keeps their order.
        /// If only occupancy_or_vacancy and dl_switching are required, the list holds those two
        /// tuples in that order. A null parent or null room type values yield an empty list.
        /// </summary>
        public static List<Tuple<string, string>> GetRequirements(BaseSmartRoomPanel parent)
        {
            List<Tuple<string, string>> allReqs = new List<Tuple<string, string>>();

            if (parent == null)
            {
                return allReqs;
            }

            if (parent.selectedRoomTypeConfigValues == null)
            {
                return allReqs;
            }

            if (parent.HasRequirement("occupancy_or_vacancy", (Dictionary<string, string>)null))
            {
                allReqs.Add(new Tuple<string, string>("occupancy_or_vacancy", "Occupancy or Vacancy Sensor"));
            }

            if (parent.HasRequirement("dl_dimming", (Dictionary<string, string>)null))
            {
                allReqs.Add(new Tuple<string, string>("dl_dimming", "Dimming Daylight Sensor"));
            }

            if (parent.HasRequirement("dl_switching", (Dictionary<string, string>)null))
            {
                allReqs.Add(new Tuple<string, string>("dl_switching", "On/Off Daylight Sensor"));
            }

            return allReqs;
        }

        private void ResizeGrid()
        {
            // Allows 31 pixels per requirement row, hidden rows included. With three rows, a
            // height of 492 and the sensor grid at Y 137, the grid becomes 492 - 137 - 93 - 25 =
            // 237 pixels tall.
            int specialReqHeight = gridRequirements.PrimaryGrid.Rows.Count * (31);

            gridSensors.Size = new Size(gridSensors.Width, Height - gridSensors.Location.Y - specialReqHeight - 25);
        }
        /// <summary>
        /// Clicking a product row starts placing that product (found or added by catalog) in the drawing.
        /// </summary>
        private void gridSensors_CellClick(object sender, GridCellClickEventArgs e)
        {
            // Rows whose tag is not a SmartRoom2Products are ignored, as are clicks after Finish
            // has cleared the parent.
            var srp = e.GridCell?.GridRow?.Tag as IXRARIX.BaseDesigner.Information.ReadJsonRules.SmartRoom2Products;
            if (srp == null || parent == null)
                return;
            IXRARIX.BaseDesigner.Information.Product product = parent.GetProduct(srp.Catalog);
            if (product == null)
                return;
            // The cast throws if the parent's designer is not an OpenGLDesigner.
            OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)parent.designer);
            command.product = product;
            parent.designer.StartCommand(command);
        }
    }
}
