/*
 * Hosts a ribbon-driven editor for the SOO2 data held on Project.Project.Instance.SOO2Manager,
 * with a SOO2SpaceConfigurationUI grid docked in a bottom panel that shows and edits its
 * configurations. The constructor loads the ribbon from XML and then binds its buttons by name,
 * and ActivateDesigner makes sure the manager and the grid exist before filling the grid. Editing
 * handlers mostly follow one pattern: turn the grid's events off, take an undo snapshot with
 * BeforeChange, change the manager, refill the grid, commit with AfterChange, put the previous
 * event state back and refresh which buttons are enabled. Undo and redo rebuild the whole manager
 * from protobuf bytes kept in a SOO2Memento. Other handlers export to and import from CSV, replace
 * the rows with presets read from JSON smart room data, or save the current rows as a new JSON
 * preset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.GridDesigner;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.UndoRedo;
using IXRARIX.Project;
using ProtoBuf.Meta;
using IXRARIX.Common.WindowsControls;

namespace IXRARIX.ControlsDesigner
{
    using Point = System.Drawing.Point;
    /// <summary>
    /// The data this form edits lives on the project, not on the form, so handlers read
    /// Project.Project.Instance.SOO2Manager each time instead of keeping a reference; a manager
    /// swapped in by ApplyMemento is therefore picked up by the next click.
    /// </summary>
    public class SOO2Designer : BaseGridDesigner
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of this designer; ActivateDesigner
        /// returns early while it is set, and DeActivateDesigner and CloseThisForm clear it.
        /// </summary>
        private static bool isActive = false;

        /// <summary>
        /// Created on first activation and added to pnlBottom, reinitialized on later activations,
        /// and disposed by CloseThisForm; most handlers return early while it is null.
        /// </summary>
        private SOO2SpaceConfigurationUI sooSpaceConfigurationUI = null;

        /// <summary>
        /// Each of these is bound by SetupDesignerBtns from the ribbon loaded in the constructor; a
        /// button whose name is not found in the ribbon stays null.
        /// </summary>
        private ButtonItem btnDeleteSOO;
        private ButtonItem btnColumns;
        private ButtonItem btnAddRow;
        private ButtonItem btnDeleteRow;
        private ButtonItem btnClearCells;
        private ButtonItem btnCopyRow;
        private ButtonItem btnCopyCell;
        private ButtonItem btnCutCell;
        private ButtonItem btnPasteCell;
        private ButtonItem btnGenerateSOO;
        private ButtonItem btnMergeRows;
        private ButtonItem btnImportSOO;
        private ButtonItem btnExporttSOO;
        private ButtonItem btnNotes;
        private ButtonItem btnCreateSmartRoom;

        /// <summary>
        /// Bound from the ribbon item named "btnRegeneLabels".
        /// </summary>
        private ButtonItem btnRegenLabels;

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts the grid; InitializeComponent gives it fixed bounds, the resize handler pins it to
        /// the top left at full form height, and ActivateDesigner finally docks it to fill the
        /// form.
        /// </summary>
        private Panel pnlBottom;

        private SOO2Designer() { }

        public SOO2Designer(string title, string summary, int id, Design design)
            : base(title, summary, id, design)
        {
            // Must run first: it creates pnlBottom, which activation and resizing use.
            InitializeComponent();
            
            DesignerName = "SOO2";
            this.Text = "SOO2";
            designerIcon16 = RibbonXMLReader.IconHelper("SOOTable", 32);
            
            // Undo controller for this designer; AfterChange commits points to it, ExecuteCommand
            // drives ApplyUndo and ApplyRedo, and ActivateDesigner clears its history.
            UndoRedo = new UndoCommandController(this, 20);
            RibbonXMLReader.Read(this, "SOO2Ribbon.xml");
            // SetupDesignerBtns walks the controls that RibbonXMLReader.Read has just added, so it
            // has to come after that call; it also builds the generate menu once, which
            // ActivateDesigner rebuilds later.
            SetupDesignerBtns();
            canPopOut = true;
        }
        /// <summary>
        /// Events go off before Dispose so the grid raises no change events while it is torn down;
        /// the field is then nulled, the form closed and the UI told that the active designer
        /// closed.
        /// </summary>
        private void CloseThisForm()
        {
            isActive = false;
            if (sooSpaceConfigurationUI != null)
            {
                sooSpaceConfigurationUI.EnableEvents = false;
                sooSpaceConfigurationUI.Dispose();
                sooSpaceConfigurationUI = null;
            }
            this.Close();
            UI.RaiseCloseActiveDesigner();
        }

        #region Abstract Overrides

        /// <summary>
        /// Returns at once while the shared isActive flag is set, so a repeated call before
        /// deactivation does nothing. Otherwise it resets undo history, makes sure the manager
        /// exists and has columns, creates or reinitializes the grid, rebuilds the column and
        /// generate menus, applies settings, fills the grid and notes, and hooks the units and
        /// selection events.
        /// </summary>
        public override void ActivateDesigner()
        {
            if (isActive)
                return;
            isActive = true;
            UI.ClearCoordinateStatus("");
            // History is cleared on every activation, so undo steps do not survive switching away
            // from this designer and back.
            UndoRedo.RaiseUndoStateChanged();
            UndoRedo.ClearHistory();
            

            base.ActivateDesigner();
            // Docking to fill here overrides the fixed bounds from InitializeComponent.
            pnlBottom.Dock = DockStyle.Fill;

            // init manager
            if (Project.Project.Instance.SOO2Manager == null)
            {
                // A missing manager is created and given its default column groups; a manager that
                // exists but reports zero or fewer columns gets the same initialization just
                // below.
                Project.Project.Instance.SOO2Manager = new SOO2DataManager();
                Project.Project.Instance.SOO2Manager.InitializeColumnGroups();
            }
            if (Project.Project.Instance.SOO2Manager.columnCount <= 0)
            {
                Project.Project.Instance.SOO2Manager.InitializeColumnGroups();
            }
            if (sooSpaceConfigurationUI == null)
            {
                // The grid is built against the active designer's UI and this designer and
                // parented to pnlBottom; later activations reuse the same control and only call
                // Reinitialize.
                sooSpaceConfigurationUI = new SOO2SpaceConfigurationUI(Project.Project.Instance.ActiveDesigner.UI, this);
                pnlBottom.Controls.Add(sooSpaceConfigurationUI);
            }
            else
            {
                sooSpaceConfigurationUI.Reinitialize(Project.Project.Instance.ActiveDesigner.UI);
            }

            // Room assignments are updated before the column menu is rebuilt and the grid is
            // filled below.
            Project.Project.Instance.SOO2Manager.UpdateRoomAssignments();
            RefreshColumnButtons();

            // Rebuilt on each activation so the code based entries reflect the smart room types
            // loaded at that moment.
            SetupImportSmartRoomCodeBtn(btnGenerateSOO);

            ApplyDesignerSettings(Project.Project.Instance.settings);

            sooSpaceConfigurationUI.Dock = DockStyle.Fill;
            // Events are switched on before FillPanel; ApplyMemento and the handlers below switch
            // them off around bulk changes and then put back whatever value they found.
            sooSpaceConfigurationUI.EnableEvents = true;
            sooSpaceConfigurationUI.FillPanel();

            sooSpaceConfigurationUI.FillNotes();

            // Removed again in DeActivateDesigner, so a units change refills the grid only while
            // this designer is active.
            Project.Project.Instance.UI.ProjectUnitsChanged += sooSpaceConfigurationUI.FillPanel;
            // Selection changes update only the row and cell buttons, not the ones that depend on
            // the configuration count.
            sooSpaceConfigurationUI.selectionChanged += RefreshSelectionButtons;

            RefreshButtons();
        }
        /// <summary>
        /// Enables export, delete all and create smart room only when at least one configuration
        /// exists, and paste only when the grid holds copied cells, then updates the selection
        /// buttons. Handlers call it after edits because those counts can change.
        /// </summary>
        public void RefreshButtons()
        {
            bool enabled = (Project.Project.Instance.SOO2Manager.configurationCount > 0);
            // The chained assignment gives all three buttons the same value.
            btnExporttSOO.Enabled = (btnDeleteSOO.Enabled = (btnCreateSmartRoom.Enabled = enabled));
            btnPasteCell.Enabled = (sooSpaceConfigurationUI.GetCopiedCellCount() > 0);

            RefreshSelectionButtons();
        }
        private void RefreshSelectionButtons()
        {
            // Delete and copy row need at least one selected row, while merging needs at least
            // two; with exactly one row selected, delete and copy are on and merge is off.
            btnDeleteRow.Enabled = (btnCopyRow.Enabled = (sooSpaceConfigurationUI.GetSelectionRowCount() > 0));
            btnMergeRows.Enabled = (sooSpaceConfigurationUI.GetSelectionRowCount() > 1);
            // Clear, cut and copy cell follow the selected cell count, independent of the row
            // count.
            btnClearCells.Enabled = (btnCutCell.Enabled = (btnCopyCell.Enabled = (sooSpaceConfigurationUI.GetSelectionCellCount() > 0)));
        }
        /// <summary>
        /// FinishCellEdit runs first, while the grid is still fully hooked up, before the copy
        /// selection is cleared and the units handler removed.
        /// </summary>
        public override void DeActivateDesigner()
        {
            sooSpaceConfigurationUI?.FinishCellEdit();
            isActive = false;
            // Only this designer's dirty flag is reset; the project's flag, set in AfterChange, is
            // left as it is.
            IsDirty = false;
            if (sooSpaceConfigurationUI != null)
            {
                sooSpaceConfigurationUI.ClearCopyCellSelection();
                Project.Project.Instance.UI.ProjectUnitsChanged -= sooSpaceConfigurationUI.FillPanel;
            }
        }
        /// <summary>
        /// Events go off before base.UnloadDesigner runs and before CloseThisForm disposes the
        /// grid, so the grid raises no change events while it is unloaded.
        /// </summary>
        public override void UnloadDesigner()
        {
            if (sooSpaceConfigurationUI != null)
            {
                sooSpaceConfigurationUI.EnableEvents = false;
            }
            base.UnloadDesigner();
            CloseThisForm();
        }

        /// <summary>
        /// Before the first activation the grid is null, so only the form background changes.
        /// </summary>
        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            this.BackColor = settings.BackGroundColor;

            if (sooSpaceConfigurationUI != null)
            {
                sooSpaceConfigurationUI.ApplyDesignerSettings(settings);
            }
        }
        #endregion

        #region Undo & Redo
        /// <summary>
        /// The memento is built from this designer; ApplyMemento later reads its dataManager bytes
        /// back into a new manager.
        /// </summary>
        public override Memento CreateMemento(System.Collections.Generic.ICollection<Entity> ents)
        {
            return new SOO2Memento(this);
        }
        /// <summary>
        /// Replaces the project's manager wholesale instead of patching it: the old one is emptied
        /// with DeleteManager and dropped, a protobuf type model is built for
        /// SOO2DataManager.CurrentVersion, and the memento's bytes are deserialized into a new
        /// manager. A memento of any other type makes this a no-op.
        /// </summary>
        public override void ApplyMemento(Memento changeTo, Memento changeFrom)
        {
            SOO2Memento m = changeTo as SOO2Memento;
            if (m!=null)
            {
                // Starts false so that nothing is restored when there is no grid; with a grid, its
                // current event state is saved and put back after RefreshDesigner.
                bool currentEnableEvents = false;
                if (sooSpaceConfigurationUI != null)
                {
                    currentEnableEvents = sooSpaceConfigurationUI.EnableEvents;
                    sooSpaceConfigurationUI.EnableEvents = false;
                }
                Project.Project.Instance.SOO2Manager.DeleteManager();
                Project.Project.Instance.SOO2Manager = null;
                // A fresh RuntimeTypeModel, described by DefineSOO2MetaInfo for the current
                // version, is what ByteToObject reads the saved bytes with.
                RuntimeTypeModel model = TypeModel.Create();
                SOO2DataManager.DefineSOO2MetaInfo(model, SOO2DataManager.CurrentVersion);
                if (m.dataManager != null)
                {
                    Project.Project.Instance.SOO2Manager = ProtobufHelper<SOO2DataManager>.ByteToObject(m.dataManager, model);
                }

                // Covers both a memento without bytes and a deserialization that yields null, so
                // the project is never left without a manager; the fallback is an empty manager
                // with default column groups.
                if (Project.Project.Instance.SOO2Manager == null)
                {
                    Project.Project.Instance.SOO2Manager = new SOO2DataManager();
                    Project.Project.Instance.SOO2Manager.InitializeColumnGroups();
                }
                // Rebuilds the column menu and refills the grid and notes from the newly installed
                // manager.
                RefreshDesigner();
                if (sooSpaceConfigurationUI != null)
                {
                    sooSpaceConfigurationUI.EnableEvents = currentEnableEvents;
                }
            }
        }

        /// <summary>
        /// Reacts only to arguments named "undo" or "redo"; any other name, or null arguments,
        /// returns false.
        /// </summary>
        public override bool ExecuteCommand(int CommandID, BaseDesigner.Commands.CommandArgs OptionalCommandArgs)
        {
            if (OptionalCommandArgs!=null && OptionalCommandArgs.Name == "undo")
            {
                UndoRedo.ApplyUndo();
                return true;
            }
            else if (OptionalCommandArgs!=null && OptionalCommandArgs.Name == "redo")
            {
                UndoRedo.ApplyRedo();
                return true;
            }
            return false;
        }

        #endregion
        #region RefreshDesigner

        /// <summary>
        /// Passing null for the added, updated and removed entities asks for a full refresh.
        /// </summary>
        public override void RefreshDesigner()
        {
            RefreshDesigner(null, null, null);
        }

        /// <summary>
        /// Rebuilds the column menu, then reinitializes and refills the grid and notes with events
        /// off and drawing held between BegingUpdates and EndUpdates; the previous event state is
        /// restored before the base refresh runs.
        /// </summary>
        public override void RefreshDesigner(Entity[] added, Entity[] updated, Entity[] removed)
        {
            RefreshColumnButtons();
            if (sooSpaceConfigurationUI != null)
            {
                ControlHelper.BegingUpdates(sooSpaceConfigurationUI);
                bool temp = sooSpaceConfigurationUI.EnableEvents;
                sooSpaceConfigurationUI.EnableEvents = false;

                sooSpaceConfigurationUI.Reinitialize(Project.Project.Instance.ActiveDesigner.UI);
                sooSpaceConfigurationUI.FillPanel();
                sooSpaceConfigurationUI.FillNotes();

                sooSpaceConfigurationUI.EnableEvents = temp;

                ControlHelper.EndUpdates(sooSpaceConfigurationUI);
            }
            base.RefreshDesigner(added, updated, removed);
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Rebuilds the generate menu under btn: three fixed entries that regenerate rows by
        /// capabilities, by similar name or per room, then, when a JSON rule lookup exists, one
        /// entry per distinct code type that replaces the rows with that code's preset. Clearing
        /// the sub items first means a second call does not duplicate entries; a null button is
        /// ignored.
        /// </summary>
        private void SetupImportSmartRoomCodeBtn(ButtonItem btn)
        {
            if (btn == null) { return; }
            btn.SubItems.Clear();
            btn.Tooltip = "Generated SOO rows are combined for the same sequence details and product types";

            ButtonItem sub = new ButtonItem("btnGenerateSOOByCapabilities", "By Device Capabilities");
            sub.Tooltip = "Generated SOO rows are combined for the same sequence details and product types";
            sub.AutoCollapseOnClick = true;
            sub.Tag = "By Capabilities";
            sub.Click += BtnGenerateSOOByCapabilities_Click;
            btn.SubItems.Add(sub);
            sub = new ButtonItem("btnGenerateSOOByName", "By Similar Room Name");
            sub.Tooltip = "Generated SOO rows are combined for rooms with the same names (numbers at the end of room names are ignored)";
            sub.AutoCollapseOnClick = true;
            sub.Click += BtnGenerateSOOByName_Click;
            btn.SubItems.Add(sub);
            sub = new ButtonItem("btnGenerateSOOByRoom", "Per Unique Room");
            sub.Tooltip = "Each room will have a unique SOO row";
            sub.AutoCollapseOnClick = true;
            sub.Click += BtnGenerateSOOByRoom_Click;
            btn.SubItems.Add(sub);

            // Without a rule lookup the menu keeps only the three fixed entries.
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return;
            }
            // get code types
            Dictionary<string, List<SmartRoom2Data>> codeTypes = new Dictionary<string, List<SmartRoom2Data>>();
            if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types == null)
            {
                // Smart room types are read on first use; later rebuilds reuse the loaded list,
                // including entries that btnCreateSmartRoom_Click adds to it.
                Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms2();
            }
            // Groups entries by CodeType and skips blank code types. Example: entries with code
            // types A, B and A give two keys, A with two entries and B with one.
            foreach (SmartRoom2Data data in Project.Project.Instance.JsonRuleLookup.smartRoom2Types)
            {
                if (string.IsNullOrWhiteSpace(data.CodeType))
                {
                    continue;
                }
                if (!codeTypes.ContainsKey(data.CodeType) && !string.IsNullOrWhiteSpace(data.CodeType))
                {
                    codeTypes.Add(data.CodeType, new List<SmartRoom2Data>());
                }
                codeTypes[data.CodeType].Add(data);
            }
            // Code types are listed in the order given by CompoundStringCompare, not plain ordinal
            // order.
            IOrderedEnumerable<string> sortedTypes = codeTypes.Keys.OrderBy(x => x, new Common.CompoundStringCompare());

            bool firstAdded = true;
            foreach (string codeName in sortedTypes)
            {
                ButtonItem buttonItem = new ButtonItem();
                // The tag carries that code's entries sorted by RoomType; btnImportCode_Click
                // reads it back and creates one configuration per entry in that order.
                buttonItem.Tag = codeTypes[codeName].sortCollectionByProperty("RoomType");
                buttonItem.Text = codeName;
                buttonItem.Click += new EventHandler(btnImportCode_Click);
                buttonItem.Tooltip = "Replace project SOO with predefined SOO based on " + codeName;
                // The "Code Based SOO" label is added once, just before the first code entry, and
                // starts a new group; when no code type survives the filter, no label appears.
                if (firstAdded)
                {
                    LabelItem labelItem = new LabelItem();
                    labelItem.Text = "Code Based SOO";
                    labelItem.BeginGroup = true;
                    btn.SubItems.Add(labelItem);
                    firstAdded = false;
                }
                btn.SubItems.Add(buttonItem);
            }
        }

        /// <summary>
        /// Keeps the Columns drop-down in step with the manager. Existing sub buttons are compared
        /// with the manager's column names; matching buttons get their text and checked state
        /// synced, and a count mismatch or a tag that names no known column flags a rebuild. A
        /// rebuild disposes the old buttons and adds LABEL, one button per column, NOTES and
        /// NARRATIVES.
        /// </summary>
        public void RefreshColumnButtons()
        {
            // The cast to object makes this a plain reference test; the button stays null until
            // SetupDesignerBtns finds it in the ribbon.
            if ((object)btnColumns == null) { return; }

            bool refreshSubButtons = false;
            List<string> buttonNames = null;
            // With no manager the name list is empty and a rebuild is flagged; the rebuild then
            // clears the menu and stops before adding anything.
            if (Project.Project.Instance.SOO2Manager == null)
            {
                refreshSubButtons = true;
                buttonNames = new List<string>();
            }
            else
            {
                buttonNames = Project.Project.Instance.SOO2Manager.GetAllColumnNames();
            }
            // Only ButtonItem sub items are compared and later disposed; other item kinds are left
            // out of the count.
            List<ButtonItem> bones = new List<ButtonItem>();
            foreach (var item in btnColumns.SubItems)
            {
                if (item is ButtonItem boney)
                {
                    bones.Add(boney);
                }
            }
            // The button count includes LABEL, NOTES and NARRATIVES as well as the column buttons.
            if (buttonNames.Count != bones.Count)
            {
                refreshSubButtons = true;
            }
            else if (!refreshSubButtons)
            {
                refreshSubButtons = true;
                foreach (ButtonItem button in bones)
                {
                    // LABEL and NOTES are matched by Name and only have their checked state
                    // synced; column buttons are matched by the column name kept in Tag.
                    if (button.Name == "btnColumnNotes")
                    {
                        button.Checked = Project.Project.Instance.SOO2Manager.columnNotesVisible;
                    }
                    else if (button.Name == "btnColumnLabel")
                    {
                        button.Checked = Project.Project.Instance.SOO2Manager.columnLabelVisible;
                    }
                    else if (!buttonNames.Contains<object>(button.Tag))
                    {
                        // A tag that is not among the manager's column names means the menu no
                        // longer matches the data.
                        refreshSubButtons = true;
                        break;
                    }
                    else
                    {
                        SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn(button.Tag as string);
                        if (col != null)
                        {
                            // Text and check mark follow the column, so a renamed or hidden column
                            // shows correctly.
                            button.Text = col.displayText;
                            button.Checked = col.Visible;
                        }
                        else
                        {
                            refreshSubButtons = true;
                            break;
                        }
                    }
                }
            }

            if (!refreshSubButtons)
            {
                return;
            }

            // The old buttons are disposed before the list is cleared; the rebuild below creates
            // new ones with fresh handlers.
            if (btnColumns.SubItems.Count>0)
            {
                foreach (ButtonItem item in bones)
                {
                    item.Dispose();
                }
                btnColumns.SubItems.Clear();
            }

            if (Project.Project.Instance.SOO2Manager == null)
            {
                return;
            }

            // AutoCheckOnClick is off for every button built here: each click handler flips
            // Checked itself right after updating the manager, which keeps the menu and the data
            // in step.
            ButtonItem labelButton = new ButtonItem("btnColumnLabel", "LABEL");
            labelButton.AutoCheckOnClick = false;
            labelButton.Checked = Project.Project.Instance.SOO2Manager.columnLabelVisible;
            labelButton.Click += btnColumnLabel_Click;
            btnColumns.SubItems.Add(labelButton);
            foreach (SOO2Column col in Project.Project.Instance.SOO2Manager.GetAllColumns())
            {
                // The button name gets a "btn_" prefix while Tag holds the bare column name, which
                // btnColumn_Click and the sync loop above use to look the column up.
                ButtonItem button = new ButtonItem("btn_" + col.Name, col.displayText);
                button.AutoCheckOnClick = false;
                // AutoCollapseOnClick is off so the menu stays open and several columns can be
                // toggled one after another.
                button.AutoCollapseOnClick = false;
                button.Checked = col.Visible;
                button.Tag = col.Name;
                button.Click += btnColumn_Click;
                btnColumns.SubItems.Add(button);
            }
            ButtonItem notesButton = new ButtonItem("btnColumnNotes", "NOTES");
            notesButton.AutoCheckOnClick = false;
            notesButton.Checked = Project.Project.Instance.SOO2Manager.columnNotesVisible;
            notesButton.Click += btnColumnNotes_Click;
            btnColumns.SubItems.Add(notesButton);
            ButtonItem narrativeButton = new ButtonItem("btnColumnNarratives", "NARRATIVES");
            narrativeButton.AutoCheckOnClick = false;
            narrativeButton.Checked = Project.Project.Instance.SOO2Manager.columnNarrativesVisible;
            narrativeButton.Click += btnColumnNarratives_Click;
            btnColumns.SubItems.Add(narrativeButton);
        }
        /// <summary>
        /// Pins the panel to the top left corner at the form's full height and leaves its width
        /// unchanged; runs on every resize.
        /// </summary>
        private void CalculatepnlBottomSize()
        {
            pnlBottom.Location = new Point(0, 0);
            pnlBottom.Height = this.Height;
        }
        /// <summary>
        /// Walks every RibbonBar inside each RibbonBarMergeContainer on the form and binds
        /// ButtonItems by Name, attaching their click handlers; only direct items of a bar are
        /// examined, not items nested inside other items.
        /// </summary>
        private void SetupDesignerBtns()
        {
            foreach (Control control in this.Controls)
            {
                if (control is RibbonBarMergeContainer mergeContainer)
                {
                    foreach (Control c in mergeContainer.Controls)
                    {
                        if (c is RibbonBar bar)
                        {
                            foreach (var item in bar.Items)
                            {
                                if (item is ButtonItem button)
                                {
                                    switch (button.Name)
                                    {
                                        case "btnDeleteSOO":
                                            btnDeleteSOO = button;
                                            this.btnDeleteSOO.Click += new System.EventHandler(this.btnDeleteSOO_Click);
                                            break;
                                        // The Columns button has no click handler;
                                        // AutoExpandOnClick makes a click open its sub menu, which
                                        // RefreshColumnButtons fills.
                                        case "btnColumns":
                                            btnColumns = button;
                                            btnColumns.AutoExpandOnClick = true;
                                            break;
                                        case "btnAddRow":
                                            btnAddRow = button;
                                            this.btnAddRow.Click += new System.EventHandler(this.btnAddRow_Click);
                                            break;
                                        case "btnDeleteRow":
                                            btnDeleteRow = button;
                                            this.btnDeleteRow.Click += new System.EventHandler(this.btnDeleteRow_Click);
                                            break;
                                        case "btnClearCells":
                                            btnClearCells = button;
                                            this.btnClearCells.Click += new System.EventHandler(this.btnClearCells_Click);
                                            break;
                                        case "btnCopyRow":
                                            btnCopyRow = button;
                                            this.btnCopyRow.Click += new System.EventHandler(this.btnCopyRow_Click);
                                            break;
                                        case "btnCopyCell":
                                            btnCopyCell = button;
                                            this.btnCopyCell.Click += new System.EventHandler(this.btnCopyCell_Click);
                                            break;
                                        case "btnCutCell":
                                            btnCutCell = button;
                                            this.btnCutCell.Click += new System.EventHandler(this.btnCutCell_Click);
                                            break;
                                        case "btnPasteCell":
                                            btnPasteCell = button;
                                            this.btnPasteCell.Click += new System.EventHandler(this.btnPasteCell_Click);
                                            break;
                                        case "btnMergeRows":
                                            btnMergeRows = button;
                                            this.btnMergeRows.Click += new System.EventHandler(this.btnMergeRows_Click);
                                            break;
                                        // The generate button gets no click handler of its own;
                                        // its sub menu is built here and rebuilt on activation.
                                        case "btnGenerateSOO":
                                            btnGenerateSOO = button;
                                            SetupImportSmartRoomCodeBtn(button);
                                            break;
                                        case "btnImportSOO":
                                            btnImportSOO = button;
                                            this.btnImportSOO.Click += new System.EventHandler(this.BtnImportSOO_Click);
                                            break;
                                        // The ribbon item named "btnExportSOO" is stored in
                                        // btnExporttSOO.
                                        case "btnExportSOO":
                                            btnExporttSOO = button;
                                            this.btnExporttSOO.Click += new System.EventHandler(this.BtnExportSOO_Click);
                                            break;
                                        case "btnNotes":
                                            btnNotes = button;
                                            this.btnNotes.Click += new System.EventHandler(this.btnNotes_Click);
                                            break;
                                        case "btnCreateSmartRoom":
                                            btnCreateSmartRoom = button;
                                            // Wired only when the user's debug setting is on;
                                            // otherwise the button is hidden, though
                                            // RefreshButtons still sets its Enabled state.
                                            if (Project.Project.Instance.settings.User.DebugEnabled)
                                            {
                                                this.btnCreateSmartRoom.Click += new System.EventHandler(this.btnCreateSmartRoom_Click);
                                            }
                                            else
                                            {
                                                button.Visible = false;
                                            }
                                            break;
                                        case "btnRegeneLabels":
                                            btnRegenLabels = button;
                                            btnRegenLabels.Click += BtnRegenLabels_Click;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Regenerates configuration labels through the manager as one undoable step; with no
        /// configurations nothing happens and nothing enters history.
        /// </summary>
        private void BtnRegenLabels_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager.configurationCount <= 0)
            {
                return;
            }
            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;
            BaseDesigner.UndoRedo undo = BeforeChange();

            Project.Project.Instance.SOO2Manager.RegenConfigLabels();

            sooSpaceConfigurationUI.FillPanel();
            // The column menu is rebuilt along with the grid so it matches the manager after the
            // change.
            RefreshColumnButtons();

            AfterChange(undo);
            sooSpaceConfigurationUI.EnableEvents = temp;

            RefreshButtons();
        }
        /// <summary>
        /// Asks first, then empties all configurations and resets the columns to their defaults as
        /// one undoable step. RefreshButtons runs even when the manager or the grid is missing.
        /// </summary>
        private void btnDeleteSOO_Click(object sender, EventArgs e)
        {
            DialogResult result = UI.ShowMessageBox("Delete SOO?",
                "Would you like delete all configurations and restore the SOO columns to their default values?",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (result != DialogResult.Yes)
            {
                return;
            }

            if (Project.Project.Instance.SOO2Manager != null && sooSpaceConfigurationUI != null)
            {
                BaseDesigner.UndoRedo undo = BeforeChange();

                bool temp = sooSpaceConfigurationUI.EnableEvents;
                sooSpaceConfigurationUI.EnableEvents = false;

                // DeleteManager empties the manager and InitializeColumnGroups gives it the
                // default column groups again; the manager object itself stays in place, unlike in
                // ApplyMemento.
                Project.Project.Instance.SOO2Manager.DeleteManager();
                Project.Project.Instance.SOO2Manager.InitializeColumnGroups();

                if (sooSpaceConfigurationUI != null)
                {
                    sooSpaceConfigurationUI.FillPanel();
                    sooSpaceConfigurationUI.FillNotes();
                }

                sooSpaceConfigurationUI.EnableEvents = temp;
                RefreshColumnButtons();

                AfterChange(undo);
            }
            RefreshButtons();
        }
        /// <summary>
        /// Toggles one column's visibility from the Columns menu. The new value is read from the
        /// button before it flips, so column and check mark end up equal. Example: a checked button
        /// sets col.Visible to false and then becomes unchecked.
        /// </summary>
        private void btnColumn_Click(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null || button == null)
                return;

            object tag = button.Tag;
            // A tag that names no column makes the click do nothing, and no undo point is taken.
            SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn(tag as string);
            if (col != null)
            {
                BaseDesigner.UndoRedo undo = BeforeChange();
                bool temp = sooSpaceConfigurationUI.EnableEvents;
                sooSpaceConfigurationUI.EnableEvents = false;
                col.Visible = !button.Checked;
                button.Checked = !button.Checked;
                // BuildGrid recreates the grid's columns before FillPanel puts the rows back,
                // because the set of shown columns has changed.
                sooSpaceConfigurationUI.BuildGrid();
                sooSpaceConfigurationUI.FillPanel();
                sooSpaceConfigurationUI.EnableEvents = temp;
                AfterChange(undo);
            }
        }
        /// <summary>
        /// Same toggle as btnColumn_Click, applied to the label column through columnLabelVisible.
        /// </summary>
        private void btnColumnLabel_Click(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null || button == null)
                return;

            BaseDesigner.UndoRedo undo = BeforeChange();
            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;
            Project.Project.Instance.SOO2Manager.columnLabelVisible = !button.Checked;
            button.Checked = !button.Checked;

            sooSpaceConfigurationUI.BuildGrid();
            sooSpaceConfigurationUI.FillPanel();

            sooSpaceConfigurationUI.EnableEvents = temp;
            AfterChange(undo);
        }
        /// <summary>
        /// Same toggle, applied to the notes column through columnNotesVisible.
        /// </summary>
        private void btnColumnNotes_Click(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null || button == null)
                return;

            BaseDesigner.UndoRedo undo = BeforeChange();
            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;
            Project.Project.Instance.SOO2Manager.columnNotesVisible = !button.Checked;
            button.Checked = !button.Checked;

            sooSpaceConfigurationUI.BuildGrid();
            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.EnableEvents = temp;
            AfterChange(undo);
        }
        /// <summary>
        /// Same toggle, applied to the narratives column through columnNarrativesVisible.
        /// </summary>
        private void btnColumnNarratives_Click(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null || button == null)
                return;
            BaseDesigner.UndoRedo undo = BeforeChange();
            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;
            Project.Project.Instance.SOO2Manager.columnNarrativesVisible = !button.Checked;
            button.Checked = !button.Checked;

            sooSpaceConfigurationUI.BuildGrid();
            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.EnableEvents = temp;
            AfterChange(undo);
        }
        private void btnAddRow_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            // The grid's own add row dialog does the adding; this handler only refreshes the
            // buttons afterwards.
            sooSpaceConfigurationUI.ShowAddRowDialog();
            RefreshButtons();
        }
        private void btnDeleteRow_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            // Deletion goes through the grid; RefreshButtons then updates the buttons that depend
            // on the new row count.
            sooSpaceConfigurationUI.DeleteSelectedRows();
            RefreshButtons();
        }
        private void btnClearCells_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;
            sooSpaceConfigurationUI.ClearSelectedCells();
            RefreshButtons();
        }
        private void btnCopyRow_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;
            // Copying rows changes none of the conditions RefreshButtons checks, so no refresh
            // follows.
            sooSpaceConfigurationUI.CopySelectedRows();
        }
        /// <summary>
        /// RefreshButtons follows so that paste is re-evaluated against the grid's copied cell
        /// count.
        /// </summary>
        private void btnCopyCell_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;
            sooSpaceConfigurationUI.CopySelectedCells(false);
            RefreshButtons();
        }
        private void btnCutCell_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;
            sooSpaceConfigurationUI.CutSelectedCells();
            RefreshButtons();
        }
        private void btnPasteCell_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;
            sooSpaceConfigurationUI.PasteSelectedCells();
            RefreshButtons();
        }
        /// <summary>
        /// Merges every row that has at least one selected cell, matching by
        /// CapabilitiesAndSequence, as one undoable step; a warning appears when the configuration
        /// count did not change.
        /// </summary>
        private void btnMergeRows_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            // Row indices come from selected cells, not only from fully selected rows; each is
            // turned into its configuration through the manager.
            HashSet<int> indices = sooSpaceConfigurationUI.GetAllRowsWithSelectedCells();
            List<SOO2Configuration> configurations = new List<SOO2Configuration>();
            foreach (int index in indices)
            {
                configurations.Add(Project.Project.Instance.SOO2Manager.GetConfiguration(index));
            }

            BaseDesigner.UndoRedo undo = BeforeChange();
            // The limit is checked after BeforeChange; on this early return AfterChange is not
            // reached, so no undo point is committed.
            if (Project.Project.Instance.SOO2Manager.configurationCount >= 500)
            {
                UI.ShowMessageBox("Cannot Generate Configuration",
                    "The project cannot have more than 500 configurations.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return;
            }
            // Success is judged only by the count: if nothing merged, the count is unchanged and
            // the warning shows, and AfterChange still records a step.
            int startingCount = Project.Project.Instance.SOO2Manager.configurationCount;
            Project.Project.Instance.SOO2Manager.MergeConfigurations(configurations, SOO2DataManager.MergeType.CapabilitiesAndSequence);
            if (Project.Project.Instance.SOO2Manager.configurationCount == startingCount)
            {
                UI.ShowNotificationBar("Failed to merge any rows. Rows must have matching cell values to merge.", NotificationType.Warning, StandardNotificationTime);
            }
            AfterChange(undo);
            sooSpaceConfigurationUI.FillPanel();
            RefreshButtons();
        }
        /// <summary>
        /// Replaces all configurations with ones generated by CapabilitiesAndSequence matching,
        /// refills rows and notes, and writes a log entry.
        /// </summary>
        private void BtnGenerateSOOByCapabilities_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            BaseDesigner.UndoRedo undo = BeforeChange();
            // The limit is tested against the count before clearing, so a project that already has
            // 500 or more configurations cannot regenerate.
            if (Project.Project.Instance.SOO2Manager.configurationCount >= 500)
            {
                UI.ShowMessageBox("Cannot Generate Configuration",
                    "The project cannot have more than 500 configurations.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            // Existing rows are cleared first, so generation starts from an empty list.
            Project.Project.Instance.SOO2Manager.ClearConfigurations();
            Project.Project.Instance.SOO2Manager.GenerateAllConfigurations(SOO2DataManager.MergeType.CapabilitiesAndSequence, true);

            AfterChange(undo);
            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.FillNotes();
            
            RefreshButtons();
            UI.AddLogEntry("", "GenerateSOO", "ByCapabilities");
        }
        /// <summary>
        /// Same flow as the capabilities variant, using MergeType.Name.
        /// </summary>
        private void BtnGenerateSOOByName_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            BaseDesigner.UndoRedo undo = BeforeChange();
            if (Project.Project.Instance.SOO2Manager.configurationCount >= 500)
            {
                UI.ShowMessageBox("Cannot Generate Configuration",
                    "The project cannot have more than 500 configurations.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            Project.Project.Instance.SOO2Manager.ClearConfigurations();
            Project.Project.Instance.SOO2Manager.GenerateAllConfigurations(SOO2DataManager.MergeType.Name, true);

            AfterChange(undo);
            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.FillNotes();
            sooSpaceConfigurationUI.FillNotes();
            RefreshButtons();
            UI.AddLogEntry("", "GenerateSOO", "ByName");
        }
        /// <summary>
        /// Same flow with MergeType.Room and false as the second argument; notes are not refilled
        /// afterwards.
        /// </summary>
        private void BtnGenerateSOOByRoom_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager == null || sooSpaceConfigurationUI == null)
                return;

            BaseDesigner.UndoRedo undo = BeforeChange();
            if (Project.Project.Instance.SOO2Manager.configurationCount >= 500)
            {
                UI.ShowMessageBox("Cannot Generate Configuration",
                    "The project cannot have more than 500 configurations.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            Project.Project.Instance.SOO2Manager.ClearConfigurations();

            Project.Project.Instance.SOO2Manager.GenerateAllConfigurations(SOO2DataManager.MergeType.Room, false);

            AfterChange(undo);
            sooSpaceConfigurationUI.FillPanel();
            RefreshButtons();
            UI.AddLogEntry("", "GenerateSOO", "ByRoom");
        }
        /// <summary>
        /// Fills values with CSVHelper.AddCell(column, row, text) and writes it out as CSV. Row 0
        /// holds headers: "label" when shown, "room type", each visible column name in displayed
        /// group order, then "notes" and "narrative" when shown. Each configuration takes one row
        /// after that, and when notes are shown a notes section follows after a two row gap.
        /// Example: with labels and notes shown and two configurations, headers are row 0,
        /// configurations rows 1 and 2, "notes:" row 5 and note entries from row 6.
        /// </summary>
        private void BtnExportSOO_Click(object sender, EventArgs e)
        {
            if (sooSpaceConfigurationUI == null || Project.Project.Instance.SOO2Manager == null)
                return;

            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;

            // get columns
            Dictionary<int, Dictionary<int, string>> values = new Dictionary<int, Dictionary<int, string>>();
            int currentCol = 0;
            int currentRow = 0;
            if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
            {
                CSVHelper.AddCell(currentCol, 0, "label", ref values);
                currentCol++;
            }
            CSVHelper.AddCell(currentCol, 0, "room type", ref values);
            currentCol++;
            List<int> columnIDs = Project.Project.Instance.SOO2Manager.GetColumnGroupIDsInDisplayedOrder();
            // Column names are kept in header order so each configuration row writes its values
            // under the same headers.
            List<string> allColumnNames = new List<string>();
            foreach (int id in columnIDs)
            {
                SOO2ColumnGroup group = Project.Project.Instance.SOO2Manager.GetColumnGroup(id);
                if (group == null)
                {
                    continue;
                }
                // Only visible columns of each group are exported; groups that are missing or have
                // no visible column add nothing.
                List<SOO2Column> cols = group.GetAllVisibleColumns();
                if (cols.Count <= 0)
                {
                    continue;
                }
                foreach (SOO2Column col in cols)
                {
                    if (col == null || col.Name == null)
                    {
                        continue;
                    }
                    CSVHelper.AddCell(currentCol, currentRow, col.Name, ref values);
                    allColumnNames.Add(col.Name);
                    currentCol++;
                }
            }
            if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
            {
                CSVHelper.AddCell(currentCol, currentRow, "notes", ref values);
                currentCol++;
            }
            if (Project.Project.Instance.SOO2Manager.columnNarrativesVisible)
            {
                // The narrative header is last, so currentCol is not advanced after it.
                CSVHelper.AddCell(currentCol, currentRow, "narrative", ref values);
            }
            currentCol = 0;
            currentRow = 1;

            // Rows are sorted by label when the label column is shown, otherwise by room type
            // text.
            List<SOO2Configuration> configs = Project.Project.Instance.SOO2Manager.GetAllConfigurations();
            List<SOO2Configuration> sortedConfigs;
            if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
            {
                sortedConfigs = Common.StringHelper.sortCollectionByProperty(configs, "label", false, true);
            }
            else
            {
                sortedConfigs = Common.StringHelper.sortCollectionByProperty(configs, "displayText");
            }
            foreach (SOO2Configuration config in sortedConfigs)
            {
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                {
                    CSVHelper.AddCell(currentCol, currentRow, config.label, ref values);
                    currentCol++;
                }
                CSVHelper.AddCell(currentCol, currentRow, config.displayText, ref values);
                currentCol++;

                foreach (string name in allColumnNames)
                {
                    SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn(name);
                    object obj = config.GetCellValue(name);
                    // A null value is written as an empty cell so the later columns in the row
                    // stay aligned.
                    if (obj == null)
                    {
                        CSVHelper.AddCell(currentCol, currentRow, "", ref values);
                        currentCol++;
                        continue;

                    }
                    // Values are written with ToString, so a bool becomes "True" or "False", which
                    // the import's bool handling reads back.
                    CSVHelper.AddCell(currentCol, currentRow, obj.ToString(), ref values);
                    currentCol++;
                }
                if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
                {
                    CSVHelper.AddCell(currentCol, currentRow, config.configurationNote, ref values);
                    currentCol++;
                }

                if (Project.Project.Instance.SOO2Manager.columnNarrativesVisible)
                {
                    // A configuration's own narrative is used when it has one; otherwise the
                    // manager composes one with GetNarrative.
                    if (!string.IsNullOrEmpty(config.configurationNarrative))
                    {
                        CSVHelper.AddCell(currentCol, currentRow, config.configurationNarrative, ref values);
                    }
                    else
                    {
                        CSVHelper.AddCell(currentCol, currentRow, Project.Project.Instance.SOO2Manager.GetNarrative(config), ref values);
                    }
                }

                // The next configuration starts again at column 0 on the following row.
                currentRow++;
                currentCol = 0;
            }

            if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
            {
                Dictionary<string, string> notes = Project.Project.Instance.SOO2Manager.GetAllNotes();
                if (notes != null && notes.Count > 0)
                {
                    // Leaves two empty rows so the import can find "notes:" as a marker that
                    // follows a blank row. Example: with two configurations currentRow is 3 here,
                    // so the marker lands on row 5.
                    currentRow+=2;
                    CSVHelper.AddCell(0, currentRow, "notes:", ref values);
                    currentRow++;
                    // Note keys are written in sorted order with the key in column 0 and the text
                    // in column 1; BtnImportSOO_Click reads them back from those two columns.
                    List<string> keys = notes.Keys.ToList();
                    keys.Sort();
                    foreach (string key in keys)
                    {
                        CSVHelper.AddCell(0, currentRow, key, ref values);
                        CSVHelper.AddCell(1, currentRow, notes[key], ref values);
                        currentRow++;
                    }
                }
            }
            string error = null;
            // A failed write shows a message only when an error text came back; with a blank error
            // nothing is shown.
            if (!CSVHelper.WriteCSVFile(values, ref error)) // write except for hidden columns
            {
                if (!string.IsNullOrWhiteSpace(error))
                {
                    UI.ShowMessageBox("Failed To Export", error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                UI.ShowMessageBox("Export Successful", @"Successfully exported the SOO to CSV file.", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }

            // Events are put back here; the export changes no data, so no undo step is taken.
            sooSpaceConfigurationUI.EnableEvents = temp;
        }

        /// <summary>
        /// Replaces all configurations and notes from a CSV file as one undoable step. Cells are
        /// read as values[x][r]: header of column x at r 0, matching the order export passes column
        /// and row to CSVHelper.AddCell, so roomRow, labelRow and notesRow hold column indices. The
        /// first cell picks the format: "space type" in any case hands off to ImportMethodik, while
        /// "room type" or "room types" in column 0 or column 1 marks the room type column. Headers
        /// decide which columns are shown, rows become configurations, and a trailing "notes:"
        /// section supplies note texts.
        /// </summary>
        private void BtnImportSOO_Click(object sender, EventArgs e)
        {
            if (sooSpaceConfigurationUI == null || Project.Project.Instance.SOO2Manager == null)
                return;

            Dictionary<int, Dictionary<int, string>> values = null;
            string error = null;
            // A failed read with a blank error returns silently and leaves the project untouched.
            if (!CSVHelper.ReadCSVFile(ref values, ref error, false))
            {
                if (!string.IsNullOrWhiteSpace(error))
                {
                    UI.ShowMessageBox("Failed To Import", error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                return;
            }
            if(values.Count <= 0)
            {
                return;
            }
            // From here on every return puts the saved event state back.
            bool temp = sooSpaceConfigurationUI.EnableEvents;
            sooSpaceConfigurationUI.EnableEvents = false;
            int labelRow = -1;
            int notesRow = -1;
            int roomRow = -1;
            // Columns 0 and 1 must both exist and both need a header cell; otherwise the file is
            // rejected before anything is cleared.
            if (!values.ContainsKey(0) || !values.ContainsKey(1))
            {
                UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                sooSpaceConfigurationUI.EnableEvents = temp;
                return;
            }
            if (!values[0].ContainsKey(0) || !values[1].ContainsKey(0))
            {
                UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                sooSpaceConfigurationUI.EnableEvents = temp;
                return;
            }
            // Only this test lower-cases the cell; the room type tests below compare the text
            // exactly.
            if (values[0][0].ToLower() == "space type")
            {
                ImportMethodik(ref values);
                sooSpaceConfigurationUI.EnableEvents = temp;
                return;
            }
            else if (values[0][0] == "room types" || values[0][0] == "room type")
            {
                // Room type in column 0 means the file has no label column.
                roomRow = 0;
            }
            else if (values[1][0] == "room type" || values[1][0] == "room types")
            {
                // Room type in column 1 is the layout the export writes when the label column is
                // shown.
                roomRow = 1;
            }
            else
            {
                UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                sooSpaceConfigurationUI.EnableEvents = temp;
                return;
            }
            // The snapshot is taken before anything is cleared, so undo restores the earlier data
            // even when an unknown header aborts the import below.
            BaseDesigner.UndoRedo undo = BeforeChange();

            Project.Project.Instance.SOO2Manager.ClearNotes();
            Project.Project.Instance.SOO2Manager.ClearConfigurations();
            List<SOO2Column> allCols = Project.Project.Instance.SOO2Manager.GetAllColumns();
            Dictionary<int, SOO2Column> cols = new Dictionary<int, SOO2Column>();
            // Every column, and the label, notes and narrative columns, start hidden; only headers
            // found in the file switch them back on.
            Project.Project.Instance.SOO2Manager.columnNotesVisible = false;
            Project.Project.Instance.SOO2Manager.columnLabelVisible = false;
            Project.Project.Instance.SOO2Manager.columnNarrativesVisible = false;
            foreach (SOO2Column col in allCols)
            {
                col.Visible = false;
            }
            // get columns
            foreach (int rowIDs in values.Keys)
            {
                // Each remaining column is classified by its header: notes, label and narrative
                // are matched case-insensitively, recorded and switched on, and any other header
                // must equal a column Name exactly.
                if (rowIDs == roomRow)
                    continue;
                string colRef = values[rowIDs][0].ToLower();
                if (colRef == "notes")
                {
                    Project.Project.Instance.SOO2Manager.columnNotesVisible = true;
                    notesRow = rowIDs;
                    continue;
                }
                if (colRef == "label")
                {
                    labelRow = rowIDs;
                    Project.Project.Instance.SOO2Manager.columnLabelVisible = true;
                    continue;
                }
                if (colRef == "narrative" )
                {
                    Project.Project.Instance.SOO2Manager.columnNarrativesVisible = true;
                    continue;
                }
                bool found = false;
                foreach (SOO2Column col in allCols)
                {
                    if (col.Name == values[rowIDs][0])
                    {
                        found = true;
                        // cols maps the file column to the data column, used below when cells are
                        // filled.
                        cols[rowIDs] = col;
                        col.Visible = true;
                        break;
                    }
                }
                if (!found)
                {
                    // invalid row name, just return
                    UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    // An unknown header aborts with the data already cleared: the grid is emptied,
                    // notes hidden, and the cleared state committed with AfterChange, so undo
                    // returns the old data.
                    Project.Project.Instance.SOO2Manager.columnNotesVisible = false;
                    Project.Project.Instance.SOO2Manager.ClearNotes();
                    Project.Project.Instance.SOO2Manager.ClearConfigurations();
                    sooSpaceConfigurationUI.FillPanel();
                    sooSpaceConfigurationUI.FillNotes();
                    RefreshColumnButtons();

                    sooSpaceConfigurationUI.ShowNotes = false;
                    btnNotes.Checked = false;
                    AfterChange(undo);
                    sooSpaceConfigurationUI.EnableEvents = temp;
                    return;
                }

            }
            // Searches column 0 for the notes marker: the first row after the header whose text is
            // "notes:" in any case and whose previous row is absent or blank. The export's two
            // empty rows before the marker satisfy this, while a "notes:" cell right below a
            // non-blank cell is passed over. lastNotesRow stays -1 when there is no such row.
            int lastNotesRow = -1;
            List<int> rows = values[0].Keys.ToList();
            rows.Sort();
            foreach (int row in rows)
            {
                if(row == 0)
                {
                    continue;
                }
                if (row == notesRow || values[0][row] == null)
                {
                    continue;
                }
                if (values[0][row].ToLowerInvariant() != "notes:")
                {
                    continue;
                }
                if (values[0].ContainsKey(row - 1))
                {
                    if (!string.IsNullOrWhiteSpace(values[0][row-1]))
                    {
                        continue;
                    }
                    lastNotesRow = row;
                    break;
                }
                lastNotesRow = row;
                break;
            }

            // load notes
            HashSet<SOO2Configuration> configWithNotes = new HashSet<SOO2Configuration>();
            // Rows after the marker are note definitions; rows before it are configurations,
            // created from their room type cell, and rows with a blank room type are skipped.
            foreach (int rowIDs in rows)
            {
                if (rowIDs == 0 || rowIDs == lastNotesRow)
                {
                    continue;
                }
                // The lastNotesRow > 0 test keeps this branch off when no marker was found.
                if (rowIDs > lastNotesRow && lastNotesRow > 0)
                {
                    // A note row needs both a key in column 0 and text in column 1; incomplete
                    // rows are ignored.
                    if (!values[0].ContainsKey(rowIDs) || !values[1].ContainsKey(rowIDs))
                    {
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(values[0][rowIDs]) || string.IsNullOrWhiteSpace(values[1][rowIDs]))
                    {
                        continue;
                    }
                    // A key that already exists keeps its first text; later duplicates are
                    // dropped.
                    if (!Project.Project.Instance.SOO2Manager.HasNote(values[0][rowIDs]))
                    {
                        Project.Project.Instance.SOO2Manager.AddNote(values[0][rowIDs], values[1][rowIDs]);
                    }
                    continue;
                }

                // columns
                if (!values[roomRow].ContainsKey(rowIDs) || string.IsNullOrWhiteSpace(values[roomRow][rowIDs]))
                {
                    continue;
                }
                // When CreateConfiguration gives null for this name, the block below retries with
                // numbered names until it gives a configuration.
                SOO2Configuration config = Project.Project.Instance.SOO2Manager.CreateConfiguration(values[roomRow][rowIDs]);
                if (config == null)
                {
                    string name = values[roomRow][rowIDs];
                    string startName = "";
                    int openIndex = -1;
                    int count = 0;
                    // A name that does not end in ")" or has no "(" gets " (0)" appended; the loop
                    // then moves openIndex to the last "(" and startName becomes everything before
                    // it. Example: "Office" becomes "Office (0)", openIndex is 7, startName is
                    // "Office ", and the first retry is "Office (1)".
                    if(name[name.Length-1] != ')' || name.IndexOf('(') < 0)
                    {
                        name += " (0)";
                    }
                    openIndex = name.IndexOf('(');
                    for(; name.IndexOf('(', openIndex + 1) >= 0; openIndex = name.IndexOf('(', openIndex + 1))
                    {

                    }
                    if (openIndex < name.Length - 2)
                    {
                        int.TryParse(name.Substring(openIndex + 1, (name.Length - 1) - openIndex), out count);
                    }
                    if (openIndex != 0)
                    {
                        startName = name.Substring(0, openIndex);
                    }
                    // Counts up one at a time until CreateConfiguration returns a configuration.
                    while (config == null)
                    {
                        count++;
                        name = startName + "(" + count.ToString() + ")";
                        config = Project.Project.Instance.SOO2Manager.CreateConfiguration(name);
                    }
                }
                // Each recognised column's cell is converted by the column's type: strings as they
                // are, bools as described below, ints parsed or else extracted with
                // IntFromDirtyString, doubles parsed, blank numbers as 0, and time of day values
                // through TimeOfDayEntry.FromString. Other column types leave the cell untouched.
                foreach (int row in cols.Keys)
                {
                    // A cell missing from the file leaves that configuration's cell unset.
                    if (values[row].ContainsKey(rowIDs))
                    {
                        if (cols[row].columnType == typeof(string))
                        {
                            config.SetCellValue(cols[row], values[row][rowIDs]);
                        }
                        else if (cols[row].columnType == typeof(bool))
                        {
                            // An empty cell or "False" (what the export writes for false, any
                            // case) gives false. Any other text gives true.
                            if (string.IsNullOrEmpty(values[row][rowIDs]) || string.Equals(values[row][rowIDs], bool.FalseString, StringComparison.OrdinalIgnoreCase))
                            {
                                config.SetCellValue(cols[row], false);
                            }
                            else
                            {
                                config.SetCellValue(cols[row], true);

                            }
                        }
                        else if (cols[row].columnType == typeof(int))
                        {
                            if (string.IsNullOrWhiteSpace(values[row][rowIDs]))
                            {
                                config.SetCellValue(cols[row], 0);
                            }
                            else
                            {
                                int result = 0;
                                // Example: "12" parses directly; text that int.TryParse rejects is
                                // handed to IntFromDirtyString instead.
                                if (int.TryParse(values[row][rowIDs], out result))
                                {
                                    config.SetCellValue(cols[row], result);
                                }
                                else
                                {
                                    result = Common.StringHelper.IntFromDirtyString(values[row][rowIDs]);
                                    config.SetCellValue(cols[row], result);
                                }
                            }
                        }
                        else if (cols[row].columnType == typeof(double))
                        {
                            if (string.IsNullOrWhiteSpace(values[row][rowIDs]))
                            {
                                config.SetCellValue(cols[row], 0);
                            }
                            else
                            {
                                double result = 0;
                                // double.TryParse uses the current culture, so the decimal
                                // separator follows the machine's settings; text it rejects leaves
                                // the cell unset.
                                if (double.TryParse(values[row][rowIDs], out result))
                                {
                                    config.SetCellValue(cols[row], result);
                                }
                            }
                        }
                        else if (cols[row].columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                        {
                            config.SetCellValue(cols[row], SOO2DataManager.TimeOfDayEntry.FromString(values[row][rowIDs]));
                        }
                    }
                }
                // A note cell is trimmed and the configuration remembered for the reference check
                // at the end; a blank note cell clears the configuration's note.
                if (notesRow >= 0 && values[notesRow].ContainsKey(rowIDs))
                {
                    if (string.IsNullOrWhiteSpace(values[notesRow][rowIDs]))
                    {
                        config.configurationNote = "";
                        continue;
                    }
                    config.configurationNote = Common.StringHelper.TrimWhitespace(values[notesRow][rowIDs]);
                    configWithNotes.Add(config);
                    continue;
                }
            }
            // load notes
            if (lastNotesRow > 0)
            {
                // Reads note references from the cell values[x][notesRow] for every key x above 1
                // except the largest, splits them on commas and through AddNoteRef, and then
                // matches them against the cells under the largest key.
                int maxRowID = values.Keys.Max();
                HashSet<string> noteRefs = new HashSet<string>();
                foreach (int rowIDs in values.Keys)
                {
                    if (rowIDs <= 1 || rowIDs == maxRowID)
                    {
                        continue;
                    }
                    if (!values[rowIDs].ContainsKey(notesRow))
                    {
                        continue;
                    }
                    string noteRef = Common.StringHelper.TrimWhitespace(values[rowIDs][notesRow]);
                    if (string.IsNullOrEmpty(noteRef))
                    {
                        continue;
                    }
                    if (noteRef.IndexOf(",") >= 0)
                    {
                        string[] noteSplit = noteRef.Split(',');
                        if (noteSplit != null)
                        {
                            foreach (string split in noteSplit)
                            {
                                AddNoteRef(ref noteRefs, split);
                            }
                        }
                        continue;
                    }
                    AddNoteRef(ref noteRefs, noteRef);
                }

                if (noteRefs.Count > 0)
                {
                    // notesRow is pointed at the largest key here, whose cells hold the note texts
                    // to match.
                    notesRow = maxRowID;
                    // Longer references are tried first and each matched cell is marked done, so a
                    // cell starting with "1a" goes to "1a" rather than to "1".
                    List<string> orderedRefs = noteRefs.ToList().OrderByDescending(x => x.Length).ToList();

                    HashSet<int> completedRows = new HashSet<int>();
                    foreach (string noteRef in orderedRefs)
                    {
                        foreach (int row in values[notesRow].Keys)
                        {
                            if (completedRows.Contains(row))
                            {
                                continue;
                            }
                            if (values[notesRow][row].StartsWith(noteRef))
                            {
                                completedRows.Add(row);
                                // Skips dots and spaces after the reference to find where the note
                                // text starts. Example: reference "2" and cell "2. Lights on" give
                                // the note "Lights on". When the scan reaches the cell's last
                                // character, the whole cell text is stored instead.
                                int index = noteRef.Length;
                                while ((index < (values[notesRow][row].Length - 1)) &&
                                       (values[notesRow][row][index] == '.' || values[notesRow][row][index] == ' '))
                                {
                                    index++;
                                }
                                if (index >= values[notesRow][row].Length - 1)
                                {
                                    Project.Project.Instance.SOO2Manager.AddNote(noteRef, values[notesRow][row]);
                                }
                                else
                                {
                                    Project.Project.Instance.SOO2Manager.AddNote(noteRef, values[notesRow][row].Substring(index));
                                }
                            }
                        }
                    }
                }
            }
            // Checks each imported configuration note against the notes now defined. An unknown
            // reference is split with SplitStringWithSpecials; when both parts are known notes the
            // note becomes "part1,part2", otherwise the whole note is cleared and the
            // configuration's remaining references are not checked.
            List<string> allNoteRefs = Project.Project.Instance.SOO2Manager.GetAllNoteReferences();
            foreach (SOO2Configuration config in configWithNotes)
            {
                foreach (string note in config.GetNoteRefs())
                {
                    if (!allNoteRefs.Contains(note))
                    {
                        Tuple<string, string> splits = SplitStringWithSpecials(note);
                        if (!string.IsNullOrEmpty(splits.Item1) && !string.IsNullOrEmpty(splits.Item2))
                        {
                            if (allNoteRefs.Contains(splits.Item1) && allNoteRefs.Contains(splits.Item2))
                            {
                                config.configurationNote = $"{splits.Item1},{splits.Item2}";
                                continue;
                            }
                            else
                            {
                                // invalid string, just reset
                                config.configurationNote = "";
                            }
                        }
                        else
                        {
                            config.configurationNote = "";
                        }
                        break;
                    }
                }
            }

            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.FillNotes();
            RefreshColumnButtons();

            // The notes pane is shown only when at least one note exists after the import, and the
            // Notes button follows it.
            sooSpaceConfigurationUI.ShowNotes = Project.Project.Instance.SOO2Manager.GetAllNoteReferences().Count > 0;
            btnNotes.Checked = sooSpaceConfigurationUI.ShowNotes;

            AfterChange(undo);
            sooSpaceConfigurationUI.EnableEvents = temp;
            RefreshButtons();
        }
        /// <summary>
        /// Imports the alternate layout whose first cell is "space type". Here values[1] holds the
        /// headers keyed by position, and each other key above 1 is one configuration whose entry 0
        /// is its room name and whose other entries are cells under those header positions. Headers
        /// are matched through a fixed table from column Name to header text, and an unknown header
        /// aborts. Unlike the other import, any non-empty bool cell counts as true.
        /// </summary>
        public void ImportMethodik(ref Dictionary<int, Dictionary<int, string>> values)
        {
            if (!values.ContainsKey(1))
            {
                UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            // Keys are column Names; values are the lower-case header texts that a header must
            // equal after ToLower.
            Dictionary<string, string> methodikSooNames = new Dictionary<string, string>
            {
                { "vacancy_mode", "vacancy mode" },
                { "occupancy_mode", "occupancy mode" },
                { "sensor_time_out", "sensor timeout period (minutes)" },
                { "dual_technology", "dual technology" },
                { "schedule_on", "scheduled on at" },
                { "schedule_off", "scheduled off at" },
                { "schedule_override", "schedule override switch" },

                { "manual_onoff", "manual (on/off)" },
                { "manual_dimming", "manual dimming" },
                { "key_switch", "key switch" },
                { "scene_control", "scene control" },
                { "graphic_touchscreen", "graphical touchscreen" },
                { "dl_switching", "switching (on/off)" },
                { "dl_dimming", "dimming" },
                { "target_lighting_levels", "target light level (fc)" },
                { "exterior_location", "exterior location" },
                { "plug_load_control", "plug load controls" }
            };

            // The snapshot is taken before clearing, so undo returns the old data even when an
            // unknown header aborts below.
            BaseDesigner.UndoRedo undo = BeforeChange();

            Project.Project.Instance.SOO2Manager.columnNotesVisible = false;
            Project.Project.Instance.SOO2Manager.ClearNotes();
            Project.Project.Instance.SOO2Manager.ClearConfigurations();
            List<SOO2Column> allCols = Project.Project.Instance.SOO2Manager.GetAllColumns();
            Dictionary<int, SOO2Column> cols = new Dictionary<int, SOO2Column>();
            // Label and narrative visibility are not touched by this import, unlike in
            // BtnImportSOO_Click.
            int notesRow = -1;
            foreach (SOO2Column col in allCols)
            {
                col.Visible = false;
            }
            // get columns
            foreach (int row in values[1].Keys)
            {
                if (row == 0)
                    continue;
                // Position 0 is skipped because it lines up with the room name; "notes" in any
                // case marks the notes position.
                string colRef = values[1][row].ToLower();
                if (colRef == "notes")
                {
                    Project.Project.Instance.SOO2Manager.columnNotesVisible = true;
                    notesRow = row;
                    continue;
                }
                bool found = false;
                foreach (SOO2Column col in allCols)
                {
                    // A column whose Name is missing from the table can never match, so only the
                    // columns the table lists can be imported in this layout.
                    if (methodikSooNames.ContainsKey(col.Name) && methodikSooNames[col.Name] == colRef)
                    {
                        found = true;
                        cols[row] = col;
                        col.Visible = true;
                        break;
                    }
                }
                if (!found)
                {
                    // invalid row name, just return
                    UI.ShowMessageBox("Failed To Import", "CSV file does not have proper format.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    // The data is already cleared when this runs; AfterChange commits that state
                    // so undo can return to the old data.
                    Project.Project.Instance.SOO2Manager.columnNotesVisible = false;
                    Project.Project.Instance.SOO2Manager.ClearNotes();
                    Project.Project.Instance.SOO2Manager.ClearConfigurations();
                    sooSpaceConfigurationUI.FillPanel();
                    sooSpaceConfigurationUI.FillNotes();
                    RefreshColumnButtons();

                    sooSpaceConfigurationUI.ShowNotes = false;
                    btnNotes.Checked = false;
                    AfterChange(undo);
                    return;
                }

            }
            // load notes
            int notesStartRow = -1;
            HashSet<string> noteRefs = new HashSet<string>();
            // References come from the notes cell of each key above 1 other than the largest;
            // notesStartRow becomes that largest key only when at least one reference turned up,
            // and the configuration loop then skips it.
            if (notesRow >= 0)
            {
                // Notes are always at the end, in the last row
                int maxRow = values.Keys.Max();
                foreach (int row in values.Keys)
                {
                    if (row <= 1 || row == maxRow || !values[row].ContainsKey(notesRow))
                    {
                        continue;
                    }
                    string noteRef = Common.StringHelper.TrimWhitespace(values[row][notesRow]);
                    if (string.IsNullOrEmpty(noteRef))
                    {
                        continue;
                    }
                    // handle cases with multiple notes references from project in same cell
                    if (noteRef.IndexOf(',') >= 0)
                    {
                        // Example: a cell "1,3*" splits into "1" and "3*", and AddNoteRef adds
                        // "1", "3" and "*".
                        string[] notesListRef = noteRef.Split(',');
                        if (notesListRef != null)
                        {
                            foreach (string notesRef in notesListRef)
                            {
                                AddNoteRef(ref noteRefs, notesRef);
                            }
                        }
                    }
                    else
                    {
                        AddNoteRef(ref noteRefs, noteRef);
                    }
                }
                if (noteRefs.Count > 0)
                {
                    notesStartRow = maxRow;
                }
            }
            // Keys are sorted ascending so configurations are created in file order.
            List<int> rows = values.Keys.ToList();
            rows.Sort();
            HashSet<SOO2Configuration> configWithNotes = new HashSet<SOO2Configuration>();
            // Load configurations
            foreach (int row in rows)
            {
                if (row <= 1 || row == notesStartRow)
                {
                    continue;
                }
                if (!values[row].ContainsKey(0) || string.IsNullOrWhiteSpace(values[row][0]))
                {
                    continue;
                }
                SOO2Configuration config = Project.Project.Instance.SOO2Manager.CreateConfiguration(values[row][0]);
                if (config == null)
                {
                    string name = values[row][0];
                    string startName = "";
                    int openIndex = -1;
                    int count = 0;
                    if (name[name.Length - 1] != ')' || name.IndexOf('(') < 0)
                    {
                        name += " (0)";
                    }
                    openIndex = name.IndexOf('(');
                    for (; name.IndexOf('(', openIndex + 1) >= 0; openIndex = name.IndexOf('(', openIndex + 1))
                    {

                    }
                    if (openIndex < name.Length - 2)
                    {
                        int.TryParse(name.Substring(openIndex + 1, (name.Length - 1) - openIndex), out count);
                    }
                    if (openIndex != 0)
                    {
                        startName = name.Substring(0, openIndex);
                    }
                    while (config == null)
                    {
                        count++;
                        name = startName + "(" + count.ToString() + ")";
                        config = Project.Project.Instance.SOO2Manager.CreateConfiguration(name);
                    }
                }

                foreach (int colRow in cols.Keys)
                {
                    if (values[row].ContainsKey(colRow))
                    {
                        if (cols[colRow].columnType == typeof(string))
                        {
                            config.SetCellValue(cols[colRow], values[row][colRow]);
                        }
                        else if (cols[colRow].columnType == typeof(bool))
                        {
                            // Any non-empty text, "False" included, becomes true here.
                            if (string.IsNullOrEmpty(values[row][colRow]))
                            {
                                config.SetCellValue(cols[colRow], false);
                            }
                            else
                            {
                                config.SetCellValue(cols[colRow], true);

                            }
                        }
                        else if (cols[colRow].columnType == typeof(int))
                        {
                            if (string.IsNullOrWhiteSpace(values[row][colRow]))
                            {
                                config.SetCellValue(cols[colRow], 0);
                            }
                            else
                            {
                                int result = 0;
                                if (int.TryParse(values[row][colRow], out result))
                                {
                                    config.SetCellValue(cols[colRow], result);
                                }
                                else
                                {
                                    result = Common.StringHelper.IntFromDirtyString(values[row][colRow]);
                                    config.SetCellValue(cols[colRow], result);
                                }
                            }
                        }
                        else if (cols[colRow].columnType == typeof(double))
                        {
                            if (string.IsNullOrWhiteSpace(values[row][colRow]))
                            {
                                config.SetCellValue(cols[colRow], 0);
                            }
                            else
                            {
                                double result = 0;
                                if (double.TryParse(values[row][colRow], out result))
                                {
                                    config.SetCellValue(cols[colRow], result);
                                }
                            }
                        }
                        else if (cols[colRow].columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                        {
                            config.SetCellValue(cols[colRow], SOO2DataManager.TimeOfDayEntry.FromString(values[row][colRow]));
                        }
                    }
                }
                if (notesRow >= 0 && values[row].ContainsKey(notesRow))
                {
                    if (string.IsNullOrWhiteSpace(values[row][notesRow]))
                    {
                        config.configurationNote = "";
                        continue;
                    }
                    config.configurationNote = Common.StringHelper.TrimWhitespace(values[row][notesRow]);
                    configWithNotes.Add(config);
                    continue;
                }
            }
            // load notes
            if (notesStartRow > 0 && noteRefs.Count > 0)
            {
                // Same longest-first matching as in BtnImportSOO_Click, run against the entries
                // under notesStartRow.
                List<string> orderedRefs = noteRefs.ToList().OrderByDescending(x => x.Length).ToList();

                HashSet<int> completedRows = new HashSet<int>();
                foreach (string noteRef in orderedRefs)
                {
                    foreach (int row in values[notesStartRow].Keys)
                    {
                        if (completedRows.Contains(row))
                        {
                            continue;
                        }
                        if (values[notesStartRow][row].StartsWith(noteRef))
                        {
                            completedRows.Add(row);
                            int index = noteRef.Length;
                            while ((index< (values[notesStartRow][row].Length-1)) && 
                                   (values[notesStartRow][row][index] == '.' || values[notesStartRow][row][index] == ' '))
                            {
                                index++;
                            }
                            if (index >= values[notesStartRow][row].Length - 1)
                            {
                                Project.Project.Instance.SOO2Manager.AddNote(noteRef, values[notesStartRow][row]);
                            }
                            else
                            {
                                Project.Project.Instance.SOO2Manager.AddNote(noteRef, values[notesStartRow][row].Substring(index));
                            }
                        }
                    }
                }
            }
            // cleanup configurations
            List<string> allNoteRefs = Project.Project.Instance.SOO2Manager.GetAllNoteReferences();
            // Same reference check as in BtnImportSOO_Click: an unknown reference is split, kept
            // as "a,b" when both halves are known notes, and the whole note cleared otherwise.
            foreach (SOO2Configuration config in configWithNotes)
            {
                foreach (string note in config.GetNoteRefs())
                {
                    if (!allNoteRefs.Contains(note))
                    {
                        Tuple<string, string> splits = SplitStringWithSpecials(note);
                        if (!string.IsNullOrEmpty(splits.Item1) && !string.IsNullOrEmpty(splits.Item2))
                        {
                            if (allNoteRefs.Contains(splits.Item1) && allNoteRefs.Contains(splits.Item2))
                            {
                                config.configurationNote = $"{splits.Item1},{splits.Item2}";
                                continue;
                            }
                            else
                            {
                                // invalid string, just reset
                                config.configurationNote = "";
                            }
                        }
                        else
                        {
                            config.configurationNote = "";
                        }
                        break;
                    }
                }
            }

            sooSpaceConfigurationUI.FillPanel();
            sooSpaceConfigurationUI.FillNotes();
            RefreshColumnButtons();

            sooSpaceConfigurationUI.ShowNotes = Project.Project.Instance.SOO2Manager.GetAllNoteReferences().Count > 0;
            btnNotes.Checked = sooSpaceConfigurationUI.ShowNotes;

            // The caller puts the grid's event state back once this returns.
            AfterChange(undo);
        }

        /// <summary>
        /// Splits a note reference at its special characters, meaning anything that is not a letter
        /// or digit. Blank input gives (null, null); no special character, or a string whose first
        /// and last characters are both special, comes back whole as Item1. When the first special
        /// character is not at the start, Item1 is the text before it and Item2 the span from it to
        /// the last special character. Examples: "12a" gives ("12a", null), "3*" gives ("3", "*"),
        /// "4**" gives ("4", "**"), "*" gives ("*", null).
        /// </summary>
        private Tuple<string, string> SplitStringWithSpecials(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return new Tuple<string, string>(null, null);
            }
            int leadStart = -1;
            for (int stringIndex = 0; stringIndex < str.Length; stringIndex++)
            {
                if (!char.IsLetterOrDigit(str[stringIndex]))
                {
                    leadStart = stringIndex;
                    break;
                }
            }
            if (leadStart >= 0)
            {
                int leadEnd = leadStart;
                // Scans from the end back to just after leadStart for the last special character;
                // when there is none, leadEnd stays equal to leadStart.
                for (int stringIndex = str.Length - 1; stringIndex > leadStart; stringIndex--)
                {
                    if (!char.IsLetterOrDigit(str[stringIndex]))
                    {
                        leadEnd = stringIndex;
                        break;
                    }
                }
                if (leadStart == 0 && leadEnd == str.Length - 1)
                {
                    return new Tuple<string, string>(str, null);
                }
                string leadStr;
                if (leadStart == 0)
                {
                    leadStr = str.Substring(0, leadEnd - leadStart + 1);
                    string trailStr = str.Substring(leadEnd);
                    return new Tuple<string, string>(leadStr, trailStr);
                }
                leadStr = str.Substring(0, leadStart);
                string refStr = str.Substring(leadStart, (leadEnd - leadStart) + 1);
                return new Tuple<string, string>(leadStr, refStr);
            }
            return new Tuple<string, string>(str, null);
        }
        /// <summary>
        /// Adds each non-blank part of a reference as its own entry; the set drops duplicates.
        /// Example: "3*" adds "3" and "*", and blank input adds nothing.
        /// </summary>
        private void AddNoteRef(ref HashSet<string> noteRefs, string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return;
            }
            Tuple<string, string> splits = SplitStringWithSpecials(str);
            if (!string.IsNullOrWhiteSpace(splits.Item1))
            {
                noteRefs.Add(splits.Item1);
            }
            if (!string.IsNullOrWhiteSpace(splits.Item2))
            {
                noteRefs.Add(splits.Item2);
            }
        }

        /// <summary>
        /// Replaces all configurations with the preset in the clicked entry's tag, one
        /// configuration per SmartRoom2Data in RoomType order, copying each ConfigValues entry into
        /// a cell by key, as one undoable step. Confirmation is asked only when rows already exist;
        /// an entry for which CreateConfiguration gives null is skipped. A log entry is written at
        /// the end.
        /// </summary>
        private void btnImportCode_Click(object sender, EventArgs e)
        {
            if (sender is ButtonItem button)
            {
                if (button.Tag is List<SmartRoom2Data> list)
                {
                    if (Project.Project.Instance.SOO2Manager.configurationCount > 0)
                    {
                        DialogResult result = UI.ShowMessageBox("Import " + button.Text + "?",
                            "Importing " + button.Text + " will replace all rows in your SOO.\r\nWould you like to continue?",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1);
                        // Only an explicit No cancels; the dialog offers Yes and No.
                        if (result == DialogResult.No)
                        {
                            return;
                        }
                    }
                    bool temp = sooSpaceConfigurationUI.EnableEvents;
                    sooSpaceConfigurationUI.EnableEvents = false;

                    BaseDesigner.UndoRedo undo = BeforeChange();

                    Project.Project.Instance.SOO2Manager.ClearConfigurations();
                    foreach (SmartRoom2Data data in list)
                    {
                        SOO2Configuration config = Project.Project.Instance.SOO2Manager.CreateConfiguration(data.RoomType);
                        if(config != null)
                        {
                            foreach (var data2 in data.ConfigValues)
                            {
                                config.SetCellValue(data2.Key, data2.Value);
                            }
                        }
                    }
                    sooSpaceConfigurationUI.FillPanel();
                    RefreshColumnButtons();


                    AfterChange(undo);

                    sooSpaceConfigurationUI.EnableEvents = temp;
                    RefreshButtons();
                    UI.AddLogEntry("", "Code Based SOO", button.Text);
                }
            }
        }

        private void btnNotes_Click(object sender, EventArgs e)
        {
            if (sooSpaceConfigurationUI != null)
            {
                sooSpaceConfigurationUI.ShowNotes = !sooSpaceConfigurationUI.ShowNotes;
                btnNotes.Checked = sooSpaceConfigurationUI.ShowNotes;
            }
        }
        /// <summary>
        /// Saves the current rows as a new code in the smart room JSON folder and rebuilds the
        /// generate menu so the code is listed straight away. It needs at least one configuration
        /// and a non-blank code name from the dialog; cancelling the dialog ends it quietly.
        /// </summary>
        private void btnCreateSmartRoom_Click(object sender, EventArgs e)
        {
            if (Project.Project.Instance.SOO2Manager.configurationCount <= 0)
            {
                UI.ShowNotificationBar("You must have at least 1 row in order to create a smart room code from your SOO.", NotificationType.Warning, StandardNotificationTime);
                return;
            }
            string codeName = null;
            using (frmEnterSRCode dialog = new frmEnterSRCode())
            {
                DialogResult dialogResult = dialog.ShowDialog(this);
                if (dialogResult != DialogResult.OK) { return; }
                codeName = dialog.codeName;
                if (string.IsNullOrWhiteSpace(codeName)) { return; }
            }

            // The folder is created when missing; failure to create it ends the command with an
            // error notification.
            string jsonDir = System.IO.Path.Combine(Project.Project.Instance.JsonRuleLookup.jsonLocation, ReadJsonRules.smartRoom2TypesDir);
            if (!System.IO.Directory.Exists(jsonDir))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(jsonDir);
                }
                catch
                {
                    UI.ShowNotificationBar("Failed to create json directory.", NotificationType.Error, StandardNotificationTime);
                    return;
                }
            }
            string jsonFileName = null;
            try
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(jsonDir);
                System.IO.FileInfo[] files = dir.GetFiles();
                // The file name is the code name lower-cased, with invalid file name characters
                // trimmed from both ends only and dots turned into hyphens, or "code" when nothing
                // is left. A taken name gets a number: "office-std.json", then "office-std
                // 1.json", "office-std 2.json" and so on. Example: "Office.Std" gives
                // "office-std".
                string baseName = codeName.ToLowerInvariant().Trim(System.IO.Path.GetInvalidFileNameChars()).Replace('.', '-');
                if (string.IsNullOrWhiteSpace(baseName))
                {
                    baseName = "code";
                }
                string filename = baseName + ".json";
                int count = 1;
                while (files.FirstOrDefault(x => x.Name == filename) != null)
                {
                    filename = baseName + " " + count.ToString() + ".json";
                    count++;
                }
                jsonFileName = System.IO.Path.Combine(jsonDir, filename);
            }
            catch
            {

            }
            // Any exception while listing the folder or building the name leaves jsonFileName null
            // and ends here.
            if (string.IsNullOrWhiteSpace(jsonFileName))
            {
                UI.ShowNotificationBar("Failed to get json file name.", NotificationType.Error, StandardNotificationTime);
                return;
            }

            List<SmartRoom2Data> dataList = new List<SmartRoom2Data>();
            foreach (SOO2Configuration config in Project.Project.Instance.SOO2Manager.GetAllConfigurations())
            {
                // Rows without a display text or without values are left out of the code.
                if (!string.IsNullOrWhiteSpace(config.displayText) && config.Values != null)
                {
                    SmartRoom2Data data = new SmartRoom2Data();
                    data.CodeType = codeName;
                    data.RoomType = config.displayText;
                    data.ConfigValues = config.Values;
                    // The "color" entry is not saved with the code's values.
                    if (data.ConfigValues.ContainsKey("color"))
                    {
                        data.ConfigValues.Remove("color");
                    }
                    dataList.Add(data);

                    // The new entries also go into the loaded type list, so the
                    // SetupImportSmartRoomCodeBtn call below can list the code without rereading
                    // the folder.
                    if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types != null)
                    {
                        Project.Project.Instance.JsonRuleLookup.smartRoom2Types.Add(data);
                    }
                }
            }
            // A blank result ends the command with an error before any file is written.
            string jsonString = ReadJsonRules.GetJsonString(dataList);
            if (string.IsNullOrWhiteSpace(jsonString))
            {
                UI.ShowNotificationBar("Failed to generate json from SOO.", NotificationType.Error, StandardNotificationTime);
                return;
            }

            try
            {
                System.IO.File.WriteAllText(jsonFileName, jsonString);
                UI.ShowNotificationBar("Successfully created json for code.", NotificationType.Information, StandardNotificationTime);
                SetupImportSmartRoomCodeBtn(btnGenerateSOO);
            }
            catch
            {
                UI.ShowNotificationBar("Failed to save the json file.", NotificationType.Error, StandardNotificationTime);
            }
        }
        #endregion

        /// <summary>
        /// Starts an undoable change: the returned object holds a snapshot taken now through
        /// CreateUndo. It must be called before the data changes and paired with AfterChange; a
        /// handler that returns early without AfterChange commits nothing to history.
        /// </summary>
        public BaseDesigner.UndoRedo BeforeChange()
        {
            BaseDesigner.UndoRedo undo = new BaseDesigner.UndoRedo(this);
            undo.CreateUndo(null);
            return undo;
        }
        /// <summary>
        /// Finishes a change begun with BeforeChange: marks this designer and the project dirty,
        /// records the state after the change as redo, and commits the pair to UndoRedo under the
        /// name "SOO2DataManager". A null argument does nothing.
        /// </summary>
        public void AfterChange(BaseDesigner.UndoRedo undo)
        {
            if (undo != null)
            {
                IsDirty = true;
                Project.Project.Instance.IsDirty = true;
                undo.CreateRedo(null);
                this.UndoRedo.CommitUndoPoint("SOO2DataManager", undo, -1);
            }
        }

        /// <summary>
        /// The component container, when present, is disposed together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Keeps the grid panel at full form height whenever the form is resized.
        /// </summary>
        private void SOO2Designer_Resize(object sender, EventArgs e)
        {
            CalculatepnlBottomSize();
        }
        /// <summary>
        /// Creates pnlBottom with fixed bounds, sets the form's scaling, size and title, and hooks
        /// Resize; the panel is docked to fill later in ActivateDesigner.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.White;
            this.pnlBottom.Location = new System.Drawing.Point(147, 768);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(937, 118);
            this.pnlBottom.TabIndex = 1;
            // 
            // SOO2Designer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1035, 617);
            this.Controls.Add(this.pnlBottom);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "SOO2Designer";
            this.Text = "SOODesigner";
            this.Resize += new System.EventHandler(this.SOO2Designer_Resize);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
