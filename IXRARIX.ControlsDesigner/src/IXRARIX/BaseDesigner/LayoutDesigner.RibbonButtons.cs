/*
 * Wires the layout designer's ribbon buttons to the entity manager's display state, and handles
 * file drag-and-drop import, the symbol-scale drop-down and the switch between online and offline
 * modes. FindCmdButtons walks each RibbonBarMergeContainer, its RibbonBars and their items, and
 * records every ButtonItem that has a non-empty CommandParameter in cmdBtnLookup, keyed by that
 * parameter. It also adds shortcut tooltips and collects bars titled "Measure". SetSensorPatternUI
 * and the Update* overrides then push EntManager flags into the checked state and colour of every
 * button registered under a command name through SetBtnCheckState. Because SetBtnCheckState and
 * the symbol-scale fallback look buttons up only in cmdBtnLookup, FindCmdButtons has to run before
 * they can reach any button.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;

using IXRARIX.Common;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.CADImportExport;


namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        /// <summary>
        /// Runs each time the label menu opens, so its captions and check marks are read fresh from
        /// EntManager rather than kept in sync elsewhere.
        /// </summary>
        private void buttonItem12_PopupOpen(object sender, PopupOpenEventArgs e)
        {
            btnLabelHeight.Text = string.Format("Label Height - {0:N}", EntManager.ProductLabelHeight);
            btnLabelVisibility.Text = (EntManager.ShowProductLabels ? "Hide Labels" : "Show Labels");
            btnLabelVisibility.Checked = EntManager.ShowProductLabels;
            // The meaning is inverted here: checked means patterns are hidden, while the
            // ToggleSensorPatterns buttons are checked when patterns are visible.
            btnPatternVisibility.Checked = !EntManager.SensorPatternMgr.PatternsVisible;
            btnRings.Checked = EntManager.SensorPatternMgr.UseRings;
            btnFOV.Checked = EntManager.SensorPatternMgr.UseBeams;
        }

        /// <summary>
        /// Registers the button under its CommandParameter string, so several buttons that share a
        /// command share one list. It then recurses into sub-items, so buttons nested in drop-downs
        /// are found at any depth. A button with no parameter is not registered, but its children
        /// are still visited. Sub-items that are not ButtonItem are ignored.
        /// </summary>
        void SetButton(ButtonItem btn)
        {
            if (btn.CommandParameter != null && !string.IsNullOrEmpty(btn.CommandParameter.ToString()))
            {
                if (!this.cmdBtnLookup.ContainsKey(btn.CommandParameter.ToString()))
                {
                    // The first button seen for a command creates that command's list.
                    this.cmdBtnLookup[btn.CommandParameter.ToString()] = new List<ButtonItem>();
                }
                this.cmdBtnLookup[btn.CommandParameter.ToString()].Add(btn);
                this.SetTooltip(btn);
            }

            if (btn.SubItems.Count > 0)
            {
                foreach (object subitem in btn.SubItems)
                {
                    ButtonItem item = subitem as ButtonItem;
                    if (item != null)
                    {
                        SetButton(item);
                    }
                }
            }
        }

        /// <summary>
        /// Builds cmdBtnLookup from an empty dictionary, so only buttons present on the ribbon at
        /// call time are known. Items inside an ItemContainer are searched one level deep and then
        /// recursively through SetButton.
        /// </summary>
        void FindCmdButtons()
        {
            //? Get all command buttons
            this.cmdBtnLookup = new Dictionary<string, List<ButtonItem>>();
            foreach (object ctrl in Controls)
            {
                if (ctrl is RibbonBarMergeContainer)
                {
                    foreach (object subCtrl in (ctrl as RibbonBarMergeContainer).Controls)
                    {
                        if (subCtrl is RibbonBar)
                        {
                            RibbonBar bar = (RibbonBar)subCtrl;
                            foreach (object item in bar.Items)
                            {
                                ButtonItem btn = item as ButtonItem;
                                if (btn != null)
                                {
                                    SetButton(btn);
                                }
                                else
                                {
                                    ItemContainer cont = item as ItemContainer;
                                    if (cont != null)
                                    {
                                        foreach (object subitem in cont.SubItems)
                                        {
                                            ButtonItem btn2 = subitem as ButtonItem;
                                            if (btn2 != null)
                                            {
                                                SetButton(btn2);
                                            }
                                        }
                                    }
                                }
                            }

                            //get measure bar handles
                            if (bar.Text == "Measure")
                            {
                                // MeasureBars is added to here and is not cleared by this method.
                                this.MeasureBars.Add(bar);
                            }
                        }
                    }
                }
            }

            //set button click events
            foreach (var item in cmdBtnLookup)
            {
                // Only these five commands get the extra click handler that reruns
                // SetSensorPatternUI, so buttons whose state depends on these toggles are
                // refreshed after a click.
                if (item.Key == "SensorPatternRing" || item.Key == "SensorPatternFOV"
                    || item.Key == "ToggleSensorPatterns" || item.Key == "ToggleProduct"
                    || item.Key == "ToggleRadioRange")
                {
                    foreach (ButtonItem bi in item.Value)
                        bi.Click += new EventHandler(Btnitm_CheckedChanged);
                }

            }
        }

        /// <summary>
        /// Attached to Click, not to a checked-changed event. It resynchronises every mapped button
        /// from EntManager.
        /// </summary>
        private void Btnitm_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is ButtonItem)
            {
                SetSensorPatternUI();
            }
        }

        /// <summary>
        /// The caller has already checked that CommandParameter is not null. Nothing changes when
        /// no shortcut is found. Example: tooltip "Zoom" with shortcut "z" becomes "Zoom", a
        /// newline, then "(Z)". An empty tooltip becomes just "(Z)".
        /// </summary>
        void SetTooltip(ButtonItem btn)
        {
            if (!string.IsNullOrEmpty(btn.CommandParameter.ToString()))
            {
                string shortCut = this.GetShortCut(btn.CommandParameter.ToString(), btn.Tag as string);
                if (!string.IsNullOrEmpty(shortCut))
                {
                    if (string.IsNullOrEmpty(btn.Tooltip))
                    {
                        btn.Tooltip = string.Format("({0})", shortCut.ToUpperInvariant());
                    }
                    else
                    {
                        btn.Tooltip += string.Format("{0}({1})", System.Environment.NewLine, shortCut.ToUpperInvariant());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key text for a command, or an empty string. A user-defined shortcut is
        /// chosen first. It must match the command name and the optional parameter without regard
        /// to case. A null optional parameter matches only a shortcut whose OptionalParam is also
        /// null. The command's built-in key is used only when no user shortcut matches and that key
        /// is a single character. The fallback is reached only when the settings, ShortCuts and
        /// Shortcuts chain is all non-null.
        /// </summary>
        string GetShortCut(string cmdName, string optionalParam)
        {
            if (IXRARIX.Project.Project.Instance.settings != null)
            {
                if (IXRARIX.Project.Project.Instance.settings.ShortCuts  != null)
                {
                    if (IXRARIX.Project.Project.Instance.settings.ShortCuts.Shortcuts != null)
                    {
                        IXRARIX.BaseDesigner.Commands.Shortcut shortcut = (from x in IXRARIX.Project.Project.Instance.settings.ShortCuts.Shortcuts
                                             where x.CommandName.ToLower() == cmdName.ToLower() && x.OptionalParam?.ToLower() == optionalParam?.ToLower()
                                             select x).FirstOrDefault();

                        if (shortcut != null)
                        {
                            return BaseShortcutController.GetKeyString(shortcut);
                        }
                        else
                        {
                            var cmd = CMDController.GetCMDByName(cmdName);
                            if (cmd != null)
                            {
                                if (!string.IsNullOrEmpty(cmd.ShortCutKey))
                                {
                                    if (cmd.ShortCutKey.Length == 1)
                                    {
                                        return cmd.GetKeyString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Reads each display flag from EntManager and its SensorPatternMgr and applies it to every
        /// button mapped to the matching command name. It then refreshes the typicals, the air
        /// pop-up and the note drop-down, and rebuilds the ribbon bar when the set of multi-child
        /// inserts has changed.
        /// </summary>
        public override void SetSensorPatternUI()
        {
            //? Sensor Pattern Visiblity
            SetBtnCheckState("ToggleSensorPatterns", this.EntManager.SensorPatternMgr.PatternsVisible);

            SetBtnCheckState("TogglePIDDisplay", this.EntManager.ShowPID);
            // The two flags give exactly one checked mode among Catalog, Label and CadStyle.
            // Labels on with catalog gives Catalog, labels on without catalog gives Label, and
            // labels off gives CadStyle.
            SetBtnCheckState("ToggleCatalogDisplay", this.EntManager.ShowProductLabels && this.EntManager.ShowProductCatalog);
            SetBtnCheckState("ToggleLabel", this.EntManager.ShowProductLabels && !this.EntManager.ShowProductCatalog);
            SetBtnCheckState("ToggleCadStyle", !this.EntManager.ShowProductLabels);
            SetBtnCheckState("ToggleTag", EntManager.ShowProductTags);
            SetBtnCheckState("ToggleNPS", EntManager.ShowNPS);
            SetBtnCheckState("TogglePlugLoad", EntManager.ShowPlugLoad);
            SetBtnCheckState("ToggleWattageVisiblity", EntManager.ShowLuminaireWattage);
            //? Check Sensor Pattern Visiblity
            SetBtnCheckState("PatternsToggleSelection", this.EntManager.SensorPatternMgr.SelectedPatternsVisible);

            //? Check Wireless Patten visiblity
            SetBtnCheckState("ToggleRadioRange", this.EntManager.SensorPatternMgr.RadioRangeVisible);

            //? Wire label visibility
            SetBtnCheckState("WireLabelBtn", this.EntManager.WireLengthLabels.ShowWireLabels);

            //? Room Label visibility
            SetBtnCheckState("ToggleRoomLabels", EntManager.RoomLabels.ShowRoomNames);
            // Other views are told to refresh after the room-label buttons are set.
            IXRARIX.Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();

            SetBtnCheckState("ToggleSwitchIxnotiaVisibility", EntManager.ShowSwitchLabels);

            SetBtnCheckState("ToggleZoneLabel", EntManager.ShowProductZoneLabels);

            //? Save vs Print pattern state visibility
            SetBtnCheckState("SensorPatternRing", this.EntManager.SensorPatternMgr.UseRings);
            SetBtnCheckState("SensorPatternRingFill", this.EntManager.SensorPatternMgr.FillRings);
            SetBtnCheckState("SensorPatternFOV", this.EntManager.SensorPatternMgr.UseBeams);
            SetBtnCheckState("ToggleLoadIxnotiaVisiblity", EntManager.ShowLoadLabels);
            SetBtnCheckState("ToggleDeviceAddressVisibility", this.EntManager.ShowDeviceAddress);

            //set products visibility btn
            IXRARIX.BaseDesigner.Drawing.Layer symbolLayer = EntManager.Layers.GetSystemLayerByType(IXRARIX.BaseDesigner.EntityManager.LayerManager.SystemLayers.FixturePlacement);
            // When no fixture placement layer exists, the ToggleProduct buttons keep whatever
            // state they had.
            if (symbolLayer != null)
            {
                // Products count as shown unless their layer is hidden.
                this.SetBtnCheckState("ToggleProduct", symbolLayer.Mode != IXRARIX.BaseDesigner.Drawing.Layer.Modes.Hidden);
            }

            // When a ToggleCadStyle button sits inside a drop-down, the drop-down shows the image
            // of its first checked sub-item, so the collapsed ribbon shows the active label mode.
            // The checked states set above must come first for this to pick the right item.
            if (cmdBtnLookup.ContainsKey("ToggleCadStyle"))
            {
                foreach (var button in cmdBtnLookup["ToggleCadStyle"])
                {
                    if (button.Parent is ButtonItem dropDown)
                    {
                        foreach (ButtonItem further in dropDown.SubItems)
                        {
                            if (further.Checked)
                            {
                                dropDown.Image = further.Image;
                                break;
                            }
                        }
                    }
                }
            }

            // Collects the IDs of inserts that can hold multiple children, across every layout or
            // symbol-group designer data, in enumeration order.
            var currBridges = new List<int>();
            var allData = IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData();
            foreach (BaseDesignerData d in allData)
            {
                var bridges = d.EntMgr.GetInsertsThatCanHaveMultipleChildren();
                foreach (var b in bridges)
                {
                    currBridges.Add(b.ID);
                }
            }
            // The ribbon is rebuilt only when the count or any ID at the same position differs
            // from the previous call. Example: [4, 7] followed by [4, 9] rebuilds, and [7, 4]
            // after [4, 7] also rebuilds because order counts. [4, 7] twice does not rebuild.
            if (currBridges.Count != lastBridges.Count())
            {
                ToolBarUI.UpdateRibbonBar(this);
            }
            else
            {
                for (int i = 0; i < currBridges.Count; i++)
                {
                    if (currBridges[i] != lastBridges[i])
                    {
                        ToolBarUI.UpdateRibbonBar(this);
                        break;
                    }
                }
            }
            // These three refreshes run on every call, whether or not the ribbon was rebuilt.
            ToolBarUI.SetupTypicals(this);
            ToolBarUI.UpdatenLightAirPopUp(this);
            ToolBarUI.UpdateNoteDropdown(this);

            // Kept for the comparison on the next call.
            this.lastBridges = currBridges;
        }

        /// <summary>
        /// Does nothing for a command with no registered buttons. AutoCheckOnClick lets a click
        /// flip Checked on its own, and ToggleBtnClick then recolours the button to match. The
        /// colour is Flat when on and MagentaWithBackground when off.
        /// </summary>
        private void SetBtnCheckState(string cmdParam, bool state)
        {
            if (cmdBtnLookup.ContainsKey(cmdParam))
            {
                foreach (var btn in cmdBtnLookup[cmdParam])
                {
                    btn.Checked = state;
                    btn.AutoCheckOnClick = true;
                    btn.ColorTable = state ? eButtonColor.Flat : eButtonColor.MagentaWithBackground;

                    btn.Click += new EventHandler(ToggleBtnClick);
                }

            }
        }

        private void ToggleBtnClick(object sender, EventArgs e)
        {
            var btn = sender as ButtonItem;
            if (btn != null)
            {
                // Runs after AutoCheckOnClick has flipped Checked, so the colour follows the new
                // state.
                btn.ColorTable = btn.Checked ? eButtonColor.Flat : eButtonColor.MagentaWithBackground;
            }
        }

        /// <summary>
        /// Opening must come before the synchronisation calls, because they work on the loaded
        /// EntMgr. Room outlines are synced first, and then the project's connection and zone
        /// references are pointed at this data's product inserts, so the returned data can be used
        /// directly.
        /// </summary>
        public static BaseDesignerData ReadDesignerData(int id, Guid guid, string name, BaseDesignerData.Kind? kind = null)
        {
            BaseDesignerData dd_doc = new BaseDesignerData(id, guid, name, true, kind);
            dd_doc.Open();
            dd_doc.EntMgr.SyncProductRoomOutlines(null);
            IXRARIX.Project.Project.Instance.Connections.UpdateProductInsertReferences(dd_doc.EntMgr);
            IXRARIX.Project.Project.Instance.ZoneManager.UpdateProductInsertReferences(dd_doc);
            return dd_doc;
        }

        private void LayoutDesigner_DragOver(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect. For other data the effect is left unset and the
            // drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Files whose extension is not listed are skipped, and the loop moves on. The first file
        /// with a listed extension ends the handler, whether or not it was imported. Only that file
        /// is ever imported.
        /// </summary>
        private void LayoutDesigner_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                string extension = System.IO.Path.GetExtension(file).ToLower();
                switch (extension)
                {
                    case ".vlc":
                    case ".bmp":
                    case ".gif":
                    case ".jpg":
                    case ".dxf":
                    case ".dwg":
                    case ".pdf":
                    case ".png":
                    case ".bin":
                    case ".psa":
                        {
                            // Import happens only when a command is running and may be overridden.
                            // Otherwise the drop is ignored.
                            if (currentCommand != null && currentCommand.Overrideable)
                            {
                                // The running command is cancelled before ComboImport becomes the
                                // current command, so the two are never active together.
                                currentCommand.Cancel();

                                UI.RaiseBringToFront();

                                ComboImport designerComboImport = new ComboImport(this);
                                SetCurrentCommand(designerComboImport);
                                designerComboImport.OnCommandStatusChanged += new BaseCommand.CommandStatusChangedHandler(CurrentCommand_OnCommandStatusChanged);
                                designerComboImport.QuickComboImport(file);
                                UI.AddLogEntry("", "Drag'n'Drop", extension);

                                // A null DesignerName is logged as an empty string.
                                string designerType = "";
                                if (DesignerName != null)
                                {
                                    designerType = DesignerName;
                                }

                                var attributes = new Dictionary<string, string>()
                                {
                                    {"EventName", "Drag'n'Drop"},
                                    {"DesignerName", designerType },
                                    {"Extension", extension},
                                };

                                UI.AppCenterAddLogEntry("Import", attributes);
                                return;
                            }
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// The LostFocus handler is attached first and stays attached even when no symbol-scale
        /// button is found. When btnSymbolScale is null, the first button registered under
        /// "SymbolScale" is used. If there is none, the method returns without hooking
        /// ExpandChange.
        /// </summary>
        public void AddEventHandlersForSymbolScale(ButtonItem btnSymbolScale, ButtonItem btnImperial, ButtonItem btnMetric, TextBoxItem customScaleTextBox)
        {
            customScaleTextBox.LostFocus += new EventHandler(this.CustomScaleTextBox_LostFocus);
            ButtonItem btnSymbolScaleCopy = btnSymbolScale;
            if (btnSymbolScale == null)
            {
                if (cmdBtnLookup != null)
                {
                    if (cmdBtnLookup.ContainsKey("SymbolScale"))
                    {
                        foreach (ButtonItem btn in cmdBtnLookup["SymbolScale"])
                        {
                            btnSymbolScaleCopy = btn;
                            break;
                        }
                    }
                }
                if (btnSymbolScaleCopy == null)
                {
                    return;
                }
            }
            btnSymbolScaleCopy.ExpandChange += new EventHandler(this.SymbolScale_Expanded);
        }

        /// <summary>
        /// The flag flips on every call, so the command runs on the first, third, fifth and later
        /// odd LostFocus events and is skipped on the even ones. The parameter is "I" or "M"
        /// followed by the typed text, for example "I1/8" in imperial units. After the command
        /// runs, the text box shows the command's NewScaleTxt.
        /// </summary>
        private void CustomScaleTextBox_LostFocus(object sender, EventArgs e)
        {
            if (!this.CustomScaleTextBox_2ndLostFocus)
            {
                if (sender != null && sender.GetType() == typeof(TextBoxItem))
                {
                    TextBoxItem txtItem = (TextBoxItem)sender;

                    ChangeControlBlockSize ccbs = new ChangeControlBlockSize(this);
                    ccbs.OptionalParameter = (IXRARIX.Project.Project.Instance.Units.IsImperial ? "I" : "M") + txtItem.Text;
                    StartCommand(ccbs);
                    txtItem.Text = ccbs.NewScaleTxt;
                }
            }
            this.CustomScaleTextBox_2ndLostFocus = !this.CustomScaleTextBox_2ndLostFocus;
        }

        /// <summary>
        /// Acts only when the drop-down opens. It checks each preset whose Tag scale equals the
        /// current BaseBlkDefScale and unchecks the others.
        /// </summary>
        private void SymbolScale_Expanded(object sender, EventArgs e)
        {
            if (sender is ButtonItem)
            {
                ButtonItem btn = (ButtonItem)sender;
                if (btn.Expanded)
                {
                    double scale = this.EntManager.SensorPatternMgr.BaseBlkDefScale;
                    bool matched = false;
                    TextBoxItem customScale = null;
                    if (btn.SubItems != null)
                    {
                        foreach (object item in btn.SubItems)
                        {
                            ButtonItem item2 = item as ButtonItem;
                            if (item2 != null)
                            {
                                string itemScaleTxt = item2.Tag as string;
                                if (!string.IsNullOrEmpty(itemScaleTxt))
                                {
                                    bool vertical = false;
                                    bool isDecimal = false;
                                    bool isFraction = false;
                                    double feetPortion = 0.0;
                                    double fractionInches = 0.0;
                                    double itemScale = IXRARIX.Common.StringHelper.GetCustomScale(itemScaleTxt,
                                        ref vertical,
                                        ref isDecimal,
                                        ref isFraction,
                                        ref feetPortion,
                                        ref fractionInches);

                                    // The parsed value is scaled by a quarter inch converted to
                                    // the project's units and halved for vertical presets.
                                    // Example: a value of 2 compares 2 × (0.25 in, converted) with
                                    // the stored scale, or half that if vertical. The comparison
                                    // is exact double equality.
                                    itemScale = IXRARIX.Project.Project.Instance.Units.ConvertInchesTo(0.25, false) * itemScale;
                                    if (vertical) { itemScale = itemScale / 2; }

                                    if (itemScale == scale)
                                    {
                                        matched = true;
                                        item2.Checked = true;
                                    }
                                    else
                                    {
                                        item2.Checked = false;
                                    }

                                }
                            }
                            else if (item is TextBoxItem)
                            {
                                TextBoxItem tmp = (TextBoxItem)item;
                                if (tmp.Name == "txtCustomScale")
                                {
                                    customScale = tmp;
                                }
                            }
                        }
                    }
                    // The custom text box is cleared only when a preset matched, so a custom scale
                    // stays visible while it is in use.
                    if (customScale != null && matched)
                    {
                        customScale.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Passes the switch to the tool box panel through its base reference. When the panel is a
        /// ProductsToolBoxPanel, it calls again through that type.
        /// </summary>
        public override void ChangedToOfflineMode()
        {
            if (this.ToolBoxPanel != null)
            {
                this.ToolBoxPanel.ChangedToOfflineMode();
            }
            if (this.ToolBoxPanel as ProductsToolBoxPanel != null)
            {
                (this.ToolBoxPanel as ProductsToolBoxPanel).ChangedToOfflineMode();
            }
        }

        /// <summary>
        /// Passes the switch to the tool box panel when one is present.
        /// </summary>
        public override void ChangedToOnlineMode()
        {
            if (this.ToolBoxPanel != null)
            {
                this.ToolBoxPanel.ChangedToOnlineMode();
            }
            else if (this.ToolBoxPanel as ProductsToolBoxPanel != null)
            {
                (this.ToolBoxPanel as ProductsToolBoxPanel).ChangedToOnlineMode();
            }
        }
        /// <summary>
        /// Puts the tool box into Filter search mode. dontClear is passed through to SetSearchMode.
        /// </summary>
        public void ChangeToolBoxToSearchMode(bool dontClear = false)
        {
            if (this.ToolBoxPanel != null)
            {
                ToolBoxPanel.SetSearchMode(IXRARIX.BaseDesigner.SidePanels.BaseToolBoxPanel.SearchModes.Filter, dontClear);
            }
        }

        #region Room Stuff

        /// <summary>
        /// Updates the ribbon's room-label buttons and, when the layers panel is a
        /// ViewManagerPanel, its own room-label button.
        /// </summary>
        public override void UpdateRoomLabelsVisibility()
        {
            SetBtnCheckState("ToggleRoomLabels", this.EntManager.RoomLabels.ShowRoomNames);
            if (this.LayersPanel as ViewManagerPanel != null)
            {
                (this.LayersPanel as ViewManagerPanel).UpdateRoomLabelsButton();
            }
        }


        #endregion

        public override void UpdateNPSVisibility()
        {
            SetBtnCheckState("ToggleNPS", this.EntManager.ShowNPS);
        }

        /// <summary>
        /// Buttons change only while an RFConnections command is current. Otherwise they keep their
        /// state.
        /// </summary>
        public override void UpdateRoomFillsByAssignment()
        {
            if (currentCommand as RFConnections != null)
            {
                var rfcon = currentCommand as RFConnections;
                SetBtnCheckState("ToggleWirelessRoomAssignments", rfcon.AssignmentFillsOn);
            }
        }

        /// <summary>
        /// Removing each handler before adding it means repeated calls leave one subscription of
        /// each, because removing a handler that is not attached does nothing.
        /// </summary>
        private void AddRFEvents()
        {
            EntManager.ClearRFCalcs -= RFManager.RaiseCalculationsDirty;
            EntManager.AirDeviceUpdated -= RFManager.DeviceUpdated;
            EntManager.ClearRFCalcs += RFManager.RaiseCalculationsDirty;
            EntManager.AirDeviceUpdated += RFManager.DeviceUpdated;
        }
        /// <summary>
        /// Disposes the designer-created components before the base class releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
