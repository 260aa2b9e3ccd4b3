/*
 * Rebuilds the layout designer's ribbon from XML, prepares the designer each time it becomes
 * active, redraws every visible entity, routes named commands to a single current command, and
 * reacts when a command ends. ActivateDesigner resets and sets the symbol group mode flags, which
 * ExecuteCommand and CheckForSymbolGroupUpdate read later. CommandEnded sets
 * ResyncSymbolGroupInsertsRequired, and CheckForSymbolGroupUpdate acts on it. ExecuteCommand runs
 * view-only commands beside the current one; other commands cancel it and take its place, keeping
 * its selection when it chains selection. Requests that no branch here fully handles pass on to
 * the base designer's ExecuteCommand.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.BaseDesigner
{
    using Zone = IXRARIX.BaseDesigner.Information.Zone;
    using SymbolGroup = IXRARIX.BaseDesigner.Project.SymbolGroup;
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        /// <summary>
        /// Removes every RibbonBarMergeContainer from Controls and then reads the debug, layout and
        /// home ribbons from XML again, so repeated calls replace the containers instead of
        /// stacking duplicates. Afterwards the container named "Home" gets right-click handling and
        /// an extra Customize bar, and HookupCmdButtons runs last so it sees the freshly read
        /// containers.
        /// </summary>
        public void ReloadRibbonBar()
        {
            // Containers are collected in a first loop and removed in a second, because removing
            // from Controls while enumerating it would break the enumeration.
            HashSet<System.Windows.Forms.Control> controlsToRemove = new HashSet<System.Windows.Forms.Control>();
            foreach (var control in Controls)
            {
                if (control is RibbonBarMergeContainer)
                {
                    controlsToRemove.Add(control as RibbonBarMergeContainer);
                }
            }
            foreach (var control in controlsToRemove)
            {
                this.Controls.Remove(control);
            }

            // The debug and layout ribbons are read on every reload. Only the home ribbon source
            // depends on the file check below.
            RibbonXMLReader.Read(this, "DebugRibbon.xml");
            RibbonXMLReader.Read(this, "LayoutRibbon.xml");
            // The folder is built by string concatenation of CommonApplicationPath and "Ribbons\",
            // so the check only finds HomeRibbon.xml when that property ends in a path separator.
            // When the file is absent, DefaultHomeRibbon.xml is read instead.
            if (System.IO.File.Exists(System.IO.Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath + @"Ribbons\", "HomeRibbon.xml")))
            {
                RibbonXMLReader.Read(this, "HomeRibbon.xml");
            }
            else
            {
                RibbonXMLReader.Read(this, "DefaultHomeRibbon.xml");
            }

            foreach (var control in Controls)
            {
                RibbonBarMergeContainer merge = control as RibbonBarMergeContainer;
                if (merge != null)
                {
                    // Only the container named "Home" gets the mouse handlers and the Customize
                    // bar. Other merge containers are left exactly as the XML built them.
                    if(merge.Name == "Home")
                    {
                        // The handler goes on the container and on each RibbonBar inside it, so a
                        // right-click on the empty ribbon area or on any bar opens the same menu.
                        merge.MouseDown += HomeRibbon_MouseDown;
                        foreach (var control2 in merge.Controls)
                        {
                            RibbonBar bar = control2 as RibbonBar;
                            if (bar != null)
                            {
                                bar.MouseDown += HomeRibbon_MouseDown;
                            }
                        }
                        
                        // This bar is added after the bars read from XML. Each reload first
                        // removes the old container, so only one Customize bar ever exists.
                        // CanCustomize is false so the bar itself cannot be customized away.
                        RibbonBar ribbonBarCustomize = new RibbonBar();
                        ribbonBarCustomize.Text = "";
                        ribbonBarCustomize.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
                        ribbonBarCustomize.CanCustomize = false;
                        ribbonBarCustomize.Font = new Font("segoe ui", 9.75f, FontStyle.Regular);
                        ButtonItem btnCustomizeHomeRibbon = new ButtonItem();
                        btnCustomizeHomeRibbon.Text = "Customize";
                        btnCustomizeHomeRibbon.Tooltip = "Customize the home ribbon";
                        btnCustomizeHomeRibbon.AutoCollapseOnClick = false;
                        btnCustomizeHomeRibbon.AutoExpandOnClick = false;
                        btnCustomizeHomeRibbon.ColorTable = eButtonColor.OrangeWithBackground;
                        btnCustomizeHomeRibbon.ImagePosition = eImagePosition.Top;
                        btnCustomizeHomeRibbon.Image = RibbonXMLReader.IconHelper("customize", 32);
                        // This large button and the context-menu item built in
                        // SetupHomeRibbonContextMenu both lead to btnCustomizeHomeRibbon_Click.
                        // The local variable here is separate from the field of the same name.
                        btnCustomizeHomeRibbon.Click += new EventHandler(btnCustomizeHomeRibbon_Click);
                        ribbonBarCustomize.Items.Add(btnCustomizeHomeRibbon);
                        merge.Controls.Add(ribbonBarCustomize);
                        
                    }
                }
            }
            HookupCmdButtons();
        }

        /// <summary>
        /// Shows homeRibbon_ContextMenu at the cursor on right-clicks only. The sender may be a
        /// ribbon item or a Windows Forms control, and each has its own PointToScreen, so the local
        /// mouse position is converted through whichever type the sender is. Senders of neither
        /// type are ignored. The menu must already exist, built by SetupHomeRibbonContextMenu.
        /// </summary>
        private void HomeRibbon_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                BaseItem baseItemSender = sender as BaseItem;
                if (baseItemSender != null)
                {
                    homeRibbon_ContextMenu.Popup(baseItemSender.PointToScreen(e.Location));
                }
                else
                {
                    Control c = sender as Control;
                    if (c != null)
                    {
                        homeRibbon_ContextMenu.Popup(c.PointToScreen(e.Location));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the right-click menu that HomeRibbon_MouseDown pops up: one Customize item inside
        /// a popup ButtonItem, which is hosted on a ContextMenuBar added to this designer's
        /// Controls. This method assigns the btnCustomizeHomeRibbon field, not the local used in
        /// ReloadRibbonBar.
        /// </summary>
        private void SetupHomeRibbonContextMenu()
        {
            btnCustomizeHomeRibbon = new ButtonItem("btnCustomizeHomeRibbon");
            btnCustomizeHomeRibbon.Text = "Customize";
            btnCustomizeHomeRibbon.Image = RibbonXMLReader.IconHelper("BackstageSettings", 16);
            btnCustomizeHomeRibbon.Click += new EventHandler(btnCustomizeHomeRibbon_Click);

            homeRibbon_ContextMenu = new ButtonItem("cell_ContextMenu");
            homeRibbon_ContextMenu.AutoExpandOnClick = true;
            homeRibbon_ContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { btnCustomizeHomeRibbon });
            
            this.homeRibbon_ContextMenuBar = new DevComponents.DotNetBar.ContextMenuBar();
            this.homeRibbon_ContextMenuBar.BeginInit();
            this.homeRibbon_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeRibbon_ContextMenuBar.IsMaximized = false;
            this.homeRibbon_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.homeRibbon_ContextMenu});
            this.homeRibbon_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.homeRibbon_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            this.homeRibbon_ContextMenuBar.Name = "cell_ContextMenuBar";
            this.homeRibbon_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.homeRibbon_ContextMenuBar.Stretch = true;
            this.homeRibbon_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.homeRibbon_ContextMenuBar.TabStop = false;
            this.Controls.Add(homeRibbon_ContextMenuBar);
        }

        /// <summary>
        /// Both the ribbon button and the context-menu item end here. The method writes a log entry
        /// and asks the UI to activate the designer registered under "Customize Home".
        /// </summary>
        private void btnCustomizeHomeRibbon_Click(object sender, EventArgs e)
        {
            UI.AddLogEntry("", "Customize Home", "");
            UI.RaiseActivateDesignerFromData("Customize Home");
        }


        public LayoutDesigner()
        {
            InitializeComponent();
        }

        public override Image DesignerIcon16
        {
            get
            {
                return designerIcon16;
            }
        }
        /// <summary>
        /// The camera is saved only when this designer is the project's active one, and before the
        /// base call replaces the data, so the view belongs to the data being left. With no active
        /// designer, the null-conditional comparison is false and nothing is saved.
        /// </summary>
        public override void SetDesignerData(IXRARIX.BaseDesigner.Project.BaseDesignerData data, bool fakeDesigner = false)
        {
            if (IXRARIX.Project.Project.Instance.ActiveDesigner?.DesignerID == DesignerID)
            {
                SaveCamera();
            }
            base.SetDesignerData(data, fakeDesigner);
        }
        /// <summary>
        /// The scene switch is wrapped in one undo record. State is captured before and after
        /// ViewManager.SetScene, and entities and sensor pattern UI are refreshed for the new
        /// scene. The record is committed only when ShouldWriteUndo allows it, titled "Display
        /// Settings -" plus the scene name. The log entry is written either way.
        /// </summary>
        public override void ChangeScene(ViewModifier.Scenes scene)
        {
            UndoRedo undoMe = new UndoRedo(this);
            undoMe.CreateUndo(null);
            ViewManager.SetScene(scene, false);
            undoMe.CreateRedo(null);
            RefreshAllEnts();
            SetSensorPatternUI();
            if (this.ViewManager.ShouldWriteUndo())
            {
                this.UndoRedo.CommitUndoPoint("Display Settings -" + scene.ToString(), undoMe);
            }
            UI.AppCenterAddLogEntry(scene.ToString(), "Display");
        }

        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            base.ApplyDesignerSettings(settings);
            var background = settings.User.DesignerBackColor;
            // InvertGrays is on only for a near-black background, with all three channels below
            // 50. For example, RGB(30,30,30) gives true, while RGB(30,30,60) gives false because
            // blue is not below 50.
            InvertGrays = background.R < 50 && background.G < 50 && background.B < 50;
        }
        /// <summary>
        /// Ensure that the graphics surface is ready to draw and any other config this designer may need
        /// </summary>
        public override void ActivateDesigner()
        {

            // This DrawOff pairs with the DrawOn near the end. Every setup step in between runs
            // with drawing switched off, and the single Draw after DrawOn paints the finished
            // state.
            DrawOff();

            // All three symbol group flags are reset on every activation. At most one mode flag is
            // then set, and internal drawing is checked first, so it wins over insert drawing.
            // This reset is also the only place here that clears ResyncSymbolGroupInsertsRequired.
            ResyncSymbolGroupInsertsRequired = false;
            IsSymbolGroupInternalDrawing = false;
            IsSymbolGroupInsertDrawing = false;
            if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(DesignerID))
            {
                IsSymbolGroupInternalDrawing = true;
            }
            else if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(DesignerID))
            {
                IsSymbolGroupInsertDrawing = true;
            }

            // The background colour is taken from user settings before base.ActivateDesigner runs.
            // ApplyDesignerSettings derives InvertGrays from the same setting.
            BackgroundColor = IXRARIX.Project.Project.Instance.settings.User.DesignerBackColor;

            UI.RaiseUpdateUIStatus1("Activating OpenGL");
            base.ActivateDesigner();

            UI.RaiseUpdateUIStatus1("Setting up Layout");
            IsPage = false;

            UI.RaiseUISelectRibbonTab(lastSelectRibbonTab);

            // Drops any preview and selection left from the last time this designer was active.
            PreviewEnd();
            SelectedClear();
            if (IsSymbolGroupInsertDrawing || IsSymbolGroupInternalDrawing)
            {
                // In either symbol group mode, the view properties are matched to the first layout
                // before entities are refreshed and drawn.
                SymbolGroupManager.MatchViewPropertiesToFirstLayout(EntManager);
            }
            if (IXRARIX.Project.Project.Instance.settings.User.GoogleStyleUIds)
            {
                IXRARIX.Project.Project.Instance.DisplayIDManager.ResetGoogleIds();
            }
            // Blocks and the room lookup are refreshed before the entity redraw below.
            EntManager.RefreshNonProductBlocks();
            EntManager.RefreshProductBlocks();
            EntManager.UpdateRoomsLookup(EntManager.GetAllRooms());
            // LoadCamera reports whether a saved camera was restored. When it was not,
            // ZoomAll_NoDraw fits the view further down, still before drawing is switched back on.
            bool cameraset = LoadCamera();
            if (LayersPanel != null)
            {
                LayersPanel.UpdateViews(ViewManager);
            }
            // On the first activation only, the symbol scale dropdown and the property and toolbox
            // panel settings are set up before the redraw. Later activations only redraw.
            // isFirstTimeRefreshed is set after the ribbon updates below, so these toolbar calls
            // still see the first-time state.
            if (!isFirstTimeRefreshed)
            {
                ToolBarUI.InitializeSymbolScaleDropdown(this);
                PropertyPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
                ToolBoxPanel.ApplyUserSettings(IXRARIX.Project.Project.Instance.settings);
                RefreshAllEnts();
            }
            else
            {
                RefreshAllEnts();
            }

            if (!cameraset)
            {
                ZoomAll_NoDraw();
            }

            
            DrawOn();
            Draw();

            SetSensorPatternUI();

            // Ribbon popups and dropdowns are refreshed only after the drawing above, for this
            // designer's current data.
            ToolBarUI.UpdateRibbonBar(this);
            ToolBarUI.SetupNppToPanel(this);
            ToolBarUI.SetupTypicals(this);
            ToolBarUI.SetupSwitchAssign(this);
            ToolBarUI.UpdatenLightAirPopUp(this);            
            ToolBarUI.UpdateSymbolScaleDropdown(this);
            ToolBarUI.UpdateWireLengthDropDown(this);

            if (!isFirstTimeRefreshed)
            {
                isFirstTimeRefreshed = true;
            }
            ToolBoxPanel.SetToolboxDesigner(this);
            ToolBoxPanel.UpdateTools();
            // The debug tab is shown only when DebugEnabled is set. The "rf review" tab is hidden
            // on every activation.
            if (!IXRARIX.Project.Project.Instance.settings.User.DebugEnabled)
            {
                UI.RaiseRibbonTabVisible("debug", false);
            }
            else
            {
                UI.RaiseRibbonTabVisible("debug", true);
            }
            UI.RaiseRibbonTabVisible("rf review", false);
            // While DesignAudit is the current command, the audit is not refreshed. Only the
            // corrections list is refreshed.
            if(!(this.currentCommand is DesignAudit))
            {
                AuditCorrectPanel.RefreshAudit();
            }
            AuditCorrectPanel.RefreshCorrections();
            this.UndoRedo.RaiseUndoStateChanged();
            UI.RaiseUISetSidePanelVisibility(AppUIController.SidePanelTypes.Toolbox, true);
            UI.RaiseUISetSidePanelVisibility(AppUIController.SidePanelTypes.Properties, true);
            // The side panel and status text depend on the running command. The smart connect
            // variants select Whatzit and show a hint, DesignAudit clears the status, and
            // SyncChanges is started again. Any other command, or none at all, selects the Toolbox
            // and saves that choice.
            if (currentCommand != null)
            {
                if (currentCommand is SmartConnect || currentCommand is SmartConnectCrossDesigner || currentCommand is ConnectProductCrossDesigner)
                {
                    UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Whatzit);                    
                    UI.RaiseUpdateUIStatus1($"{currentCommand.StatusBarName} - Left-click to select additional controls/luminaires");
                }
                else if (currentCommand is DesignAudit)
                {
                    UI.RaiseUpdateUIStatus1("");
                }
                else if (currentCommand is SyncChanges)
                {
                    currentCommand.Start();
                }
                else
                {
                    UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Toolbox);
                    UI.RaiseUISaveSidePanelSelected(true);
                    UI.RaiseUpdateUIStatus1("");
                }
            }
            else
            {
                UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Toolbox);                
                UI.RaiseUISaveSidePanelSelected(true);
                UI.RaiseUpdateUIStatus1("");
            }
            // RF events and the last-view timer are set up last, after panels and ribbon reflect
            // the activated designer.
            AddRFEvents();
            StartLastViewTimer();
        }
        /// <summary>
        /// Resyncs the inserts of the symbol group whose internal drawing is this designer. It acts
        /// only after a non-select command has ended since activation, because CommandEnded sets
        /// the flag, and only in internal-drawing mode. When ResyncAllInserts returns true, this
        /// designer's undo history is cleared and every layout is told to clear its own. The flag
        /// is not cleared here.
        /// </summary>
        public void CheckForSymbolGroupUpdate()
        {
            if (ResyncSymbolGroupInsertsRequired && IsSymbolGroupInternalDrawing)
            {
                SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupForInternalDrawingID(DesignerID);
                if (group != null && group.ResyncAllInserts())
                {
                    UndoRedo.ClearAllHistory();
                    IXRARIX.Project.Project.Instance.UI.RaiseClearAllLayoutUndoHistory();
                }
            }
        }
        /// <summary>
        /// This handler and the other expand handlers that follow refresh their ribbon popup only
        /// when the button is expanding (Expanded is true). Collapsing does no work, and a sender
        /// that is not a ButtonItem is ignored.
        /// </summary>
        private void NetworkConnectExpand(object sender, EventArgs e)
        {
            ButtonItem item = sender as ButtonItem;
            if (item != null && item.Expanded)
            {
                ToolBarUI.UpdateRibbonBar(this);
            }
        }
        private void SwitchScheduleExpand(object sender, EventArgs e)
        {
            ButtonItem item = sender as ButtonItem;
            if (item != null && item.Expanded)
            {
                ToolBarUI.SetupSwitchAssign(this);
            }
        }

        private void AirRoomExpand(object sender, EventArgs e)
        {
            ButtonItem item = sender as ButtonItem;
            if (item != null && item.Expanded)
            {
                ToolBarUI.UpdatenLightAirPopUp(this);
            }
        }
        private void PhaseExpand(object sender, EventArgs e)
        {

        }
        private void NoteExpand(object sender, EventArgs e)
        {
            ButtonItem item = sender as ButtonItem;
            if (item != null && item.Expanded)
            {
                ToolBarUI.UpdateNoteDropdown(this);
            }
        }
        /// <summary>
        /// Turns an object chosen outside the canvas into a selection command. The type checks run
        /// in order and the first match returns. Rooms and product inserts are selected by their
        /// own ID, and labeled lines by the entity ID of their line. A Product selects every insert
        /// of that type through ProductTypeSelect. A List&lt;object&gt; selects its entities plus
        /// every insert of each listed product. Objects of any other type are ignored.
        /// </summary>
        public override void ApplyObjectFilter(object obj)
        {
            Zone zone = obj as Zone;
            if (zone != null)
            {
                // A zone with exactly one outline selects that outline entity. For example,
                // OutlineIDs [7] runs "Select" with "7". A null list or two or more outlines falls
                // back to "ZoneSelect" with the zone's own ID.
                if (zone.OutlineIDs != null && zone.OutlineIDs.Count == 1)
                {
                    ExecuteCommand(0, new CommandArgs(0, "Select", zone.OutlineIDs[0].ToString()));
                }
                else
                {
                    ExecuteCommand(0, new CommandArgs(0, "ZoneSelect", zone.ID.ToString()));
                }
                
                return;
            }
            Room room = obj as Room;
            if (room != null)
            {
                ExecuteCommand(0, new CommandArgs(0, "Select", room.ID.ToString()));
                return;
            }
            if (obj is LabeledLine lline)
            {
                ExecuteCommand(0, new CommandArgs(0, "Select", lline.Line.EntityID.ToString()));
                return;
            }

            ProductInsert pi = obj as ProductInsert;
            if (pi != null)
            {
                ExecuteCommand(0, new CommandArgs(0, "Select", pi.ID.ToString()));
                // QuickSelectZoom only runs if Select actually became the current command.
                // ExecuteCommand may have kept another command or shown a symbol group warning.
                Select s = currentCommand as Select;
                if (s != null)
                {
                    s.QuickSelectZoom(new List<Entity> { pi });
                }
                
                return;
            }

            Product product = obj as Product;
            if (product != null)
            {
                ExecuteCommand(0, new CommandArgs(0, "ProductTypeSelect", product.ID.ToString()));
                return;
            }

            // Only a List<object> matches here, not other collection types. A product with no
            // inserts adds nothing, and an entity can appear twice if it is both listed and an
            // insert of a listed product.
            List<object> elements = obj as List<object>;
            if (elements != null)
            {
                List<Entity> entList = new List<Entity>();
                foreach (var z in elements)
                {
                    Entity e = z as Entity;
                    if (e != null)
                    {
                        entList.Add(e);
                    }

                    Product p = z as Product;
                    if (p != null)
                    {
                        ProductInsert[] inserts = EntManager.GetProductsByProductID(p.ID);
                        if (inserts != null && inserts.Length > 0)
                        {
                            entList.AddRange(inserts);
                        }
                    }
                }

                // Select is started without a parameter, and the collected entities are handed to
                // QuickSelectZoom afterwards.
                ExecuteCommand(0, new CommandArgs(0, "Select", null));
                Select s = currentCommand as Select;
                if (s != null)
                {
                    s.QuickSelectZoom(entList);
                }
            }
        }

        /// <summary>
        /// Puts the measured distance into the title of every measure bar, then forces layout on
        /// the bar and on its RibbonPanel parent so the new title width is taken into account. It
        /// does nothing when MeasureBars is null.
        /// </summary>
        public void SetDistanceLabel(string val)
        {
            if (MeasureBars != null)
            {
                foreach (RibbonBar bar in MeasureBars)
                {
                    bar.Text = val;
                    bar.TitleVisible = true;
                    bar.RecalcLayout();
                    bar.PerformLayout();
                    RibbonPanel panel = bar.Parent as RibbonPanel;
                    if (panel != null)
                    {
                        panel.PerformLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole OpenGL scene. First it resets the running command's preview and syncs
        /// attributes, sensor patterns, wire length and room labels, key notes, bridge tags and
        /// phase labels, so those entities are current before the scene is filled. The syncing runs
        /// even when the render window is not valid. Only clearing and refilling the scene is
        /// skipped in that case.
        /// </summary>
        public void RefreshAllEnts()
        {
            if (currentCommand != null)
            {
                currentCommand.ResetPreview();
            }
            EntManager.SyncAttributesOnRefreshFlag(true);
            EntManager.SensorPatternMgr.UpdatePatterns(EntManager.Products);
            EntManager.WireLengthLabels.SyncLabels(null);
            EntManager.RoomLabels.SyncLabels(null);
            IXRARIX.Project.Project.Instance.KeyNoteManager.UpdateDrawing(DesignerID);
            IXRARIX.Project.Project.Instance.Connections.SyncBridgeTags(DesignerID);
            IXRARIX.Project.Project.Instance.PhaseManager.SyncLabels(DesignerID, null);
            if (IsRenderWindowValid())
            {
                this.SceneClear();
                // The second argument is true whenever the active view is any scene other than
                // Default.
                Entity[] entities = EntManager.GetAllVisibileEnts(EntManager.Layers, ViewManager.ActiveView != ViewModifier.Scenes.Default, false);
                List<Entity> sceneEnts = new List<Entity>();
                foreach (Entity ent in entities)
                {
                    sceneEnts.Add(ent);
                    // Entities are added in batches, with a draw after each. A batch is flushed
                    // once it passes 10000, so it holds 10001 entities. For example, 25000
                    // entities give batches of 10001, 10001 and a final 4998. The final SceneAdd
                    // and Draw run even when the last batch is empty.
                    if (sceneEnts.Count > 10000)
                    {
                        SceneAdd(sceneEnts, true);
                        Draw();
                        sceneEnts.Clear();
                    }
                }
                SceneAdd(sceneEnts, true);
                Draw();
            }
        }

        /// <summary>
        /// Redraws all entities, then refreshes the layers panel, the corrections list and the
        /// project tools. LayersPanel and AuditCorrectPanel may be null and are checked, but
        /// ToolBoxPanel is used without a check.
        /// </summary>
        public override void RefreshDesigner()
        {
            RefreshAllEnts();
            if (LayersPanel != null)
            {
                LayersPanel.UpdateLayers(EntManager.Layers);
            }
            if (AuditCorrectPanel != null)
            {
                AuditCorrectPanel.RefreshCorrections();
            }            
            ToolBoxPanel.UpdateProjectTools();
        }

        /// <summary>
        /// Copies this designer's local snap mode, snap flag and grid snap increment into the
        /// project settings before the base save runs, so those settings hold this designer's
        /// values during the save.
        /// </summary>
        public override void SaveDesigner(string ScratchDirectory, bool SaveAsTemplate)
        {
            IXRARIX.Project.Project.Instance.settings.ObjectSnapSettings = LocalSnapSetting;
            IXRARIX.Project.Project.Instance.settings.UseObjectSnap = LocalUseSnap;
            IXRARIX.Project.Project.Instance.settings.GridSnapIncrement = LocalGridSnapIncrement;
            base.SaveDesigner(ScratchDirectory, SaveAsTemplate);
        }

        public override void OpenDesigner(String ScratchDirectory, bool FromTemplate)
        {
        }

        /// <summary>
        /// Allows executing of commands by name
        /// </summary>
        /// <param name="CommandID">Optional ID used for certain Designers that have commands executed from controls</param>
        /// <param name="OptionalCommandArgs"></param>
        public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            // ret becomes true only when a new command replaces a running one. The view-only, RF
            // review, undo and redo paths return directly. A LineEdit mode change, or starting a
            // command when none was running, leaves ret false, so the name is still passed to
            // base.ExecuteCommand.
            bool ret = false;
            // An unknown name gives a null cmd. No branch below then runs, and the request goes
            // straight to the base designer.
            var cmd = CMDController.GetCMDByName(OptionalCommandArgs.Name);
            if (cmd != null)
            {
                // While a symbol group or one of its inserts is being edited, a command that
                // SymbolGroupManager refuses is replaced by a new Select, and a warning is shown.
                // The warning names an insert when IsSymbolGroupInsertDrawing is set.
                if (IsSymbolGroupInsertDrawing || IsSymbolGroupInternalDrawing)
                {
                    //ok we are in symbol group mode we need to check to see if we can start another command
                    if (!SymbolGroupManager.CanExecuteCommand(cmd.Name, IsSymbolGroupInsertDrawing))
                    {
                        if (UI != null)
                        {
                            UI.ShowNotificationBar($"Cannot perform this command while editing a symbol group{(IsSymbolGroupInsertDrawing ? " insert" : string.Empty)}.",
                                AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                        }
                        cmd = new Select(this);
                    }
                }
            }
            // View-only commands execute at once without becoming currentCommand, so the running
            // command keeps going. If ToggleWirelessRoomAssignments arrives while RFConnections is
            // running, the RFConnections fill flag is flipped as well.
            if (cmd != null && cmd.ViewOnly)
            {
                RFConnections rfc = currentCommand as RFConnections;
                if (rfc != null && cmd is ToggleWirelessRoomAssignments)
                {
                    rfc.AssignmentFillsOn = !rfc.AssignmentFillsOn;
                }
                cmd.FocusOpenGLStartCheck();
                return cmd.Execute();
            }
            else if (currentCommand != null)
            {
                if (cmd != null)
                {
                    // A repeated reviewRFConnections request updates the running RFConnections
                    // parameter instead of restarting it. While any other command is running, it
                    // falls through to the normal replacement below.
                    if (cmd.Name == "reviewRFConnections")
                    {
                        RFConnections updateComm = currentCommand as RFConnections;
                        if (updateComm != null)
                        {
                            updateComm.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                            updateComm.UpdateParameter();
                            return true;
                        }
                    }
                    // Undo first steps back inside the running command. With no steps left, it
                    // cancels any command except Select. With Select running and no steps, neither
                    // branch applies, so Select is cancelled below and the Undo command itself
                    // starts as current.
                    if (cmd.Name == "Undo" && currentCommand.HasUndoableSteps)
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.UndoStep();
                        return true;
                    }
                    else if (cmd.Name == "Undo" && currentCommand.Name != "Select")
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.Cancel();
                        return true;
                    }

                    // Redo with no redoable steps in the running command falls through and
                    // replaces it with the Redo command.
                    if (cmd.Name == "Redo" && currentCommand.HasRedoableSteps)
                    {
                        currentCommand.FocusOpenGLStartCheck();
                        currentCommand.RedoStep();
                        return true;
                    }
                    LineEdit le = currentCommand as LineEdit;
                    // Choosing LineEdit while LineEdit runs only switches its mode, and only when
                    // OptionalParameter parses as an EditMode name. A value that does not parse
                    // leaves the mode unchanged.
                    if (le != null && cmd is LineEdit)
                    {
                        IXRARIX.OpenGLDesigner.Commands.LineEdit.EditMode mode;
                        if (Enum.TryParse(OptionalCommandArgs.OptionalParameter, out mode))
                        {
                            le.Mode = mode;
                        }
                    }
                    else
                    {
                        // The old command's selection carries into the new one only when the old
                        // command chains selection. Otherwise the new command starts with an empty
                        // set.
                        HashSet<Entity> ents = new HashSet<Entity>();
                        if (currentCommand.ChainSelection)
                        {
                            foreach (var z in currentCommand.selectedEntities)
                            {
                                ents.Add(z);
                            }
                        }

                        // The old command is cancelled before SetSavedCmdProps and the switch, so
                        // its end is handled before the new command's saved properties are
                        // applied.
                        currentCommand.Cancel();
                        SetSavedCmdProps(cmd);
                        currentCommand = cmd;
                        if (currentCommand != null)
                        {
                            try
                            {
                                if (OpenGLCtl != null)
                                {
                                    OpenGLCtl.Focus();
                                }
                                currentCommand.designer = this;
                                currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                                currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                                currentCommand.selectedEntities = ents;                                
                                currentCommand.FocusOpenGLStartCheck();
                                currentCommand.Start();
                            }
                            catch (Exception ex)
                            {
                                this.UI.HandleError("Unable to start layout command", ex);
                            }
                            ret = true;
                        }
                    }
                }
            }
            else if (cmd != null)
            {
                // With no running command, the new command starts the same way, but without any
                // carried selection.
                try
                {
                    if (OpenGLCtl != null)
                    {
                        OpenGLCtl.Focus();
                    }
                    currentCommand = cmd;
                    currentCommand.designer = this;
                    currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                    currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                    currentCommand.FocusOpenGLStartCheck();
                    currentCommand.Start();
                }
                catch (Exception ex)
                {
                    this.UI.HandleError("Unable to start layout command", ex);
                }
            }
            // Requests not fully handled above go to the base designer when they carry a non-empty
            // name.
            if (!ret && OptionalCommandArgs.Name != "")
            {
                if (!base.ExecuteCommand(CommandID, OptionalCommandArgs))
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// After the base handling, any command whose name does not contain "SELECT" in any letter
        /// case marks autosave changes and requests a symbol group insert resync. For example,
        /// "ProductTypeSelect" counts as a select and marks nothing, while "Place" marks both. The
        /// listed display and placement commands also refresh the sensor pattern UI, and
        /// SmartRoomPanel is updated last when present.
        /// </summary>
        public override void CommandEnded(BaseCommand.StatusTypes status, BaseCommand lastCommand)
        {
            base.CommandEnded(status, lastCommand);
            if (lastCommand != null && lastCommand.Name != null && !lastCommand.Name.ToUpper().Contains("SELECT"))
            {
                EntManager.HasAutoSaveChanges = true;
                ResyncSymbolGroupInsertsRequired = true;
            }
            if (lastCommand != null)
            {
                if (lastCommand.Name == "ToggleSensorPatterns" ||
                    lastCommand.Name == "SensorPatternFOV" ||
                    lastCommand.Name == "SensorPatternRing" ||
                    lastCommand.Name == "ToggleProduct" ||
                    lastCommand.Name == "ToggleCadStyle" ||
                    lastCommand.Name == "ToggleLabel" ||
                    lastCommand.Name == "ToggleCatalogDisplay" ||
                    lastCommand.Name == "Place" ||
                    lastCommand.Name == "PlaceOrient" ||
                    lastCommand.Name == "Copy")
                {
                    SetSensorPatternUI();
                }
            }
            if (SmartRoomPanel != null)
            {
                SmartRoomPanel.CommandEndedUpdate();
            }
        }

        /// <summary>
        /// Reports every command as complete, and CanExecuteCommand below allows every command. The
        /// real checks happen inside ExecuteCommand.
        /// </summary>
        public override bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        public override bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        /// <summary>
        /// Undo snapshots of the given entities are LayoutMemento objects bound to this designer.
        /// </summary>
        public override Memento CreateMemento(ICollection<Entity> ents)
        {
            return new IXRARIX.ControlsDesigner.UndoRedo.LayoutMemento(ents, this);
        }

    }
}
