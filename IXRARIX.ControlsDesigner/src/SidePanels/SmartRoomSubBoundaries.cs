/*
 * Runs the boundary step of a smart-room wizard. Without a room, the step offers Rectangle,
 * Polygon or Existing to make or pick one; with a room, those are locked and a grid of
 * background-element geometry (.geom) files from the common and user template folders is enabled.
 * Start stores the parent panel, cancels any running designer command, hooks the event handlers,
 * sets the buttons and fills the grid; Finish unhooks them, aborts pending thumbnail loads and
 * drops the parent. The static previousBtn is shared by every instance, and SetupRoomButtons
 * re-runs the matching click handler whenever no room exists yet. NextClicked and BackClicked hand
 * control back to the parent's step navigation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;

using IXRARIX.Project;
using IXRARIX.Common.WindowsControls;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.SidePanels;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    /// <summary>
    /// SmartRoomSubBoundaries initial wizard step to select room type to draw, etc.
    /// </summary>
    public partial class SmartRoomSubBoundaries : UserControl, ISmartRoomSub
    {
        /// <summary>Enum of possible room origination types.</summary>
        public enum ButtonValue
        {
            /// <summary>
            /// rect is 0, so until a button is clicked previousBtn defaults to rect and
            /// SetupRoomButtons starts the rectangle command.
            /// </summary>
            rect = 0,   //Rectangular room selected
            poly,       //Polygon room selected
            exist       //existing element from drawing selected
        }

        /// <summary>Previously selected room button.  Used when user exits selection of backgound element and resume room selection.</summary>
        public static ButtonValue previousBtn;

        /// <summary>
        /// Thumbnail loaders started for .geom files that have no matching .png. The list is
        /// created by ClearThumbHandlers, which LoadGrid calls before LoadRows adds to it.
        /// </summary>
        private List<BaseSmartRoomPanel.ThumbPicLoadHanlder> thumbLoadHanlders;

        #region "Simple UI" logic

        /// <summary>
        /// Lets the EnableEvents setter attach or detach the handlers only on a real state change.
        /// </summary>
        private bool _EnableEvents;         //true: SmartRoomSubBoundaries has event handlers

        #endregion

        #region " Initialization Code "

        /// <summary>Default constructor for SmartRoomSubBoundaries.</summary>
        public SmartRoomSubBoundaries()
        {
            InitializeComponent();

            // The shared flag in SmartRoomSubDefine decides whether the buttons keep the designer
            // size of 110x64 or size to their content.
            btnRectangle.AutoSize = !SmartRoomSubDefine.useFixedWidthForFlowButtons;
            btnPolygon.AutoSize = !SmartRoomSubDefine.useFixedWidthForFlowButtons;
            btnExisting.AutoSize = !SmartRoomSubDefine.useFixedWidthForFlowButtons;
        }

        #endregion

        #region " Properties "

        /// <summary>Parent that manages display of panels and navigation.</summary>
        public BaseSmartRoomPanel parent { get; set; }

        /// <summary>
        /// Attaches or detaches all five handlers together. Setting the current value again does
        /// nothing, so repeated Start calls never subscribe a handler twice, which would make each
        /// click run it twice.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if ((value == true) && (_EnableEvents == false))
                {
                    _EnableEvents = true;
                    btnPolygon.Click += btnPolygon_Click;
                    btnRectangle.Click += btnRectangle_Click;
                    btnExisting.Click += btnExisting_Click;
                    btnRecreate.Click += btnRecreate_Click;
                    gridElements.CellClick += gridElements_CellClick;
                }
                else if ((value == false) && (_EnableEvents == true))
                {
                    _EnableEvents = false;
                    btnPolygon.Click -= btnPolygon_Click;
                    btnRectangle.Click -= btnRectangle_Click;
                    btnExisting.Click -= btnExisting_Click;
                    btnRecreate.Click -= btnRecreate_Click;
                    gridElements.CellClick -= gridElements_CellClick;
                }
            }
        }

        #endregion

        #region " Methods "

        /// <summary>
        /// Stays on this step with a warning until the parent holds a room. Otherwise it goes to
        /// Obstruction when parent.embeddedLums is set, or else to PowerPack.
        /// </summary>
        public void NextClicked()
        {
            if ((parent == null) || (parent.room == null))
            {
                Project.Project.Instance.UI.ShowMessageBox("No Room Drawn", "You must draw a room before proceeding.", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            if (parent.embeddedLums)
            {
                parent.ChangeStep(BaseSmartRoomPanel.subStep.Obstruction);
            }
            else    //normal power pack
            {
                SmartRoomSubPowerPacks.insertIDsForZones = new Dictionary<BaseSmartRoomPanel.ControlZone, HashSet<int>>();           //reset each time place power pack from next hence va of the power pack is a singular number
                parent.ChangeStep(BaseSmartRoomPanel.subStep.PowerPack);
            }
        }

        /// <summary>
        /// Unhooks the handlers before leaving for PlaceRoom. Unlike Finish, it keeps parent and
        /// leaves the thumbnail loaders running.
        /// </summary>
        public void BackClicked()
        {
            EnableEvents = false;

            parent.ChangeStep(BaseSmartRoomPanel.subStep.PlaceRoom);
        }

        /// <summary>
        /// Makes the three shape buttons act as a radio group. Cancelling the designer command
        /// leaves no rectangle or polygon drawing command active while an existing element is
        /// picked.
        /// </summary>
        private void btnExisting_Click(object sender, EventArgs e)
        {
            //uncheck other room selection radio button
            btnRectangle.Checked = false;
            btnPolygon.Checked = false;
            btnExisting.Checked = true;

            previousBtn = ButtonValue.exist;

            parent.designer.CancelCurrentCommand();
        }

        /// <summary>
        /// Discards the current room and reopens room selection. A room drawn with Rectangle or
        /// Polygon is removed from the scene and the entity manager, the project is marked dirty,
        /// layout undo history is cleared and the view is redrawn. An element picked with Existing
        /// is left in the drawing and only unlinked from the panel.
        /// </summary>
        private void btnRecreate_Click(object sender, EventArgs e)
        {
            BaseDesigner.LayoutDesigner layout = parent.designer as BaseDesigner.LayoutDesigner;
            // When the designer is not a LayoutDesigner, parent.room is kept, so SetupRoomButtons
            // leaves the shape buttons locked.
            if (layout != null)
            {
                //need to check if user deleted everything already and possible to cause error if continue
                if (previousBtn != ButtonValue.exist && parent.designer.EntManager != null)
                {
                    layout.SceneRemove(parent.room.ID);
                    parent.designer.EntManager.RemoveEntity(parent.room, true);
                    Project.Project.Instance.IsDirty = true;
                    Project.Project.Instance.UI.SetIsDirty();
                    parent.designer.UI.RaiseClearAllLayoutUndoHistory();
                    layout.Draw();

                }
                //clear room object from SmartRoom panel
                parent.room = null;
            }
            //enable buttons
            SetupRoomButtons();
        }

        /// <summary>
        /// parent must be set first, because every later call reads parent.designer or parent.room.
        /// LoadGrid saves and restores EnableEvents, so the handlers hooked here stay attached
        /// after the grid is filled.
        /// </summary>
        public void Start(BaseSmartRoomPanel Parent)
        {
            parent = Parent;
            parent.designer.CancelCurrentCommand();
            EnableEvents = true;
            SetupRoomButtons();
            LoadGrid();
        }

        /// <summary>Cleanup method used when first two steps and task is finished.</summary>
        public void Finish()
        {
            // Aborts loaders so no pending thumbnail is written into this grid after the step
            // ends.
            EnableEvents = false;
            ClearThumbHandlers();

            parent = null;
        }

        /// <summary>Apply theme to UI.</summary>
        /// <param name="settings">Application settings.</param>
        public void ApplySettings(ApplicationSettings settings)
        {
            // Theming all controls runs first, and the panel background is then applied on top of
            // it to the label, the flow panel and the control.
            settings.ThemeAllControls(this);
            lblShape.BackColor = flowShape.BackColor = BackColor = settings.PanelBackground;

            btnPolygon.Image = RibbonXMLReader.IconHelper("RoomPoly", 32);
            btnRectangle.Image = RibbonXMLReader.IconHelper("RoomRec", 32);
            btnExisting.Image = RibbonXMLReader.IconHelper("Find", 32);
            
        }

        #endregion

        #region "UI Elements"

        /// <summary>Reconfigures UI based on whether room has been drawn.</summary>
        /// <param name="roomMade">True to configure for remove object.  False otherwise.</param>
        public void UpdateButtonStatus(bool roomMade)
        {
            // roomMade true locks the shape choice, shows Recreate and unlocks the background
            // grid; false does the reverse. It reads parent, so it needs parent to be set.
            btnExisting.Enabled = !roomMade;
            btnPolygon.Enabled = !roomMade;
            btnRectangle.Enabled = !roomMade;
            lblShape.Enabled = !roomMade;
            btnRecreate.Visible = roomMade;

            gridElements.Enabled = roomMade;
            lblBackground.Enabled = roomMade;

            // The parent receives the inverse of roomMade.
            parent.NextStatus(!roomMade);
        }

        /// <summary>
        /// Rebuilds the background grid: a fixed "Custom DWG" row first, then one row per .geom
        /// file from the common and then the user template folder, sorted by name.
        /// </summary>
        private void LoadGrid()
        {
            bool b4 = EnableEvents;
            EnableEvents = false;     //disable events so that SelectionChanged will not triggered by this method

            this.BackColor = Project.Project.Instance.settings.PanelBackground;
            lblBackground.BackColor = Project.Project.Instance.settings.PanelBackground;

            gridElements.BegingUpdates();
            gridElements.DefaultVisualStyles.GridPanelStyle.BorderColor.All = Project.Project.Instance.settings.PanelBackground;
            gridElements.DefaultVisualStyles.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.PanelBackground;
            gridElements.DefaultVisualStyles.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.PanelBackground;

            gridElements.PrimaryGrid.Rows.Clear();
            GridRow row, row1;

            //first row - user clicked to make custom DWG choices
            row = new GridRow();
            // A null Tag marks this row as the one that asks for a file in gridElements_CellClick;
            // every file row carries its full path instead.
            row.Tag = null;
            GridCell firstCell = new GridCell();
            firstCell.CellStyles.Default.Image = RibbonXMLReader.IconHelper("Add", 32);
            row.Cells.Add(firstCell);
            GridCell sc = new GridCell();
            sc.Value = "Custom DWG";
            row.Cells.Add(sc);
            gridElements.PrimaryGrid.Rows.Add(row);

            // The grid rows are cleared above, so loaders from an earlier fill are aborted before
            // new ones are started.
            ClearThumbHandlers();

            // Rows are keyed by display name. The user folder is read after the common one, so a
            // user file named like a common one is renamed, not replaced.
            Dictionary<string, GridRow> rowsList = new Dictionary<string, GridRow>();
            string dir = Project.Project.Instance.Properties.CommonApplicationPath + @"Templates\Common\SmartRoomBack\";
            LoadRows(dir, ref rowsList);

            dir = Project.Project.Instance.Properties.CommonApplicationPath + @"Templates\User\SmartRoomBack\";
            LoadRows(dir, ref rowsList);

            // The sort gives a fixed order whatever order the two folders were read in.
            foreach (string rowName in rowsList.Keys.OrderBy(x => x, new Common.CompoundStringCompare()))
            {
                gridElements.PrimaryGrid.Rows.Add(rowsList[rowName]);
            }

            gridElements.EndUpdates();
            // Restores the state saved at the start rather than forcing true, so a call with
            // events off leaves them off.
            EnableEvents = b4;

            // Fits the grid to the control's bottom. For example, a height of 492 and a grid top
            // of 150 give 492 - 150 - 5 = 337.
            gridElements.Size = new Size(gridElements.Width, this.Height - gridElements.Location.Y - 5);     //modify the height from design
        }

        /// <summary>
        /// Adds one row for each .geom file in path, with its extension matched in any case. An
        /// exception anywhere in the folder is swallowed, and rows already added stay in the
        /// dictionary.
        /// </summary>
        private void LoadRows(string path, ref Dictionary<string, GridRow> rows)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo dir = new DirectoryInfo(path);
                    FileInfo[] files = dir.GetFiles();
                    foreach (FileInfo file in files)
                    {
                        if (file.Extension.ToLowerInvariant() == ".geom")
                        {
                            //try to find the thumbnail
                            Image img = null;
                            // The base names must match exactly, case included, while the .png
                            // extension may be in any case. For example, desk.geom with Desk.png
                            // finds no thumbnail and starts a loader.
                            FileInfo thumbFIleinfo = files.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x.Name) == Path.GetFileNameWithoutExtension(file.Name) && x.Extension.ToLowerInvariant() == ".png");
                            if (thumbFIleinfo == null)
                            {
                                //thumbnail not exist -->load and creat the thumbnail
                                BaseSmartRoomPanel.ThumbPicLoadHanlder thumbLoadHanlder = new BaseSmartRoomPanel.ThumbPicLoadHanlder();
                                thumbLoadHanlder.grid = gridElements;
                                // rowTag equals the row's Tag, the full .geom path, which is how
                                // the loader can find the row for this file.
                                thumbLoadHanlder.rowTag = file.FullName;
                                thumbLoadHanlder.dwgFilePath = file.FullName;
                                // Plain concatenation, so path must end with a backslash, as both
                                // folders passed by LoadGrid do.
                                thumbLoadHanlder.imgFilePath = path + Path.GetFileNameWithoutExtension(file.Name) + ".png";
                                thumbLoadHanlder.LoadThumbnail();
                                thumbLoadHanlders.Add(thumbLoadHanlder);

                            }
                            else
                            {
                                img = new Bitmap(thumbFIleinfo.FullName);
                            }
                                //row is definitely for different geom file, can't have duplicates
                                string rowName = Path.GetFileNameWithoutExtension(file.Name);
                                if (rows.ContainsKey(rowName))
                                {
                                    // Duplicate names get the full file name plus a counter. For
                                    // example, a second Desk.geom becomes "Desk.geom 1", then
                                    // "Desk.geom 2" if that is taken too.
                                    int ind = 1;
                                    do
                                    {
                                        rowName = file.Name + " " + ind.ToString();
                                        ind++;
                                    } while (rows.ContainsKey(rowName));
                                }

                                GridRow row = new GridRow();
                                // Taller than the grid's default row height of 65 set in the
                                // designer.
                                row.RowHeight = 72;
                                row.Tag = file.FullName;
                                GridCell firstCell = new GridCell();
                                // img is still null here when a thumbnail is being generated.
                                firstCell.CellStyles.Default.Image = Common.ImageHelper.RoundImageCorners(img, 12);
                                row.Cells.Add(firstCell);

                                GridCell sc = new GridCell();
                                sc.Value = rowName;
                                row.Cells.Add(sc);
                                row.Cells[1].CellStyles.Default.Padding.Left = 5;

                                rows.Add(rowName, row);
                        }
                    }
                }
            }
            catch     //user dir related file not found
            {
            }
        }
        /// <summary>
        /// Sets abort on each loader without waiting for it, then starts a fresh empty list.
        /// </summary>
        private void ClearThumbHandlers()
        {
            if (thumbLoadHanlders != null)
            {
                foreach (var p in thumbLoadHanlders)
                {
                    p.abort = true;
                }
            }
            thumbLoadHanlders = new List<BaseSmartRoomPanel.ThumbPicLoadHanlder>();
        }

        /// <summary>
        /// Adds a row for one .geom file and selects it. Unlike LoadRows, the row is appended
        /// unsorted, its name is not checked against existing rows, and a generated thumbnail
        /// always goes to the user template folder, whatever folder the file is in.
        /// </summary>
        public void AddNewUserDWG(string newGEOMFile)
        {
            FileInfo file = new FileInfo(newGEOMFile);
            FileInfo[] filesInfo = file.Directory.GetFiles();
            if (file.Extension.ToLowerInvariant() == ".geom")
            {
                //try to find the thumbnail
                Image img = null;
                FileInfo thumbFIleinfo = filesInfo.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x.Name) == Path.GetFileNameWithoutExtension(file.Name) && x.Extension.ToLowerInvariant() == ".png");
                if (thumbFIleinfo == null)
                {
                    //thumbnail not exist -->load and creat the thumbnail
                    BaseSmartRoomPanel.ThumbPicLoadHanlder thumbLoadHanlder = new BaseSmartRoomPanel.ThumbPicLoadHanlder();
                    thumbLoadHanlder.grid = gridElements;
                    thumbLoadHanlder.rowTag = file.FullName;
                    thumbLoadHanlder.dwgFilePath = file.FullName;
                    thumbLoadHanlder.imgFilePath = Project.Project.Instance.Properties.CommonApplicationPath + @"Templates\User\SmartRoomBack\" + Path.GetFileNameWithoutExtension(file.Name) + ".png";
                    thumbLoadHanlder.LoadThumbnail();
                    thumbLoadHanlders.Add(thumbLoadHanlder);

                }
                else
                {
                    img = new Bitmap(thumbFIleinfo.FullName);
                }
                string rowName = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                GridRow row = new GridRow();
                row.RowHeight = 72;
                row.Tag = file.FullName;
                GridCell firstCell = new GridCell();
                firstCell.CellStyles.Default.Image = Common.ImageHelper.RoundImageCorners(img, 12);
                row.Cells.Add(firstCell);

                GridCell sc = new GridCell();
                sc.Value = rowName;
                row.Cells.Add(sc);
                gridElements.PrimaryGrid.Rows.Add(row);

                // Clearing first leaves only the new row selected.
                gridElements.PrimaryGrid.ClearSelectedRows();
                gridElements.PrimaryGrid.Select(row);
            }
        }
        
        #endregion
        /// <summary>
        /// A background-element row puts that element's geometry into the drawing; the "Custom DWG"
        /// row first asks for a geometry file and adds it to the user's elements.
        /// </summary>
        private void gridElements_CellClick(object sender, GridCellClickEventArgs e)
        {
            // A click outside a cell, or after Finish has cleared parent, does nothing.
            GridRow row = e.GridCell?.GridRow;
            if (row == null || parent == null)
                return;
            string geomFile = row.Tag as string;
            if (geomFile == null)
            {
                // Only for the Custom DWG row: a cancelled dialog ends the click without importing
                // anything.
                using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Drawing geometry (*.geom)|*.geom" })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    string userDir = Project.Project.Instance.Properties.CommonApplicationPath + @"Templates\User\SmartRoomBack\";
                    // Creates the user folder on first use; does nothing if it already exists.
                    Directory.CreateDirectory(userDir);
                    geomFile = Path.Combine(userDir, Path.GetFileName(dlg.FileName));
                    // The picked file is copied into the user folder, replacing any file of the
                    // same name there, and its row is added from that copy.
                    File.Copy(dlg.FileName, geomFile, true);
                    AddNewUserDWG(geomFile);
                }
            }
            // When no CAD controller or entity manager exists, nothing is imported, though a
            // custom file has already been copied and listed.
            if (Project.Project.Instance.CADController == null || parent.designer.EntManager == null)
                return;
            Project.Project.Instance.CADController.ImportCADFile(geomFile, parent.designer.EntManager, parent.designer, true, false);
            parent.designer.UI.SetIsDirtyTrue();
            (parent.designer as BaseDesigner.LayoutDesigner)?.Draw();
        }

        /// <summary>
        /// Besides user clicks, SetupRoomButtons calls this directly to restart rectangle drawing,
        /// so it must work without a real sender.
        /// </summary>
        private void btnRectangle_Click(object sender, EventArgs e)
        {
            btnRectangle.Checked = true;
            btnPolygon.Checked = false;
            btnExisting.Checked = false;
            previousBtn = ButtonValue.rect;
            BaseDesigner.LayoutDesigner layout = parent.designer as BaseDesigner.LayoutDesigner;
            if (layout != null)
                layout.StartCommand(new Commands.RoomRectangular(layout));
        }

        /// <summary>
        /// The polygon twin of btnRectangle_Click: it records poly and starts a polygonal room
        /// command.
        /// </summary>
        private void btnPolygon_Click(object sender, EventArgs e)
        {
            btnRectangle.Checked = false;
            btnPolygon.Checked = true;
            btnExisting.Checked = false;
            previousBtn = ButtonValue.poly;
            BaseDesigner.LayoutDesigner layout = parent.designer as BaseDesigner.LayoutDesigner;
            if (layout != null)
                layout.StartCommand(new Commands.RoomPolygonal(layout));
        }

        /// <summary>
        /// With a room drawn the shape buttons are locked; without one, the previously chosen way
        /// of making the room starts again.
        /// </summary>
        private void SetupRoomButtons()
        {
            // UpdateButtonStatus runs before the null check on parent, so parent must already be
            // set.
            bool roomMade = parent != null && parent.room != null;
            UpdateButtonStatus(roomMade);
            if (roomMade || parent == null)
                return;
            // Any value other than rect or poly, including exist, falls to btnExisting_Click,
            // which only cancels the running command.
            switch (previousBtn)
            {
                case ButtonValue.rect: btnRectangle_Click(this, EventArgs.Empty); break;
                case ButtonValue.poly: btnPolygon_Click(this, EventArgs.Empty); break;
                default: btnExisting_Click(this, EventArgs.Empty); break;
            }
        }
    }
}
