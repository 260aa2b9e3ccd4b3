/*
 * Hosts a native render window inside a WinForms UserControl that the designer creates, wires to
 * input events and parents to GLParent when it is activated, and unhooks, saves the camera for, or
 * disposes when it is deactivated or unloaded. Refreshes build one EntityChanges set from the
 * caller's added, updated and removed entities, widen it with the results of several label, zone,
 * connection and attribute sync passes, then take the affected entities out of the scene and put
 * them back. Errors raised by the render layer are logged and may lead to one teardown and rebuild
 * through ActivateDesigner. When a command ends and none is current, the finished command's marked
 * properties are saved into settings and a default command is started; SetSavedCmdProps writes
 * those values back onto a command by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using System.Windows.Forms;
using System.Drawing;
using IXRARIX.BaseDesigner.Information;
using Ent = IXRARIX.BaseDesigner.Drawing;
using Math = System.Math;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner.Commands;
using Room = IXRARIX.BaseDesigner.Drawing.Room;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : IXRARIX.BaseDesigner.BaseDesigner
    {
        /// <summary>
        /// Pushes snap, grid and filter state to the toolbar and render window, makes sure a live
        /// GL control is attached, then sizes the HUD containers; duringInitialGLStart is cleared
        /// only at the very end.
        /// </summary>
        public override void ActivateDesigner()
        {
            base.ActivateDesigner();

            // Settings are copied into the local fields only before the first refresh, so a later
            // reactivation keeps whatever the locals hold by then.
            if (!isFirstTimeRefreshed && Project.Project.Instance.settings != null)
            {
                LocalSnapSetting = Project.Project.Instance.settings.ObjectSnapSettings;
                LocalUseSnap = Project.Project.Instance.settings.UseObjectSnap;
                LocalSelectionFilter = Project.Project.Instance.settings.UseSelectionFilters;
                // A zero or negative increment in settings is ignored and the current local
                // increment stays.
                if (Project.Project.Instance.settings.GridSnapIncrement > 0)
                {
                    LocalGridSnapIncrement = Project.Project.Instance.settings.GridSnapIncrement;
                }
            }

            SetSnapBtns(LocalSnapSetting, LocalUseSnap);
            SetGridSnapIncrement(LocalGridSnapIncrement);
            // This runs before ActivateOpenGLWindow; when that method builds a new render window
            // it calls UpdateOpenGLSnapSettings again, so the new window also receives the snap
            // settings.
            UpdateOpenGLSnapSettings();
            if (Project.Project.Instance.settings != null)
                SetFilterBtns(Project.Project.Instance.settings.SelectionFilter,LocalSelectionFilter);
            ActivateOpenGLWindow();
            if (Project.Project.Instance.settings != null)
                ApplyDesignerSettings(Project.Project.Instance.settings);

            // Left and right containers are fixed to their sub-items' width, while the center only
            // gets a minimum, so it takes up the remaining space.
            contLeft.FixedSize = new Size(containerSubItemWidth(contLeft), 0);
            contRight.FixedSize = new Size(containerSubItemWidth(contRight), 0);
            contCenter.MinimumSize = new Size(containerSubItemWidth(contCenter), 0);

            ResizeHUD();
            // Until this line, any render error is treated in RenderWindow_OnError as a startup
            // failure, which shows the warning and blocks a restart.
            duringInitialGLStart = false;
        }

        /// <summary>
        /// Makes sure a GL host control exists whose handle matches ControlHandle, building a new
        /// control and render window when it does not, then reattaches it, restores the camera and
        /// starts the default command if none is running.
        /// </summary>
        protected void ActivateOpenGLWindow()
        {
            // Drawing stays suspended while the control and render window may be replaced; DrawOn
            // at the end turns it back on.
            DrawOff();

            // The render window is created on a specific native handle, so a control whose handle
            // no longer matches the recorded one is disposed, and the block below rebuilds both.
            if (IsOpenGLCtlValid() && OpenGLCtl.Handle != ControlHandle)
                OpenGLCtl.Dispose();

            if (!IsOpenGLCtlValid())
            {
                duringInitialGLStart = true;
                OpenGLCtl = new UserControl();
                UseAssemblies = true;

                // The handle is recorded so the next activation can detect a recreated handle
                // through the check above.
                ControlHandle = OpenGLCtl.Handle;

                // Cleared so the event handlers below are attached to the new control.
                initOpenGL = false;

                renderWindow?.Dispose();

                renderWindow = new Display.RenderWindow(
                    OpenGLCtl.Handle,
                    Project.Project.Instance.Properties.CommonApplicationPath,
                    AntiAliasLevel((int)Project.Project.Instance.settings.User.AntiAlias),
                    Project.Project.Instance.settings.User.GLDebugEnabled);

                UpdateOpenGLSnapSettings();

                //Event for OpenGL error handler
                SelmeVex.EvneZo.SendErrorToNet_Net.OnError -= RenderWindow_OnError;
                // Removing before adding keeps a single subscription however many times the window
                // is rebuilt, so one error runs the handler once.
                SelmeVex.EvneZo.SendErrorToNet_Net.OnError += RenderWindow_OnError;

                FlatShadedArrows = true;

                renderWindow.SetTriadDisplay(false);
            }

            // The control is re-added on each activation; with offsets it starts 20 px down and is
            // 58 px shorter, so a 800x600 parent gives bounds (0, 20, 800, 542).
            GLParent.Controls.Add(OpenGLCtl);
            if (IncludeOffsetsForOpenGLCtlBounds)
                OpenGLCtl.SetBounds(0, 20, GLParent.Width, GLParent.Height - 58);
            else
                OpenGLCtl.SetBounds(0, 0, GLParent.Width, GLParent.Height);

            // initOpenGL prevents attaching the handlers twice to the same control; UnhookEvents
            // clears it so a reactivation after deactivation attaches them again.
            if (!initOpenGL)
            {
                OpenGLCtl.Paint += OpenGLCtl_Paint;
                OpenGLCtl.Resize += OpenGLCtl_Resize;
                OpenGLCtl.MouseDown += OpenGLCtl_MouseDown;
                OpenGLCtl.MouseMove += OpenGLCtl_MouseMove;
                OpenGLCtl.MouseUp += OpenGLCtl_MouseUp;
                OpenGLCtl.MouseWheel += OpenGLCtl_MouseWheel;
                OpenGLCtl.KeyDown += OpenGLCtl_KeyDown;
                OpenGLCtl.KeyUp += OpenGLCtl_KeyUp;
                OpenGLCtl.MouseDoubleClick += HandleMouseDblClick;
                OpenGLCtl.MouseEnter += OpenGLCtl_MouseEnter;
                OpenGLCtl.MouseLeave += OpenGLCtl_MouseLeave;
                OpenGLCtl.KeyPress += OpenGLCtl_KeyPress;
                GLParent.Resize += OpenGLDesigner_Resize;
                initOpenGL = true;
            }

            if (!IsDisposed)
            {
                Visible = true;
            }
            // active gates the Paint and mouse handlers, which return early while it is false.
            active = true;
            renderWindow.Resize(OpenGLCtl.Width, OpenGLCtl.Height);
            HudColor = Color.Blue;
            // Restores the camera and extents saved by SaveLastCamera when the designer was last
            // deactivated.
            if (hasLastCamera)
            {
                renderWindow.View.Camera = lastCamera;
                renderWindow.View.ZoomExtents(lastExtents);
            }
            ClearBlockDefinitions();
            renderWindow.Picking.SetGeneration(true);
            // With a null lastCommand, CommandEnded skips saving and logging and only starts the
            // default command.
            if (currentCommand == null)
                CommandEnded(BaseCommand.StatusTypes.FinishedSuccessfully, null);
            DrawOn();
            Draw();
            // Focus is given so keyboard events reach the key handlers at once.
            OpenGLCtl.Focus();
        }

        /// <summary>
        /// Shows a fixed graphics-error message box, marshalling it onto the UI thread with Invoke
        /// when called from another thread, such as the render error callback.
        /// </summary>
        public void ShowOpenGLWarning()
        {
            string warning = "We detected that your current setup does not support openGL. " +
                   "\r\nPlease try the following steps before contacting support. " +
                 "\r\n\r\nNote: Visual Controls does not support being run on a virtual machine or via remote desktop." +
                 "\r\n\r\nSome docks or monitors connected via USB force a software display emulation that is not supported." +
                 "\r\n\r\nTry running on just your laptop, not connected to monitors or through a dock. " +
                 "\r\nIf it works on just your laptop, your dock is not compatible with running openGL." +
                 "\r\nCheck for updated display and dock drivers.";

            if (InvokeRequired)
            {
                Invoke((Action)(() => { UI.ShowMessageBox("Graphics Error", warning, MessageBoxButtons.OK, MessageBoxIcon.Error); }));
            }
            else
            {
                UI.ShowMessageBox("Graphics Error", warning, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Logs every render error on the UI thread, shows the warning for startup failures,
        /// returns for warning exceptions, and otherwise rebuilds the display once.
        /// </summary>
        private void RenderWindow_OnError(Exception ex)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => { UI.HandleError("Visual Display Exception", ex, "Display", currentCommand?.Name); }));
            }
            else
            {
                UI.HandleError("Visual Display Exception", ex, "Display", currentCommand?.Name);
            }

            bool attemptStart = true;
            // A startup exception, or any error raised while duringInitialGLStart is set, shows
            // the warning and disables the rebuild below.
            if (ex is SelmeVex.EvneZo.StartUpException || duringInitialGLStart)
            {
                attemptStart = false;
                ShowOpenGLWarning();
            }

            // Warning exceptions stop after logging, and after the warning if they arrived during
            // startup.
            if (ex is SelmeVex.EvneZo.WarningException)
                return;

            // Invoke needs a created handle; alreadyRestarted is set before the rebuild so that an
            // error raised during ActivateDesigner does not start a nested rebuild.
            if (attemptStart && IsHandleCreated && !alreadyRestarted)
            {
                alreadyRestarted = true;

                // UnhookEvents must run while OpenGLCtl is still set and also clears initOpenGL;
                // with the control and render window released, ActivateDesigner builds fresh ones
                // and RefreshDesigner puts all entities back into the new scene.
                Invoke((MethodInvoker)(() =>
                {
                    renderWindow.Dispose();
                    renderWindow = null;
                    UnhookEvents();
                    OpenGLCtl.Dispose();
                    OpenGLCtl = null;
                    renderWindow = null;
                    ActivateDesigner();
                    RefreshDesigner();
                }));
            }
        }

        /// <summary>
        /// Undoes each subscription made in ActivateOpenGLWindow, including the GLParent resize
        /// handler; it does nothing when the control is null.
        /// </summary>
        private void UnhookEvents()
        {
            if (OpenGLCtl != null)
            {
                OpenGLCtl.Paint -= OpenGLCtl_Paint;
                OpenGLCtl.Resize -= OpenGLCtl_Resize;
                OpenGLCtl.MouseDown -= OpenGLCtl_MouseDown;
                OpenGLCtl.MouseMove -= OpenGLCtl_MouseMove;
                OpenGLCtl.MouseUp -= OpenGLCtl_MouseUp;
                OpenGLCtl.MouseWheel -= OpenGLCtl_MouseWheel;
                OpenGLCtl.KeyDown -= OpenGLCtl_KeyDown;
                OpenGLCtl.KeyUp -= OpenGLCtl_KeyUp;
                OpenGLCtl.MouseDoubleClick -= HandleMouseDblClick;
                OpenGLCtl.MouseEnter -= OpenGLCtl_MouseEnter;
                OpenGLCtl.MouseLeave -= OpenGLCtl_MouseLeave;
                OpenGLCtl.KeyPress -= OpenGLCtl_KeyPress;
                GLParent.Resize -= OpenGLDesigner_Resize;
                initOpenGL = false;
            }
        }

        public void FocusGLControl()
        {
            if (OpenGLCtl != null && !OpenGLCtl.IsDisposed)
                OpenGLCtl.Focus();
        }

        /// <summary>
        /// Hides the system cursor when MouseDisplay is on (Cursor.Hide and Show are counted, so
        /// MouseLeave pairs with it), and if Shift is already held it flips ortho from the button
        /// state, as KeyDown does.
        /// </summary>
        private void OpenGLCtl_MouseEnter(object sender, EventArgs e)
        {
            if (MouseDisplay)
                Cursor.Hide();
            
            if (ModifierKeys == Keys.Shift)
                PointPickSnapOrtho = !btnOrthoOnOff.Checked;

        }

        /// <summary>
        /// Moves the render window's mouse location to (0,0), shows the cursor again, puts ortho
        /// back to the button state, calls HiLite(0) and redraws.
        /// </summary>
        private void OpenGLCtl_MouseLeave(object sender, EventArgs e)
        {
            if (!IsRenderWindowValid()) return;
            renderWindow.SetMouseLocation(new Display.Math.Vector2(0, 0));

            if (MouseDisplay)
                Cursor.Show();
            PointPickSnapOrtho = btnOrthoOnOff.Checked;
            HiLite(0);
            Draw();
        }

        /// <summary>
        /// With offsets the control here is also 16 px narrower, so a 800x600 parent gives bounds
        /// (0, 20, 784, 542).
        /// </summary>
        private void OpenGLDesigner_Resize(object sender, EventArgs e)
        {
            if (OpenGLCtl != null && GLParent != null)
            {
                if (IncludeOffsetsForOpenGLCtlBounds)
                    OpenGLCtl.SetBounds(0, 20, GLParent.Width - 16, GLParent.Height - 58);
                else
                    OpenGLCtl.SetBounds(0, 0, GLParent.Width, GLParent.Height);
            }

            ResizeHUD();
        }

        /// <summary>
        /// InvertGrays is reset before the base call; after it, the method returns if there is no
        /// render window, because the remaining steps push colors, grid and anti-alias values into
        /// it.
        /// </summary>
        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            InvertGrays = false;
            base.ApplyDesignerSettings(settings);

            if (!IsRenderWindowValid()) return;


            BackgroundColor = settings.User.DesignerBackColor;
            SelectionColor = settings.User.SelectionColor;
            QuickSelectionColor(settings.User.HighlightColor);

            HudColor = settings.User.OsnapColor;
            GridColor(settings.User.DesignerGridColor);
            GridType(settings.User.DesignerGridStyle);
            GridOrigin(settings.User.ShowColoredOrigins);
            AntiAliasLevel((int)settings.User.AntiAlias);
            settings.ThemeControl(btnSnapGrid);


            // Each zoom button's tooltip is looked up in the shortcut table by its
            // CommandParameter text.
            btnZoomAll.Tooltip = settings.ShortCuts.SetToolTip(btnZoomAll.CommandParameter.ToString());
            btnZoomExtents.Tooltip = settings.ShortCuts.SetToolTip(btnZoomExtents.CommandParameter.ToString());
            btnZoomIn.Tooltip = settings.ShortCuts.SetToolTip(btnZoomIn.CommandParameter.ToString());
            btnZoomOut.Tooltip = settings.ShortCuts.SetToolTip(btnZoomOut.CommandParameter.ToString());
        }

        /// <summary>
        /// Passing three nulls means no explicit changes, so only the sync passes inside the full
        /// overload decide what is redrawn.
        /// </summary>
        public override void RefreshDesigner()
        {
            if (IsRenderWindowValid())
            {
                RefreshDesigner(null, null, null);
            }
        }

        /// <summary>
        /// Collects explicit changes, expands instance wrappers, adds the results of the sync
        /// managers, removes then re-adds every changed entity in the scene, restores a Select
        /// command's selection, and draws.
        /// </summary>
        public override void RefreshDesigner(Entity[] added, Entity[] updated, Entity[] removed)
        {
            if (IsRenderWindowValid())
            {
                // The selection is cleared because changed entities are taken out of and put back
                // into the scene; for a Select command it is restored near the end.
                SelectedClear();

                //start with anything added, modified or removed and then let sync fill the rest of our lists in
                EntityChanges entityChanges = new EntityChanges();
                entityChanges.ShiftRepeatsToModified = false;
                entityChanges.AddedEnts(added);
                entityChanges.ModifiedEnts(updated);
                entityChanges.RemovedEnts(removed);

                // For wrapper entries the wrapped entity is marked modified too; for an
                // InstanceInfo its symbol is flagged to be rebuilt first.
                if (updated != null)
                {
                    foreach (var ent in updated)
                    {
                        if (ent is InstanceInfo)
                        {
                            InstanceInfo inf = (InstanceInfo)ent;
                            inf.Ent.refreshSymbol = true;
                            entityChanges.ModifiedEnt(inf.Ent);
                        }
                        else if (ent is BaseInstanceInfo)
                        {
                            BaseInstanceInfo inf = (BaseInstanceInfo)ent;
                            entityChanges.ModifiedEnt(inf.Ent);

                            if (ent is ProdGroupInstanceInfo prodGroup)
                            {
                                // For a product group the inner entity and its text are both
                                // refreshed, but each is added here only when the caller did not
                                // already pass it.
                                if (!updated.Contains(prodGroup.Ent))
                                {
                                    //this ensures that if one is called out by name, we update both - we can skip modes, props will handle updates
                                    entityChanges.ModifiedEnt(prodGroup.Ent);
                                }
                                if (!updated.Contains(prodGroup.aTxt))
                                {
                                    //this ensures that if one is called out by name, we update both - we can skip modes, props will handle updates
                                    entityChanges.ModifiedEnt(prodGroup.aTxt);
                                }
                            }
                        }
                        else
                        {
                            entityChanges.ModifiedEnt(ent);
                        }
                    }
                }

                

                //update the attributes which also unanchor zone only ents
                var attribChanges = EntManager.SyncAttributesOnRefreshFlag(false);

                //update the sensor patterns - they're set up like attributes
                var sensorPattChanges = EntManager.SensorPatternMgr.UpdatePatterns(attribChanges.Modified);
                // Each of these managers returns its own change set for this designer; they are
                // merged only after the room lookup below.
                var zoneManagerChanges = Project.Project.Instance.ZoneManager.SyncZonesOutlineEnts(DesignerID);
                var connChanges = Project.Project.Instance.Connections.SyncBridgeTags(DesignerID);
                // Room and phase labels receive the caller's array as given, which may be null and
                // may still hold wrappers.
                var roomLabelChanges = EntManager.RoomLabels.SyncLabels(updated);
                var phaseLabelChanges = Project.Project.Instance.PhaseManager.SyncLabels(DesignerID, updated);


                // Rooms are found from the changes gathered so far, the explicit entries and
                // instance expansions, not from the sync results, which are merged on the next
                // lines.
                foreach (var room in EntManager.UpdateRoomsLookup(entityChanges.AllChanges.ToList()))
                {
                    entityChanges.ModifiedEnt(room);
                }

                entityChanges.Combine(sensorPattChanges);
                entityChanges.Combine(zoneManagerChanges);
                entityChanges.Combine(attribChanges);
                entityChanges.Combine(connChanges);             
                entityChanges.Combine(roomLabelChanges);
                entityChanges.Combine(phaseLabelChanges);


                bool updatedContainsProdOrWire = false;
                if (updated != null)
                {
                    // From here on, updated holds the unwrapped entities, so endpoint and
                    // wire-length updates see the actual inserts and texts rather than their
                    // wrappers.
                    updated = GetWrappedEntities(updated);
                    updatedContainsProdOrWire = ProductsOrWiresInUpdate(updated);
                }

                // Endpoints are recomputed only when a product insert or a connected wire text was
                // updated.
                if (updatedContainsProdOrWire)
                {
                    //this handles the wire endpoints ballooning when products move
                    var connEndChanges = Project.Project.Instance.Connections.UpdateConnectionEndPoints(DesignerID, updated);
                    entityChanges.ModifiedEnts(connEndChanges);
                }                

                var wireLenChanges = EntManager.WireLengthLabels.SyncLabels(updated);
                entityChanges.Combine(wireLenChanges);

                // Product zone labels are synced only while that display option is on.
                if (EntManager.ShowProductZoneLabels)
                {
                    EntityChanges productZoneLabelChanges = Project.Project.Instance.ZoneManager.SyncZonesProductLabels(DesignerID);
                    entityChanges.Combine(productZoneLabelChanges);
                }

                // Modified entities are in both combined sets, so each is taken out of the scene
                // here and put back with its new state below.
                if (entityChanges.CombinedRemovedModified != null)
                    SceneRemove(entityChanges.CombinedRemovedModified);


                if (entityChanges.CombinedModifiedAdded != null)
                    SceneAdd(entityChanges.CombinedModifiedAdded);

                if (currentCommand is Select && updated != null)
                {
                    //HACK need all affected entities to become selected again for selection to panel to work
                    SelectedAdd(currentCommand.selectedEntities);
                }

                // The layers panel is refreshed from the entity manager's layers on every refresh.
                if (LayersPanel != null)
                    LayersPanel.UpdateLayers(EntManager.Layers);
                Draw();
            }
        }


        /// <summary>
        /// Returns true at the first ProductInsert, or the first Text implementing IConnectable
        /// with a positive ConnectionID; an IConnectable entity is judged only by that test, and
        /// null input gives false.
        /// </summary>
        private bool ProductsOrWiresInUpdate(IEnumerable<Entity> entities)
        {
            if (entities == null) return false;
            foreach (Entity ent in entities)
            {
                if (ent is IConnectable)
                {
                    if (((IConnectable)ent).ConnectionID > 0 && ent is Text)
                    {
                        return true;   //for wire tags
                    }
                }
                else if (ent is ProductInsert)
                {
                    return true;      //for products
                }
            }
            return false;
        }

        //https://stackoverflow.com/a/8511501
        private bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant)
        {
            // IsSubclassOf excludes the type itself, so the equality check makes an exact
            // BaseInstanceInfo match too.
            return potentialDescendant.IsSubclassOf(potentialBase) || potentialDescendant == potentialBase;
        }

        /// <summary>
        /// Returns null for null input; otherwise keeps order and length, replacing each
        /// BaseInstanceInfo or subtype by its GetEntity() result, so [wrapper of A, B] becomes [A,
        /// B].
        /// </summary>
        private BaseDesigner.Drawing.Entity[] GetWrappedEntities(IEnumerable<Entity> entities)
        {
            if (entities == null) return null;

            List<Entity> wrappedEnts = new List<Entity>();
            foreach (var ent in entities)
            {
                if (IsSameOrSubclass(typeof(BaseInstanceInfo), ent.GetType()))
                {
                    BaseInstanceInfo info = ent as BaseInstanceInfo;
                    wrappedEnts.Add(info.GetEntity());
                }
                else
                    wrappedEnts.Add(ent);
            }

            return wrappedEnts.ToArray();
        }

        /// <summary>
        /// Applies only the caller's changes to the scene, with no sync passes, and draws before
        /// restoring a Select command's selection.
        /// </summary>
        public override void LayerStateChanged(BaseDesigner.Drawing.Entity[] added, BaseDesigner.Drawing.Entity[] updated, BaseDesigner.Drawing.Entity[] removed)
        {
            if (IsRenderWindowValid())
            {

                SelectedClear();
                EntityChanges entityChanges = new EntityChanges();
                entityChanges.ShiftRepeatsToModified = false;
                entityChanges.AddedEnts(added);
                entityChanges.ModifiedEnts(updated);
                entityChanges.RemovedEnts(removed);


                if (entityChanges.CombinedRemovedModified != null)
                    SceneRemove(entityChanges.CombinedRemovedModified);


                if (entityChanges.CombinedModifiedAdded != null)
                    SceneAdd(entityChanges.CombinedModifiedAdded);

                Draw();

                if (currentCommand is Select && updated != null)
                {
                    //HACK need all affected entities to become selected again for selection to panel to work
                    SelectedAdd(currentCommand.selectedEntities);
                }
            }
        }

        /// <summary>
        /// The preview is ended before the base deactivation; the camera is saved only for an
        /// active designer with a render window that is not closing, and the render window itself
        /// is kept for reuse.
        /// </summary>
        public override void DeActivateDesigner()
        {
            PreviewEnd();
            base.DeActivateDesigner();
            if (active && IsRenderWindowValid() && !isClosing)
            {
                SaveLastCamera();
            }

            ViewManager?.DesignerDeactivated();
            UnhookEvents();

            active = false;
        }

        /// <summary>
        /// Stores the current camera and extents and sets hasLastCamera, so the next
        /// ActivateOpenGLWindow restores this view.
        /// </summary>
        public void SaveLastCamera()
        {
            if (renderWindow != null)
            {
                SaveCamera();
                hasLastCamera = true;
                lastCamera = renderWindow.View.Camera;
                lastExtents = renderWindow.Extents;
            }
        }

        /// <summary>
        /// The control is always removed from GLParent, but the render window is disposed only when
        /// KillOpenGLThread is set, and the flag is then cleared so it acts once.
        /// </summary>
        public override void UnloadDesigner()
        {
            base.UnloadDesigner();
            active = false;
            GLParent.Controls.Remove(OpenGLCtl);
            if (Project.Project.Instance.KillOpenGLThread)
            {
                renderWindow.Picking.SetGeneration(false);
                renderWindow?.Dispose();
                renderWindow = null;
                Project.Project.Instance.KillOpenGLThread = false;
            }
        }

        /// <summary>
        /// Returns null without a render window; otherwise it renders on the given background,
        /// white by default, then restores the designer's previous background.
        /// </summary>
        public override Bitmap GetImageFromEntities(int width, int height, List<Entity> dbEntities, Color? background = null)
        {
            if (!IsRenderWindowValid()) return null;

            Color bgcolor = Color.FromArgb(255, 255, 255);
            if (background != null)
                bgcolor = background.Value;
            var originalBackColor = BackgroundColor;
            BackgroundColor = bgcolor;
            var img = DrawEntities2Bitmap(width, height, dbEntities);
            BackgroundColor = originalBackColor;
            return img;
        }

        /// <summary>
        /// Needs a live render window, since renderWindow is used without a null check.
        /// </summary>
        public void SetActivePicking(bool active)
        {
            renderWindow.Picking.SetGeneration(active);
        }

        #region unused_interface_methods

        /// <summary>
        /// These command-interface overrides ignore their arguments: ExecuteCommand reports false,
        /// while ExecuteCommandComplete and CanExecuteCommand report true.
        /// </summary>
        public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return false;
        }

        public void ToggleSnaps()
        {
            // cheat by calling the same event listener as the button. It creates a fake null object.
            btnSnapOnOff_Click(null, null);

        }

        public override bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        public override bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Does nothing while a command is current; otherwise it records and logs the finished
        /// command when it is not the default, then starts a new default command.
        /// </summary>
        public override void CommandEnded(BaseCommand.StatusTypes status, BaseCommand lastCommand)
        {
            // only restart select command if start command wasn't fired
            if (currentCommand == null)
            {

                // The default command is never stored for right-click repeat, saved or logged;
                // names are compared ignoring case.
                if (lastCommand != null && 
                   !string.Equals(lastCommand.Name, GetDefaultCmdName(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (lastCommand.CanBeRepeatedWithRightClick)
                        LastCommand = lastCommand;

                    // The saved values are stored under the command name, replacing earlier ones,
                    // and SetSavedCmdProps reads them back under the same key.
                    Project.Project.Instance.settings.SavedCommandProps[lastCommand.Name] = ReadCmdProps(lastCommand);

                    if (!String.IsNullOrEmpty(lastCommand.Name) &&
                         status == BaseCommand.StatusTypes.FinishedSuccessfully)
                        UI.AddLogEntry("", lastCommand.Name);

                    // StatusBarName is preferred; if it is blank and Name is not, the upper-cased
                    // Name is used, so a Name of "move" logs "MOVE"; only a null result skips the
                    // entry.
                    var cmdName = lastCommand.StatusBarName;
                    if (string.IsNullOrWhiteSpace(lastCommand.StatusBarName) && !string.IsNullOrWhiteSpace(lastCommand.Name))
                        cmdName = lastCommand.Name.ToUpper();

                    if (cmdName != null)
                        UI.AppCenterAddLogEntry(cmdName, "Command Finished");
                }

                // The handler is attached before Start so status changes raised during Start are
                // seen.
                currentCommand = CMDController.GetCMDByName(GetDefaultCmdName());
                currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;

                currentCommand.Start();
            }
        }

        /// <summary>
        /// Returns "ShowSyncChanges" only when ShowSyncChanges is on and the last sync reports
        /// changes; a null anywhere in that chain counts as no changes and gives "Select".
        /// </summary>
        private string GetDefaultCmdName()
        {
            if(ShowSyncChanges)
            {
                bool hasChanges = Project.Project.Instance?.LastSync?.ChangeSummary?.HasChanges() ?? false;
                if (hasChanges)
                    return "ShowSyncChanges";
            }            

            return "Select";
        }

        // not sure if using reflection is really needed - you can't cast Window to WindowBaseCommand because the
        // class declaration is by itself

        public Dictionary<string, object> ReadCmdProps(BaseCommand cmd)
        {
            // Reads each public instance property that has [Browsable(true)] and can be read, or
            // whose Category is "SavedIxnotia"; a property with no Browsable attribute is taken
            // only through the category test.
            var savedProps = new Dictionary<string, object>();
            foreach (var prop in cmd.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).ToList())
            {
                if (prop.CanRead && prop.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), false).Contains(System.ComponentModel.BrowsableAttribute.Yes))
                    savedProps[prop.Name] = prop.GetValue(cmd, null);

                foreach (var attribute in prop.GetCustomAttributes(typeof(System.ComponentModel.CategoryAttribute), false))
                    if (((System.ComponentModel.CategoryAttribute)attribute).Category == "SavedIxnotia")
                        savedProps[prop.Name] = prop.GetValue(cmd, null);
            }
            return savedProps;
        }

        /// <summary>
        /// For each saved name it picks the property declared on the runtime type when a hidden
        /// base property has the same name, otherwise the first match; First throws if no property
        /// has that name.
        /// </summary>
        protected override void SetSavedCmdProps(BaseCommand cmd)
        {
            if (Project.Project.Instance.settings.SavedCommandProps.ContainsKey(cmd.Name))
                foreach (var pi in Project.Project.Instance.settings.SavedCommandProps[cmd.Name])
                {
                    var type = cmd.GetType();
                    IEnumerable<System.Reflection.PropertyInfo> properties = type.GetProperties().Where(x => x.Name == pi.Key);
                    (properties.FirstOrDefault(x => x.DeclaringType == type) 
                        ?? properties.First()).SetValue(cmd, pi.Value);
                }
        }

        /// <summary>
        /// Only replaces the reference; it neither starts the command nor subscribes to its status
        /// event.
        /// </summary>
        public void SetCurrentCommand(BaseCommand command)
        {
            currentCommand = command;
        }

        /// <summary>
        /// Keeps the render viewport the same size as the control and redraws.
        /// </summary>
        private void OpenGLCtl_Resize(object sender, EventArgs e)
        {
            if (!IsRenderWindowValid()) return;
            renderWindow.Resize(OpenGLCtl.Width, OpenGLCtl.Height);
            Draw();
        }

        /// <summary>
        /// Painting is skipped while inactive or without a render window.
        /// </summary>
        private void OpenGLCtl_Paint(object sender, PaintEventArgs e)
        {
            if (!active || !IsRenderWindowValid()) return;
            Draw();
        }

        /// <summary>
        /// Releasing Shift puts ortho back to the toolbar button's state, undoing the flip made on
        /// KeyDown.
        /// </summary>
        private void OpenGLCtl_KeyUp(object sender, KeyEventArgs e)
        {
            if (!IsRenderWindowValid()) return;
            HandleKeyUp(e);

            if (e.KeyCode == Keys.ShiftKey)
                PointPickSnapOrtho = btnOrthoOnOff.Checked ? true : false;
        }

        /// <summary>
        /// Passed on without checking for a render window, unlike the other key handlers.
        /// </summary>
        private void OpenGLCtl_KeyPress(object sender, KeyPressEventArgs e)
        {
            HandleKeyPress(e);
        }

        /// <summary>
        /// A view-only shortcut command starts at once and returns, bypassing HandleKeyDown and the
        /// Shift and Escape handling below.
        /// </summary>
        private void OpenGLCtl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsRenderWindowValid()) return;

            BaseCommand cmdByShortcut = CMDController.GetCMDByShortCut(e);
            if (cmdByShortcut != null && cmdByShortcut.ViewOnly)
            {
                cmdByShortcut.FocusOpenGLStartCheck();
                cmdByShortcut.Start();
                return;
            }

            HandleKeyDown(e);

            switch (e.KeyCode)
            {
                case Keys.ShiftKey:
                    PointPickSnapOrtho = !btnOrthoOnOff.Checked;
                    break;
                // Escape clears the selection, leaves any mouse mode, ends the preview and
                // redraws.
                case Keys.Escape:
                    SelectedClear();
                    dynamicMouse = MouseMode.OFF;
                    PreviewEnd();
                    Draw();
                    break;
            }
        }

        /// <summary>
        /// While a mouse mode other than OFF is running, release only redraws; otherwise it goes to
        /// HandleMouseUp, and the mode and rotate-about-point flag are reset either way.
        /// </summary>
        private void OpenGLCtl_MouseUp(object sender, MouseEventArgs e)
        {
            if (!active || !IsRenderWindowValid()) return;

            if (dynamicMouse != MouseMode.OFF)
            {
                Draw();
            }
            else
            {
                HandleMouseUp(e);
            }
            dynamicMouse = MouseMode.OFF;
            rotateAboutPoint = false;
        }

        /// <summary>
        /// lastMouse is updated after HandleMouseDown, so that handler still sees the previous
        /// stored position.
        /// </summary>
        private void OpenGLCtl_MouseDown(object sender, MouseEventArgs e)
        {
            if (!active || !IsRenderWindowValid()) return;

            HandleMouseDown(e);

            lastMouse.X = e.X;
            lastMouse.Y = e.Y;
        }
    }
}
