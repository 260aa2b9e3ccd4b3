/*
 * Builds and refreshes the DotNetBar ribbon of a print page designer, filling its dropdowns with
 * placement commands drawn from the layout designs linked to the print page. UpdateRibbonBar is
 * the entry point: it stores the designer, links the only layout design when exactly one exists
 * and none is linked yet, snapshots the command parameters of the design-dependent buttons, then
 * calls UpdateRibbonBar_James and builds the symbol group dropdown. While no design is linked,
 * SetEmptyDesign(false) blanks those buttons and routes their clicks to ForceDesignSelect_Click,
 * which opens the design picker; SelectDesign then restores them and rebuilds each design-specific
 * dropdown. Generated items put the command name in CommandParameter and its arguments, as a
 * comma-joined string, in Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Common;

namespace IXRARIX.PrintPageDesigner.Class
{
    public partial class ToolBarUI
    {
        /// <summary>
        /// Set by UpdateRibbonBar; the handlers and builders below read designer.designerCommand1,
        /// CMDController and LinkedLayoutIDs from it, so UpdateRibbonBar must run before any of
        /// them is used.
        /// </summary>
        private PrintDesigner designer;
        /// <summary>
        /// Original CommandParameter of each design-dependent button, keyed by button, so
        /// SetEmptyDesign(true) can put back what SetEmptyDesign(false) blanked.
        /// </summary>
        private Dictionary<ButtonItem, string> CmdParameters;

        /// <summary>
        /// Records the command parameters while they still hold their real values; UpdateRibbonBar
        /// calls it just before UpdateRibbonBar_James, whose SetEmptyDesign(false) overwrites them
        /// with empty strings.
        /// </summary>
        private void InitialCmdParameters()
        {
            // These are the buttons whose commands need at least one linked design; any of them
            // that is null is skipped below.
            var buttons = new List<ButtonItem>()
            {
                btnDrawing, btnLegend2, btnPanelSchedules, btnLookup, btnWires2, btnRiserLegend, btnNotesLegend, btnDCHubSchedules
            };

            // A fresh dictionary on each call, so the snapshot from an earlier call is dropped
            // rather than merged.
            this.CmdParameters = new Dictionary<ButtonItem, string>();
            foreach (var btn in buttons)
            {
                if (btn != null)
                {
                    // The indexer is used instead of Add, so a button listed twice overwrites its
                    // entry instead of throwing.
                    this.CmdParameters[btn] = btn.CommandParameter.ToString();
                }
            }
        }

        /// <summary>
        /// RiserScale_Click stores the text of the chosen scale entry in this button's Tag.
        /// </summary>
        private ButtonItem btnAutoRiserScale { get; set; }
        private ButtonItem btnAutoRiserCols { get; set; }
        /// <summary>
        /// Its subitems are toggle entries, read by name through GetAutoRiserBtnCheckState.
        /// </summary>
        public ButtonItem btnAutoRisers { get; set; }
        public ButtonItem btnCombinedRisers { get; set; }
        /// <summary>
        /// Its Text shows either the prompt to select a design or the combined names of the linked
        /// designs.
        /// </summary>
        public RibbonBar ribbonDesign { get; set; }
        public ButtonItem btnDesigns { get; set; }
        public ButtonItem btnDrawing { get; set; }
        public ButtonItem btnLegend2 { get; set; }
        public ButtonItem btnWires2 { get; set; }
        public ButtonItem btnRoomRiser { get; set; }
        public ButtonItem btnAirRiser { get; set; }
        public ButtonItem btnPortRiser { get; set; }
        public ButtonItem btnPanelSchedules { get; set; }
        public ButtonItem btnLookup { get; set; }
        public ButtonItem btnProducts { get; set; }
        public ButtonItem btnA4DMX { get; set; }
        public ButtonItem btnNotes { get; set; }
        public ButtonItem btnCadNotes { get; set; }
        public ButtonItem btnSwitchSchedule { get; set; }
        public ButtonItem btnPageSize { get; set; }
        public ButtonItem btnExplodeRisers { get; set; }
        public ButtonItem btnCropViewport { get; set; }
        public ButtonItem btnRiserLegend { get; set; }
        public ButtonItem btnNotesLegend { get; set; }
        public ButtonItem btnSymbolGroupDrawing { get; set; }
        public ButtonItem btnDCHubSchedules { get; set; }

        /// <summary>
        /// Opens the design picker; PromptDesignSelect refreshes the ribbon itself when the user
        /// confirms.
        /// </summary>
        private void BtnDesigns_Click(object sender, EventArgs e)
        {
            PromptDesignSelect();
        }

        // event for page size item to set check mark
        private void btnPageSize_ExpandChange(object sender, EventArgs e)
        {
            // Acts only when the dropdown opens. Each subitem's string Tag is compared with the
            // current page size written as "WIDTHxHEIGHT": with a 1100 by 850 page, the item
            // tagged "1100x850" is checked and every other string-tagged item is unchecked. Items
            // without a string tag keep their state.
            if (btnPageSize != null && btnPageSize.Expanded)
            {
                if (btnPageSize.SubItems != null && btnPageSize.SubItems.Count > 0)
                {
                    foreach (var subitem in btnPageSize.SubItems)
                    {
                        var item = subitem as ButtonItem;
                        if (item != null)
                        {
                            var tag = item.Tag as string;
                            if (tag != null)
                            {
                                // The page size is read from the print controller's settings, so
                                // the check marks follow the size in force when the menu opens.
                                int window_width = designer.PrintController.Settings.PageWidth;
                                int window_height = designer.PrintController.Settings.PageHeight;
                                if (tag == $"{window_width}x{window_height}")
                                {
                                    item.Checked = true;
                                }
                                else
                                {
                                    item.Checked = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attached by SetEmptyDesign(false) to the design-dependent buttons in place of their own
        /// command. It opens the picker first; if the user links designs, the refresh behind the
        /// picker has already restored this button's CommandParameter and Tag, so the command can
        /// run straight away.
        /// </summary>
        private void ForceDesignSelect_Click(object sender, EventArgs e)
        {
            // check if an drawing has been selected yet
            PromptDesignSelect();

            var btn = sender as ButtonItem;
            if (btn != null)
            {
                bool executed = false;
                // The parameter is read after the picker has closed. A restored name runs its
                // command; a parameter still blank means no design was linked and nothing runs
                // here.
                if (!string.IsNullOrEmpty(btn.CommandParameter.ToString()))
                {
                    // A null Tag becomes empty so ToString below has a value; the command then
                    // receives an empty argument string.
                    if (btn.Tag == null) btn.Tag = "";

                    // A name with no matching command yields null, so nothing is executed here and
                    // the fallback below may apply.
                    BaseCommand cmd = designer.CMDController.GetCMDByName(btn.CommandParameter.ToString());
                    if (cmd != null)
                    {
                        designer.ExecuteCommand(cmd.ID, new CommandArgs(cmd.ID, cmd.Name, btn.Tag.ToString()));
                        executed = true;
                    }
                }

                // The fallback re-raises Click only once a design is linked, when the button no
                // longer carries ForceDesignSelect_Click and runs its own command instead.
                if (!executed && designer.LinkedLayoutIDs != null && designer.LinkedLayoutIDs.Count > 0)
                {
                    btn.RaiseClick();
                }

                // Buttons with a dropdown, such as Place Drawing with several linked designs, are
                // opened so the user can pick an entry right after choosing designs.
                if (btn.SubItems.Count > 0)
                {
                    btn.Expanded = true;
                }
            }
        }

        /// <summary>
        /// Entry point for (re)building the ribbon for a designer. The order matters: the designer
        /// must be stored before anything reads it, and the parameter snapshot must be taken before
        /// UpdateRibbonBar_James blanks the parameters.
        /// </summary>
        public void UpdateRibbonBar(PrintDesigner designer)
        {
            this.designer = designer;

            // Guarantees a list so the Count checks that follow cannot hit null.
            if (designer.LinkedLayoutIDs == null)
            {
                designer.LinkedLayoutIDs = new List<int>();
            }

            // Auto-linking happens only when nothing is linked and the project holds exactly one
            // layout design; with none or several, the user must choose through the picker.
            if (designer.LinkedLayoutIDs.Count == 0)
            {
                var list = Project.Project.Instance.GetLayoutDesignerData();

                if (list.Count == 1)
                {
                    designer.LinkedLayoutIDs.Add(list.First().ID);
                }
            }

            this.InitialCmdParameters();
            UpdateRibbonBar_James(designer);
            // The symbol group dropdown does not depend on the linked designs and is rebuilt on
            // every call.
            this.CreateSymbolGroupDrawingDropdown();
        }

        /// <summary>
        /// Always resets the ribbon to its no-design state first; SelectDesign then turns the
        /// design-dependent buttons back on when at least one design is linked.
        /// </summary>
        public void UpdateRibbonBar_James(PrintDesigner designer)
        {
            if (btnDesigns != null)
            {
                SetEmptyDesign(false);
                 // Removing the handler before adding it keeps exactly one handler attached,
                 // however many times this method runs.
                 btnDesigns.Click -= BtnDesigns_Click;
                 btnDesigns.Click += BtnDesigns_Click;

                if (designer.LinkedLayoutIDs.Count > 0)
                {
                    btnDesigns.Checked = true;
                    SelectDesign(designer);
                }
            }

            if (btnPageSize != null)
            {
                btnPageSize.AutoExpandOnClick = true;
                btnPageSize.ExpandChange += btnPageSize_ExpandChange;
            }
        }

        /// <summary>
        /// Builds a two-level dropdown: one entry per design that has panel schedules, each holding
        /// one entry per panel whose entity is a ProductInsert with a known product. The panel
        /// entry's Tag is "designID,insertID"; for example design 12 and insert 345 give "12,345",
        /// passed to PlacePanelSchedule.
        /// </summary>
        private void UpdatePanelBtn(BaseDesignerData[] selDesigns)
        {
            btnPanelSchedules.AutoExpandOnClick = true;
            btnPanelSchedules.SubItems.Clear();
            if (selDesigns.Count() > 0)
            {
                foreach (BaseDesignerData bdd in selDesigns)
                {
                    // The schedules are keyed by the ID of the panel entity in that drawing, which
                    // is why the key is looked up in the design's entity manager below.
                    Dictionary<int, PanelSchedule> psLu = Project.Project.Instance.ProductSchedule.PanelMgr.GetDrawingPanelSchedules(bdd.ID);
                    if (psLu.Keys.Count > 0)
                    {
                        var box = new ButtonItem();
                        box.Text = bdd.Name;
                        var btnBox = box;

                        // Turned on as soon as any design has schedules; it is turned off again
                        // below only if no design entry was added.
                        btnPanelSchedules.Enabled = true;
                        foreach (KeyValuePair<int, PanelSchedule> kvp in psLu)
                        {
                            Entity ent = bdd.EntMgr.GetEntity(kvp.Key);
                            if (ent != null && ent is ProductInsert)
                            {
                                ProductInsert pi = (ProductInsert)ent;
                                Product product = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                                if (product != null)
                                {
                                    var btn = new ButtonItem();
                                    // The entry is labeled with the product's label and catalog,
                                    // for example "P1 - ABC-123".
                                    btn.Text = string.Format("{0} - {1}", product.Label, product.Catalog);
                                    btn.Command = designer.designerCommand1;
                                    btn.CommandParameter = "PlacePanelSchedule";
                                    btn.Tag = string.Format("{0},{1}", bdd.ID, pi.ID);
                                    btn.GlobalName = "room";
                                    btn.AutoCheckOnClick = false;
                                    var btnPi = btn;
                                    btnBox.SubItems.Add(btnPi);
                                }
                            }
                        }

                        btnBox.SubItems.Sort();

                        btnPanelSchedules.SubItems.Add(btnBox);
                    }
                }

                // Disables the button when every design had an empty schedule map, so the user is
                // not shown an empty dropdown.
                if (btnPanelSchedules.SubItems.Count == 0)
                {
                    btnPanelSchedules.Enabled = false;
                }
            }
            else
            {
                btnPanelSchedules.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a dropdown of designs and, under each, one entry per DC hub insert. The IDs of DC
        /// hub products are collected once up front, so each insert needs only a set lookup. Each
        /// hub entry's Tag is "drawingID,entityID" for PlaceDCHubSchedule, and a blank hub name is
        /// shown as "Unnamed Hub".
        /// </summary>
        private void UpdateDCHubScheduleButton(BaseDesignerData[] selDesigns)
        {
            btnDCHubSchedules.AutoExpandOnClick = true;
            btnDCHubSchedules.SubItems.Clear();

            HashSet<int> dcHubModels = new HashSet<int>();
            foreach (Product product in Project.Project.Instance.ProductSchedule.Items)
            {
                if (product.IsDCHub())
                {
                    dcHubModels.Add(product.ID);
                }
            }


            if (selDesigns.Count() > 0)
            {
                foreach (BaseDesignerData bdd in selDesigns)
                {
                    // Get hub entities on this page that we want to support
                    var hubs = new HashSet<DrawingEntity>();
                    // Every item from GetAllProducts is taken as a ProductInsert by the foreach
                    // cast.
                    foreach (ProductInsert hubInsert in bdd.EntMgr.GetAllProducts())
                    {
                        if (dcHubModels.Contains(hubInsert.ProductID))
                        {
                            hubs.Add(new DrawingEntity(bdd.ID, hubInsert));
                        }
                    }

                    // Only show design if we have hubs
                    if (hubs.Count > 0)
                    {
                        // Design button
                        ButtonItem designButton = new ButtonItem { Text = bdd.Name };
                        btnDCHubSchedules.Enabled = true;

                        // Hub buttons
                        foreach (DrawingEntity hubEnt in hubs)
                        {
                            ProductInsert hub = (ProductInsert) hubEnt.Ent;
                            ButtonItem hubButton = new ButtonItem
                            {
                                Text = string.IsNullOrWhiteSpace(hub.Name) ? "Unnamed Hub" : hub.Name,
                                Command = designer.designerCommand1,
                                CommandParameter = "PlaceDCHubSchedule",
                                Tag = string.Format("{0},{1}", hubEnt.DrawingID, hubEnt.EntityID),
                                GlobalName = "dchub schedule",
                                AutoCheckOnClick = false
                            };

                            designButton.SubItems.Add(hubButton);
                        }

                        designButton.SubItems.Sort();
                        btnDCHubSchedules.SubItems.Add(designButton);
                    }
                }

                // If no design had any hub, the button is disabled rather than left with an empty
                // list.
                if (btnDCHubSchedules.SubItems.Count == 0)
                {
                    btnDCHubSchedules.Enabled = false;
                }
            }
            else
            {
                btnDCHubSchedules.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds four entries, one per sort order, each running PlaceProductLookup. Its Tag is
        /// the linked design IDs followed by the sort's integer value: IDs {3, 7} give "3,7," and
        /// then that number, so the last field is the sort and all earlier fields are design IDs.
        /// </summary>
        private void SetupProductLookupBtn(int[] ids)
        {
            btnLookup.Text = @"Product Lookup";
            btnLookup.AutoExpandOnClick = true;
            btnLookup.SubItems.Clear();

            btnLookup.SubItems.Add(AddSortButton(ProductManager.SortingType.ByDesign, "By Design", ids));
            btnLookup.SubItems.Add(AddSortButton(ProductManager.SortingType.ByRoom, "By Room", ids));
            btnLookup.SubItems.Add(AddSortButton(ProductManager.SortingType.ByPhase, "By Phase", ids));
            btnLookup.SubItems.Add(AddSortButton(ProductManager.SortingType.ByProduct, "By Product", ids));
        }

        /// <summary>
        /// Clearing Command means clicking the button itself only opens its two entries. The button
        /// is enabled only when notes exist; if the key note manager is null, its enabled state is
        /// left as it was. Both entries get the linked design IDs, comma-joined, as their Tag.
        /// </summary>
        private void SetupBtnNotesLegend(int[] ids)
        {
            if (btnNotesLegend != null)
            {
                btnNotesLegend.Text = @"Notes Legend";
                btnNotesLegend.Command = null;
                btnNotesLegend.AutoExpandOnClick = true;
                if (Project.Project.Instance.KeyNoteManager != null)
                {
                    btnNotesLegend.Enabled = (Project.Project.Instance.KeyNoteManager.GetNoteCount() > 0);
                }

                btnNotesLegend.SubItems.Clear();
                btnNotesLegend.SubItems.Add(AddButton("PlaceNoteLegend", "Keynotes", ids));
                btnNotesLegend.SubItems.Add(AddButton("PlaceProjectNoteLegend", "Project Notes", ids));
            }
        }

        /// <summary>
        /// Lists one entry per switch plate, sorted by name, each running PlaceSwitchSchedule with
        /// the plate's ID as its Tag (not a string). The parent's blank CommandParameter means
        /// clicking it runs nothing and only opens the list. It ends up disabled when there is no
        /// switch schedule or no plate.
        /// </summary>
        public void SetupSwitchAssign()
        {
            if (btnSwitchSchedule != null)
            {
                btnSwitchSchedule.SubItems.Clear();
                btnSwitchSchedule.AutoExpandOnClick = true;
                btnSwitchSchedule.SplitButton = false;
                btnSwitchSchedule.CommandParameter = "";
                btnSwitchSchedule.Enabled = true;

                if (Project.Project.Instance.SwitchSchedule != null)
                {
                    var plates = Project.Project.Instance.SwitchSchedule.GetSwitchPlates();
                    foreach (var plate in plates.OrderBy(x => x.Name))
                    {
                        ButtonItem btnSw = new ButtonItem
                        {
                            Text = plate.Name,
                            Command = designer.designerCommand1,
                            CommandParameter = "PlaceSwitchSchedule",
                            Tag = plate.ID,
                            Tooltip = "Place switch schedule of " + plate.Name
                        };
                        btnSwitchSchedule.SubItems.Add(btnSw);
                    }
                }

                if (btnSwitchSchedule.SubItems.Count == 0)
                {
                    btnSwitchSchedule.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Fills the symbol group dropdown. Groups whose product is not found in the schedule are
        /// left out. The rest are bucketed by product label, with a null label treated as empty,
        /// and the labels are ordered with CompoundStringCompare. Each group gets its own entry
        /// showing only the label, so one label can appear several times, in the set's enumeration
        /// order. Clearing SubItems first drops the entries from the previous call.
        /// </summary>
        public void CreateSymbolGroupDrawingDropdown()
        {
            if (this.btnSymbolGroupDrawing == null)
            {
                return;
            }

            this.btnSymbolGroupDrawing.AutoExpandOnClick = true;
            this.btnSymbolGroupDrawing.SubItems.Clear();

            HashSet<SymbolGroup> allGroups = Project.Project.Instance.SymGroupManager.GetAllGroups();

            Dictionary<string, HashSet<SymbolGroup>> groupsByProductLabel = new Dictionary<string, HashSet<SymbolGroup>>();

            // Group the symbol groups by product label for better organization
            foreach (var group in allGroups)
            {
                Product product = Project.Project.Instance.ProductSchedule.GetProduct(group.ProductID);
                if (product != null)
                {
                    string productLabel = product.Label ?? "";

                    if (!groupsByProductLabel.ContainsKey(productLabel))
                    {
                        groupsByProductLabel.Add(productLabel, new HashSet<SymbolGroup>());
                    }

                    groupsByProductLabel[productLabel].Add(group);
                }
            }

            // Sort by product label
            foreach (var productLabel in groupsByProductLabel.Keys.OrderBy(x => x, new CompoundStringCompare()))
            {
                foreach (var group in groupsByProductLabel[productLabel])
                {
                    // Create a button for each symbol group of this product label
                    ButtonItem symbolGroupDrawingBtn = new ButtonItem(productLabel);
                    symbolGroupDrawingBtn.Text = productLabel;
                    // The group's internal drawing ID becomes the Tag, which
                    // SymbolGroupDrawingSubBtn_Click passes to PlaceDrawing.
                    symbolGroupDrawingBtn.Tag = group.InternalDrawID;
                    symbolGroupDrawingBtn.AutoCheckOnClick = false;
                    symbolGroupDrawingBtn.AutoCollapseOnClick = false;
                    // These entries use a Click handler instead of designer.designerCommand1, so
                    // the command lookup happens at click time through CMDController.
                    symbolGroupDrawingBtn.Click += this.SymbolGroupDrawingSubBtn_Click;

                    btnSymbolGroupDrawing.SubItems.Add(symbolGroupDrawingBtn);
                }
            }
        }

        /// <summary>
        /// A symbol group's button carries the group's internal drawing ID in its tag; the
        /// drawing is placed like a linked layout.
        /// </summary>
        private void SymbolGroupDrawingSubBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as ButtonItem;
            // Entries without a Tag are ignored; an unknown PlaceDrawing command also does
            // nothing.
            if (btn?.Tag == null)
                return;
            BaseCommand cmd = designer.CMDController.GetCMDByName("PlaceDrawing");
            if (cmd != null)
                designer.ExecuteCommand(cmd.ID, new CommandArgs(cmd.ID, cmd.Name, btn.Tag.ToString()));
        }

        /// <summary>
        /// Keeps the text of the chosen scale entry in the Tag of btnAutoRiserScale.
        /// </summary>
        private void RiserScale_Click(object sender, EventArgs e)
        {
            ButtonItem dropButton = sender as ButtonItem;
            if (dropButton != null)
            {
                this.btnAutoRiserScale.Tag = dropButton.Text;
            }
        }

        /// <summary>
        /// Creates one PlaceProductLookup entry; see SetupProductLookupBtn for the Tag layout.
        /// </summary>
        private ButtonItem AddSortButton(ProductManager.SortingType sort, string lbl, int[] ids)
        {
            var btn = new ButtonItem();
            btn.Text = lbl;
            btn.Command = designer.designerCommand1;
            btn.CommandParameter = "PlaceProductLookup";
            btn.Tag = $"{string.Join(",", ids)},{(int)sort}";
            return btn;
        }

        /// <summary>
        /// The command name is taken as object because it is stored directly in CommandParameter;
        /// the Tag holds the design IDs, comma-joined.
        /// </summary>
        private ButtonItem AddButton(object cmdName, string lbl, int[] ids)
        {
            var btn = new ButtonItem();
            btn.Text = lbl;
            btn.Command = designer.designerCommand1;
            btn.CommandParameter = cmdName;
            btn.Tag = string.Join(",", ids);
            return btn;
        }

        /// <summary>
        /// Creates a toggle entry that starts checked, flips on each click and keeps the menu open,
        /// so several entries can be toggled in one visit; GetAutoRiserBtnCheckState reads these by
        /// their text.
        /// </summary>
        private ButtonItem AddButtonForRiser(string name)
        {
            var drop = new ButtonItem(name);
            drop.Text = name;
            drop.AutoCheckOnClick = true;
            drop.AutoCollapseOnClick = false;
            drop.Checked = true;
            return drop;
        }

        /// <summary>
        /// With false, highlights the design button in orange, shows the prompt, clears the
        /// drawing, panel and combined riser lists, blanks the CommandParameter and Tag of each
        /// snapshotted button and routes its click to ForceDesignSelect_Click. With true, restores
        /// the normal color, detaches that handler and puts back each saved parameter. Tags are not
        /// restored here; SelectDesign sets the ones it needs afterwards.
        /// </summary>
        private void SetEmptyDesign(bool enabled)
        {
            if (!enabled)
            {
                btnDesigns.ColorTable = eButtonColor.OrangeWithBackground;
                btnDesigns.Checked = true;

                if (this.ribbonDesign != null)
                {
                    this.ribbonDesign.Text = "Select Design To Place Design Items";
                }

                btnDrawing.SubItems.Clear();
                btnPanelSchedules.SubItems.Clear();

                if (btnCombinedRisers != null)
                {
                    btnCombinedRisers.SubItems.Clear();
                }
            }
            else
            {
                btnDesigns.ColorTable = eButtonColor.Office2007WithBackground;
                btnDesigns.Checked = false;
            }

            if (CmdParameters != null)
            {
                foreach (KeyValuePair<ButtonItem, string> item in CmdParameters)
                {
                    if (enabled)
                    {
                        // The handler is removed in both branches; on the false branch it is then
                        // added once, so repeated calls never stack handlers.
                        item.Key.Click -= ForceDesignSelect_Click;
                        item.Key.CommandParameter = item.Value;
                    }
                    else
                    {
                        item.Key.Click -= ForceDesignSelect_Click;
                        item.Key.Click += ForceDesignSelect_Click;
                        item.Key.CommandParameter = "";
                        item.Key.Tag = "";
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds every design-dependent button from the linked design IDs. IDs without drawing
        /// data are dropped and the list is rewritten in ascending order: [9, 4, 15], where 15 has
        /// no data, becomes [4, 9]. The IDs must be distinct, since SortedDictionary.Add throws on
        /// a repeated key. Nothing happens when no design is linked.
        /// </summary>
        public void SelectDesign(PrintDesigner designer)
        {
            if (designer.LinkedLayoutIDs != null && designer.LinkedLayoutIDs.Count > 0)
            {
                SetEmptyDesign(true);

                // Collect design data sorted by design id
                var linkedDesignData = new SortedDictionary<int, BaseDesignerData>();
                List<string> names = new List<string>();
                foreach (var id in designer.LinkedLayoutIDs)
                {
                    var data = Project.Project.Instance.GetDrawingData(id);
                    if (data != null)
                    {
                        linkedDesignData.Add(id, data);
                        // Names are gathered in link order; CombineDesignNames sorts them before
                        // display.
                        names.Add(data.Name);
                    }
                }

                // Keep only the ids that have design data, in sorted order
                designer.LinkedLayoutIDs = linkedDesignData.Keys.ToList();

                // Everything in this block is skipped when the drawing button is missing, while
                // the switch schedule setup below still runs.
                if (this.btnDrawing != null)
                {
                    // Build subitems for the "Place Drawing" dropdown
                    this.UpdatePlaceDrawingBtn(linkedDesignData);

                    // Legend button setup
                    btnLegend2.Text = @"Product Legend";
                    btnLegend2.CommandParameter = "PlaceLegend";
                    // The legend, wire legend and riser legend commands all receive the sorted
                    // design IDs, comma-joined, for example "4,9".
                    btnLegend2.Tag = string.Join(",", linkedDesignData.Keys);

                    // Wire legend button setup
                    btnWires2.Text = @"Wire Legend";
                    btnWires2.CommandParameter = "PlaceWireLegend";
                    btnWires2.Tag = string.Join(",", linkedDesignData.Keys);

                    // Riser legend button setup
                    btnRiserLegend.CommandParameter = "PlaceRiserLegend";
                    btnRiserLegend.Tag = string.Join(",", linkedDesignData.Keys);

                    // Update button states
                    var designQuantities = Project.Project.Instance.ProductSchedule.GetDesignQuantities();

                    if (ribbonDesign != null)
                    {
                        ribbonDesign.Text = CombineDesignNames(names);
                    }

                    this.UpdatePanelBtn(linkedDesignData.Values.ToArray());
                    this.UpdateDCHubScheduleButton(linkedDesignData.Values.ToArray());
                    this.SetupProductLookupBtn(linkedDesignData.Keys.ToArray());
                    this.SetupBtnNotesLegend(linkedDesignData.Keys.ToArray());
                    // Product lookup needs design quantities to exist; it is then turned off again
                    // if the print page's own drawing data is locked.
                    btnLookup.Enabled = designQuantities.Count > 0;

                    // Disable product lookup if the page lock is active
                    var data = Project.Project.Instance.GetDrawingData(designer.DesignerID);
                    if (data != null && data.UnlockedPage == false)
                    {
                        btnLookup.Enabled = false;
                    }
                }
                this.SetupSwitchAssign();
            }
        }

        /// <summary>
        /// With a single design, the button itself runs PlaceDrawing with that design's ID and has
        /// no dropdown. With several, its own parameter is blanked and one PlaceDrawing entry per
        /// design is added, each with its design ID in Tag.
        /// </summary>
        private void UpdatePlaceDrawingBtn(SortedDictionary<int, BaseDesignerData> linkedDesignData)
        {
            btnDrawing.SplitButton = true;
            btnDrawing.BeginGroup = true;
            btnDrawing.SubItems.Clear();

            // If we have just one design just show it plainly
            if (linkedDesignData.Count == 1)
            {
                btnDrawing.AutoExpandOnClick = false;
                btnDrawing.CommandParameter = "PlaceDrawing";
                btnDrawing.Tag = linkedDesignData.First().Key.ToString();
            }
            else
            {
                // Otherwise, make a sub-item for each linked design
                btnDrawing.AutoExpandOnClick = true;
                btnDrawing.CommandParameter = "";

                foreach (var kvp in linkedDesignData)
                {
                    ButtonItem designDrawingBtn = new ButtonItem();
                    designDrawingBtn.Text = kvp.Value.Name;
                    designDrawingBtn.Command = designer.designerCommand1;
                    designDrawingBtn.CommandParameter = "PlaceDrawing";
                    designDrawingBtn.Tag = kvp.Key.ToString();

                    btnDrawing.SubItems.Add(designDrawingBtn);
                }

                // Sorts the per-design entries that were just added, which were created in
                // ascending design ID order.
                btnDrawing.SubItems.Sort();
            }
        }

        public void UpdatePlacedLookup()
        {
            foreach (var s in btnDesigns.SubItems)
            {
                if (s is ButtonItem)
                {
                    var castBtn = (ButtonItem)s;
                    if (castBtn.Checked)
                    {
                        int id = (int)castBtn.Tag;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the modal design picker, preselecting the current links. The designs are offered
        /// as a name-to-ID map, so two designs with the same name make ToDictionary throw. On OK
        /// with a selection, the designer's list and printData's list are each replaced with a new
        /// list holding the chosen IDs. The ribbon is refreshed after any OK; a cancel changes
        /// nothing.
        /// </summary>
        public void PromptDesignSelect()
        {
            using (frmDesignSelect frmDesignSelect = new frmDesignSelect())
            {
                var designsLu = Project.Project.Instance.GetLayoutDesignerData().ToDictionary(x => x.Name, x => x.ID);
                if (designer.LinkedLayoutIDs != null)
                {
                    frmDesignSelect.Selected = new List<int>();
                    frmDesignSelect.Selected.AddRange(designer.LinkedLayoutIDs);
                }
                frmDesignSelect.SetupModal(designsLu);
                frmDesignSelect.ShowDialog(designer);

                if (frmDesignSelect.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    if (frmDesignSelect.Selected != null)
                    {
                        this.designer.LinkedLayoutIDs = new List<int>();
                        this.designer.LinkedLayoutIDs.AddRange(frmDesignSelect.Selected);

                        this.designer.printData.LinkedLayoutIDs = new List<int>();
                        this.designer.printData.LinkedLayoutIDs.AddRange(frmDesignSelect.Selected);
                    }

                    UpdateRibbonBar_James(designer);
                }
            }
        }

        /// <summary>
        /// Finds the first auto riser entry whose text matches the name, ignoring case, and returns
        /// its check state; returns false when the parent button is missing or nothing matches.
        /// </summary>
        private bool GetAutoRiserBtnCheckState(string name)
        {
            if (btnAutoRisers == null)
            {
                return false;
            }

            foreach (var subItem in this.btnAutoRisers.SubItems)
            {
                ButtonItem btn = subItem as ButtonItem;
                if (btn != null && btn.Text.ToLower() == name.ToLower())
                {
                    return btn.Checked;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the caller's list in place, then joins the names with commas. When the result
        /// exceeds 50 characters, only the first and last names are shown: three 20-character names
        /// join to 64 characters and become "first... last". An empty list returns an empty string
        /// before First is reached.
        /// </summary>
        private string CombineDesignNames(List<string> names)
        {
            names.Sort();
            var result = string.Join(", ", names);
            if (result.Length > 50)
            {
                return names.First() + @"... " + names.Last();
            }

            return result;
        }
    }
}
