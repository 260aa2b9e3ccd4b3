/*
 * Implements the designer's default selection command. Picked or programmatically supplied
 * entities land in selectedEntities, and StepCompleted is the hub that removes duplicates, mirrors
 * the set into the designer highlight, property panel and comments pane, and hands control to
 * SplineEdit, TextEdit, TextResize, Move, Erase, Copy, PlaceImage or ImportCAD when the selection
 * or input calls for it. Key handling adds selection expansions (similar items, same product, same
 * layer, all visible), connection-tree walking and clipboard copy/paste. A left press records a
 * drag candidate that becomes a Move once the mouse travels more than 5 pixels. In the audit view,
 * two WinForms timers show a hover tooltip panel placed clear of a product's wires and kept inside
 * the designer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner.Properties;
using IXRARIX.Project;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using ViewModifier = IXRARIX.BaseDesigner.ViewModifier;
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;
    /// <summary>
    /// Selections accumulate in the base class's selectedEntities across clicks; the repeat step is
    /// built around the pick step so later clicks keep adding to the same set.
    /// </summary>
    public class Select : baseOpenGLCommand
    {
        /// <summary>
        /// Both steps are created once in DefineSteps, and StepCompleted rewrites their hint text
        /// with the current selection count.
        /// </summary>
        private SelectionStep pick;
        private RepeatStep repeat;

        /// <summary>
        /// When false, StepCompleted leaves the side panel on its current tab instead of switching
        /// to Properties. Only QuickSelect changes it, and the value stays in effect for every
        /// later completion until QuickSelect is called again.
        /// </summary>
        private bool ActivatePropertiesTab = true;

        /// <summary>
        /// Read only in Start; when true, NumberNodes' depth labels are drawn as preview entities.
        /// </summary>
        private bool showDebugNodeDepth;

        /// <summary>
        /// Drag-to-move state. A left press over a pickable entity sets couldMove, the screen pixel
        /// position (Z = 0) in couldMovePt, the picked point data in couldMoveStart and the entity
        /// plus its group in couldMoveEnt; a left mouse up clears couldMove, so a release before
        /// the 5-pixel threshold is a plain click.
        /// </summary>
        private bool couldMove;
        private OpenGLDesigner.PickPointData couldMoveStart;
        private Vector3 couldMovePt;
        private HashSet<Entity> couldMoveEnt;

        /// <summary>
        /// The tooltip form currently on screen, or null. Any mouse up closes it, and leaving the
        /// audit view closes it too.
        /// </summary>
        private frmAuditTooltip auditPanel;
        /// <summary>
        /// Entity waiting for the open timer to fire; reset to the open panel's entity, or 0, when
        /// the cursor moves before the delay ends.
        /// </summary>
        private int previousAuditEntID;
        /// <summary>
        /// Both timers are created lazily on the first move in the audit view and are dropped when
        /// the view changes: 500 ms hover delay before opening, and 250 ms polling that decides
        /// when to close.
        /// </summary>
        private Timer auditOpenTimer;
        private Timer auditCloseTimer;
        /// <summary>
        /// Screen position used to tell whether the cursor has rested since the last check; both
        /// timer handlers compare it with Cursor.Position.
        /// </summary>
        private Point lastMouseLocation;
        /// <summary>
        /// Two-stage close flag: the first close-timer tick that sees the cursor moving away arms
        /// it, and a second one closes the panel.
        /// </summary>
        private bool readyToClose;

        /// <summary>
        /// The single ProductInsert that was selected before toggleBlock expanded the selection to
        /// all its copies, so a second toggle can restore it. A left or middle mouse up clears it.
        /// </summary>
        ProductInsert sourceProduct;

        /// <summary>
        /// StatusBarName is set before DefineSteps because the step hints interpolate it when they
        /// are built.
        /// </summary>
        public Select(OpenGLDesigner designer) : base(designer)
        {
            _id = 9;
            _name = "Select";
            _shortcutKey = "s";
            _canOverride = true;
            StatusBarName = "SELECT";
            focusOpenGLStart = false;
            DefineSteps();
            ChainSelection = true;
            designer.UI.RaiseUIStatus1SetPriority(AppUIController.Priority.Default);
        }

        /// <summary>
        /// Buttons have three states: one ProductInsert selected gives select-all plus walk up and
        /// walk down; an expanded selection (sourceProduct set) gives only a back button; anything
        /// else gives none. The select-all and back buttons share the "blocktoggle" key, and
        /// toggleBlock picks the direction from the selection count.
        /// </summary>
        private void SetCommandBtns()
        {
            if (OGdesigner.PropertyPanel == null)
                return;

            if (selectedEntities.Count == 1 && selectedEntities.FirstOrDefault() is ProductInsert)
            {
                CommandButton1 = new(Resources.all, $"Left-click to select all of that product type (Space)", "blocktoggle",
                        CommandButton.commandButtonActions.Click, this);

                CommandButton2 = new(Resources.up, $"Walk up connection path", "walkup",
                        CommandButton.commandButtonActions.Click, this);

                CommandButton3 = new(Resources.down, $"Walk down connection path", "walkdown",
                        CommandButton.commandButtonActions.Click, this);

                OGdesigner.PropertyPanel.SetCommandProperties(this, true);
            }
            else if (sourceProduct != null)
            {
                CommandButton1 = new(Resources.single, $"Back to Original", "blocktoggle",
                        CommandButton.commandButtonActions.Click, this);

                CommandButton2 = null;

                CommandButton3 = null;

                OGdesigner.PropertyPanel.SetCommandProperties(this, true);
            }
            else
            {
                CommandButton1 = null;

                CommandButton2 = null;

                CommandButton3 = null;

                OGdesigner.PropertyPanel.SetCommandProperties(this, false);
            }
        }

        /// <summary>
        /// Routes buttons to the same helpers the keyboard uses: Space for blocktoggle, PageUp for
        /// walkup, PageDown for walkdown.
        /// </summary>
        public override void CommandButtonClicked(CommandButton button)
        {
            base.CommandButtonClicked(button);
            if (button.Key == "blocktoggle")
            {
                toggleBlock();
            }
            else if (button.Key == "walkup")
            {
                walkUp();
            }
            else if (button.Key == "walkdown")
            {
                walkDown();
            }
        }

        /// <summary>
        /// Creates the objects that represent the steps of this command along with defining 
        /// the initial step.
        /// </summary>
        private void DefineSteps()
        {
            this.pick = new SelectionStep(this, BaseCommand.StatusTypes.Step, $"{StatusBarName} - Left-click to select objects", "Select");
            // The doubled braces survive string interpolation as a literal {0} placeholder in the
            // repeat step's hint format.
            this.repeat = new RepeatStep(this.pick, this, BaseCommand.StatusTypes.Step, $"{{0}} - Left-click to select more objects", StatusBarName);

            this.steps = new List<OperationStep>
            {
                this.pick,
                this.repeat,
            };

            this.currentStep = this.pick;
        }

        /// <summary>
        /// This is called when the preview is complete and a new point has been added.
        /// </summary>
        protected override void StepCompleted()
        {
            // Removes duplicates by entity ID rather than by object reference, so two Entity
            // objects carrying the same ID collapse to one. For example, a set holding two objects
            // with ID 7 and one with ID 9 becomes two entities.
            Dictionary<int, Entity> uniqueSelected = new Dictionary<int, Entity>();
            foreach (Entity ent in selectedEntities)
            {
                uniqueSelected[ent.ID] = ent;
            }
            selectedEntities = uniqueSelected.Values.ToHashSet();

            // Clearing before adding makes the designer highlight match the deduplicated set
            // exactly, including removals.
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();

            // Buttons are refreshed before any hand-off below, so they reflect the new selection
            // even if another command takes over.
            this.SetCommandBtns();
            if (selectedEntities.Count > 0)
            {
                if (OGdesigner.PropertyPanel != null)
                {
                    // GetInfo can return null; the panel then falls back to the raw entities.
                    BaseInstanceInfo[] data = BaseInstanceInfo.GetInfo(Project.Project.Instance, OGdesigner.EntManager, designer.DesignerID, selectedEntities);
                    if (data != null)
                    {
                        OGdesigner.PropertyPanel.SetEntityProperties(data);
                    }
                    else
                    {
                        OGdesigner.PropertyPanel.SetEntityProperties(selectedEntities.ToArray());
                    }
                }

                if (selectedEntities.Count == 1)
                {
                    // For a single room, the comments pane gets the room and every product inside
                    // it, with the room's Guid passed as the second argument.
                    if (selectedEntities.First() is Room room)
                    {
                        List<Guid> guids = OGdesigner.EntManager.GetRoomProducts(room).Select(x => x.Guid).ToList();
                        guids.Add(room.Guid);
                        Project.Project.Instance.UI.RaiseShowComments(guids, room.Guid);
                    }
                    else
                        Project.Project.Instance.UI.RaiseShowComments(selectedEntities.Select(x => x.Guid));
                }
                else
                    Project.Project.Instance.UI.RaiseShowComments(selectedEntities.Select(x => x.Guid));

                // A lone spline ends this command and switches straight to SplineEdit, already in
                // move mode. The early return skips the side-panel and hint updates, because
                // Select is no longer the current command.
                if (selectedEntities.FirstOrDefault() is Spline && selectedEntities.Count == 1)
                {
                    SplineEdit temp = new(OGdesigner);
                    RaiseCommandStatusChanged(StatusTypes.Complete, $"{StatusBarName} - Command Finished");
                    OGdesigner.SelectedClear();
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    temp.selectedEntities.Add(selectedEntities.First());
                    OGdesigner.SetCurrentCommand(temp);
                    temp.QuickMove();
                    return;
                }
                else if (selectedEntities.Count == 1)
                {
                    if (selectedEntities.FirstOrDefault() is Text text)
                    {
                        // Text not attached to a connection (ConnectionID 0 or less) opens
                        // TextEdit; attached text opens TextResize. Unlike the spline case there
                        // is no return, so the side-panel and hint updates below still run on this
                        // instance.
                        if (text.ConnectionID <= 0)
                        {
                            TextEdit temp = new(OGdesigner);
                            OGdesigner.SelectedClear();
                            temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                            temp.selectedEntities.Add(selectedEntities.First());
                            temp.QuickEdit();
                            OGdesigner.SetCurrentCommand(temp);
                        }
                        else
                        {
                            TextResize temp = new(OGdesigner);
                            OGdesigner.SelectedClear();
                            temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                            temp.selectedEntities.Add(selectedEntities.First());
                            temp.QuickEdit();
                            OGdesigner.SetCurrentCommand(temp);
                        }
                    }
                    else if (selectedEntities.First() is Room room && designer.SmartRoomPanel != null)
                    {
                        // A single room selection is also pushed to the smart room panel, when
                        // that panel exists.
                        designer.SmartRoomPanel.SelectedRoom(room);
                    }
                }
            }

            // selectionCount comes from the base class. An empty selection reloads the side panel
            // and clears the comments pane.
            if (selectionCount == 0)
            {
                OGdesigner.UI.RaiseUILoadSidePanelSelected(true);
                Project.Project.Instance.UI.RaiseShowComments(new Guid[0]);
            }
            else if (selectionCount > 0 && ActivatePropertiesTab)
            {
                OGdesigner.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Properties);
            }

            this.pick.windowSelection = false;
            // For example, with three entities selected the hint reads "SELECT - 3 object(s)
            // selected - Press Control + left-click to deselect an object".
            this.pick.hint = this.repeat.hint = $"{StatusBarName} - {selectedEntities.Count()} object(s) selected - Press Control + left-click to deselect an object";
        }

        /// <summary>
        /// Completion handler for the basepoint step started by Ctrl+Shift+C. It copies the
        /// selection with the picked location, and whether or not a point arrived it ends the
        /// preview and returns to the pick step.
        /// </summary>
        private void CopyBasepoint_StepCompleted(object sender, EventArgs e)
        {
            if (sender is BasepointStep copyBasepoint)
            {
                Project.Project.Instance.CopyPasteMgr.AddToClipboard(designer.DesignerID, selectedEntities.ToArray(), copyBasepoint.Location, true);
                this.RaiseCommandStatusChanged(StatusTypes.Message, $"{StatusBarName} - Clipboard basepoint set");
            }

            this.OGdesigner.PreviewEnd();
            this.currentStep = this.pick;
        }

        /// <summary>
        /// Puts the command back at its first step with an empty selection, an empty highlight and
        /// no preview entities.
        /// </summary>
        private void Reset()
        {
            this.stepID = 0;

            this.previewEntities = null;

            this.pick.Complete = false;

            this.OGdesigner.SelectedClear();

            this.selectedEntities.Clear();

            this.currentStep = this.pick;
        }

        /// <summary>
        /// Entry point for code outside this command. It makes this the current command first, so
        /// StepCompleted's hand-offs and later input reach this instance. A null collection just
        /// clears the selection.
        /// </summary>
        public void QuickSelect(ICollection<Entity> select, bool activateTab = true)
        {
            OGdesigner.SetCurrentCommand(this);
            selectedEntities.Clear();
            if (select != null)
                foreach (Entity ent in select)
                {
                    selectedEntities.Add(ent);
                }
            ActivatePropertiesTab = activateTab;
            this.StepCompleted();
        }

        /// <summary>
        /// Selects the list, then zooms. Several entities zoom to the bounds of all polyline
        /// vertices and other basepoints, padded by 4 in width and length. A single product zooms
        /// to its bounds scaled by 8 around the basepoint, and any other single entity to its
        /// bounds scaled by 3. Zero-width or zero-length single bounds cause no zoom.
        /// </summary>
        public void QuickSelectZoom(List<Entity> select)
        {
            QuickSelect(select, true);
            if (select.Count > 1)
            {
                List<Vector3> vertices = new();
                foreach (Entity entity in select)
                {
                    if (entity is Polyline polyline)
                    {
                        vertices.AddRange(polyline.Vertices);
                    }
                    else
                        vertices.Add(entity.GetBasepoint());
                }

                // A temporary polyline with ID -1 is built only to compute the bounding rectangle
                // of the collected points.
                BaseDesigner.Drawing.Rectangle rect = new Polyline(-1, vertices.ToArray()).GetBounds();
                if (rect != null)
                {
                    rect.Width += 4;
                    rect.Length += 4;
                    OGdesigner.ZoomRectangle(rect);
                }
            }
            else if (select.Count > 0)
            {
                if (select[0] is ProductInsert insert)
                {
                    BaseDesigner.Drawing.Rectangle rect = insert.GetBounds(false);
                    if (rect != null)
                    {
                        if (rect.Width > 0 && rect.Length > 0)
                        {
                            rect.Scale(rect.Basepoint, 8, 8);
                            OGdesigner.ZoomRectangle(rect);
                        }
                    }
                }
                else
                {
                    BaseDesigner.Drawing.Rectangle rect = new BlockDefinition(-1, select.ToArray()).GetBounds();
                    if (rect != null)
                        if (rect.Width > 0 && rect.Length > 0)
                        {
                            rect.Scale(rect.Basepoint, 3, 3);
                            OGdesigner.ZoomRectangle(rect);
                        }
                }
            }
        }

        /// <summary>
        /// Any key branch that does not return early falls through to base.HandleKeyDown at the
        /// end.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Delete or Backspace first shows an optional warning for installed devices. Any
            // answer other than Yes consumes the key and keeps the selection; otherwise the Erase
            // command takes over and erases the whole selection.
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                if (selectedEntities != null && selectedEntities.Count() > 0)
                {
                    if (Project.Project.Instance.settings.User.ShowInstalledDeviceDeletionWarning && frmDeletionWarningPopup.NeedWarning(selectedEntities.OfType<ProductInsert>()))
                    {
                        using frmDeletionWarningPopup popup = new();
                        if (popup.ShowDialog() != DialogResult.Yes)
                        {
                            return true;
                        }
                    }

                    Erase temp = new(OGdesigner);
                    OGdesigner.SelectedClear();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(temp);
                    temp.QuickErase(selectedEntities);
                }
            }
            else if (e.KeyCode == Keys.Space)
            {
                // Space with nothing selected repeats the last command. Otherwise toggleBlock gets
                // the first chance (expanding a single product or restoring it), and only a single
                // entity it rejects is expanded to similar entities.
                if (selectionCount == 0 && designer.LastCommand != null)
                    designer.ExecuteCommand(designer.LastCommand.ID, new CommandArgs(0, designer.LastCommand.Name));
                else
                {
                    if (toggleBlock())
                    {
                        return true;
                    }
                    else if (selectionCount == 1 && selectedEntities.FirstOrDefault() != null)
                    {
                        foreach (Entity ent in designer.EntManager.SelectSimilar(selectedEntities.First()))
                        {
                            selectedEntities.Add(ent);
                        }
                        StepCompleted();
                        return true;

                    }
                }
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                // Walking up or down the connection tree consumes the key only when a neighbour
                // product was found; otherwise base handling runs.
                if (walkUp())
                {
                    return true;
                }
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                if (walkDown())
                {
                    return true;
                }
            }
            else if (e.KeyCode == Keys.End)
            {
                // End replaces a single selection with every entity on its layer and selects that
                // layer in the layers panel. The key is consumed even when nothing changes.
                if (selectedEntities.Count == 1)
                {
                    Entity[] ents = OGdesigner.EntManager.GetEntitiesByLayer(selectedEntities.First().Layer);
                    if (ents != null && ents.Length > 0)
                    {
                        selectedEntities = ents.ToHashSet();
                        OGdesigner.LayersPanel.SelectLayer(selectedEntities.First().Layer);
                        this.RaiseCommandStatusChanged(StatusTypes.Message, $"{StatusBarName} - Adding items on layer");
                        StepCompleted();
                    }
                }
                return true;
            }
            else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
            {
                // Ctrl+A runs each visible entity through the user's selection filters if they are
                // enabled, or all filters if not. Entities for which the filtered lookup returns
                // null are left out.
                Entity[] ents = designer.EntManager.GetAllVisibileEnts(designer.EntManager.Layers, false, false, true);
                List<Entity> selecting = new();
                EntityManager.SelectionFilter[] filter = Project.Project.Instance.settings.UseSelectionFilters ? Project.Project.Instance.settings.SelectionFilter : EntityManager.GetAllFilters;
                foreach (Entity ent in ents)
                {
                    Entity temp = designer.EntManager.GetEntities(ent.ID, filter);
                    if (temp is not null)
                    {
                        selecting.Add(temp);
                    }
                }
                selectedEntities = selecting.ToHashSet();
                StepCompleted();
            }
            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                // Modifiers are compared exactly, so this branch does not catch Ctrl+Shift+C.
                if (selectedEntities.Count > 0)
                {
                    Project.Project.Instance.CopyPasteMgr.AddToClipboard(designer.DesignerID, selectedEntities.ToArray(), true);
                    this.RaiseCommandStatusChanged(StatusTypes.Message, $"{StatusBarName} - Selection copied to clipboard");
                }
            }
            else if (e.KeyCode == Keys.C && e.Modifiers == (Keys.Control | Keys.Shift))
            {
                // Ctrl+Shift+C swaps in a basepoint step as the current step. The picked point
                // arrives in CopyBasepoint_StepCompleted, which puts the pick step back.
                if (selectedEntities.Count > 0)
                {
                    BasepointStep step = new(this, StatusTypes.Message, $"CLIPBOARD COPY - Select start point for copy of {selectionCount} objects", "GetBasepoint");
                    this.RaiseCommandStatusChanged(StatusTypes.Message, $"CLIPBOARD COPY - Selection clipboard basepoint");
                    step.StepCompleted += this.CopyBasepoint_StepCompleted;
                    this.currentStep = step;
                }
            }
            else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
            {
                // Paste priority: copy data from another project on the system clipboard, then the
                // internal clipboard, then an image, then a single dropped file.
                bool pasting = false;
                if (Clipboard.ContainsData("VC_CopyPaste"))
                {
                    IDataObject ido = Clipboard.GetDataObject();
                    if (ido != null)
                    {
                        string filename = ido.GetData("VC_CopyPaste") as string;
                        if (!String.IsNullOrWhiteSpace(filename))
                        {
                            // When the internal clipboard is empty or has no copy time, the
                            // external data always wins.
                            if (!Project.Project.Instance.CopyPasteMgr.CanPaste || Project.Project.Instance.CopyPasteMgr.copiedDate == null)
                            {
                                pasting = true;
                                designer.UI.RaiseCopyPasteFromOtherProject(filename);
                            }
                            else
                            {
                                // Compares year, month, day, hour, minute and second in turn, so
                                // external data is pasted only when it is strictly newer at
                                // one-second resolution. For example, internal 10:15:30 against
                                // external 10:15:29 on the same day leaves pasting false, and the
                                // internal Copy runs. If the data cannot be loaded, pasting also
                                // stays false.
                                DateTime copiedThis = Project.Project.Instance.CopyPasteMgr.copiedDate.Value;
                                ReadJsonRules.CopyPasteExternalData copyData = Project.Project.Instance.JsonRuleLookup.LoadCopyPasteData(filename);
                                if (copyData != null)
                                {
                                    if (copyData.year > copiedThis.Year) pasting = true;
                                    else if (copyData.year == copiedThis.Year)
                                    {
                                        if (copyData.month > copiedThis.Month) pasting = true;
                                        else if (copyData.month == copiedThis.Month)
                                        {
                                            if (copyData.day > copiedThis.Day) pasting = true;
                                            else if (copyData.day == copiedThis.Day)
                                            {
                                                if (copyData.hour > copiedThis.Hour) pasting = true;
                                                else if (copyData.hour == copiedThis.Hour)
                                                {
                                                    if (copyData.minute > copiedThis.Minute) pasting = true;
                                                    else if (copyData.minute == copiedThis.Minute) pasting = (copyData.second > copiedThis.Second);
                                                }
                                            }
                                        }
                                    }

                                    if (pasting)
                                        designer.UI.RaiseCopyPasteFromOtherProject(filename);
                                }
                            }
                        }
                    }
                }

                // The internal paste runs as a Copy command fed with the clipboard entities, the
                // designer they came from and their basepoint.
                if (Project.Project.Instance.CopyPasteMgr.CanPaste && !pasting)
                {
                    Copy temp = new(OGdesigner);
                    OGdesigner.SelectedClear();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(temp);
                    temp.QuickCopy(Project.Project.Instance.CopyPasteMgr.GetFromClipboard(designer.DesignerID),
                        Project.Project.Instance.CopyPasteMgr.ClipBoardSourceDesignerID,
                        Project.Project.Instance.CopyPasteMgr.ClipBoardBasepoint);
                }
                else if (Clipboard.ContainsImage())
                {
                    Image img = Clipboard.GetImage();
                    if (img != null && img.Width > 0 && img.Height > 0)
                    {
                        PlaceImage temp = new(OGdesigner);
                        OGdesigner.SelectedClear();
                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        OGdesigner.SetCurrentCommand(temp);
                        temp.QuickPlace(img);
                    }
                }
                else if (Clipboard.ContainsFileDropList())
                {
                    var filenames = Clipboard.GetFileDropList();
                    // Only a drop list of exactly one file is handled; larger lists do nothing.
                    if (filenames.Count == 1)
                    {
                        string filename = filenames[0];

                        if (!String.IsNullOrWhiteSpace(filename))
                        {
                            try
                            {
                                string ext = Path.GetExtension(filename);
                                if (ext != null)
                                {
                                    ext = ext.ToLowerInvariant();

                                    // The application's own copy/paste data file is recognised by
                                    // its full path before any extension check, and goes to
                                    // cross-project paste.
                                    if (filename == Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, ReadJsonRules.copyPasteDataFilename))
                                    {
                                        designer.UI.RaiseCopyPasteFromOtherProject(filename);
                                    }
                                    else if (ext == ".dwg" || ext == ".dxf")
                                    {
                                        // CAD drawings open an import that asks the user for a
                                        // basepoint.
                                        ImportCAD temp = new(OGdesigner);
                                        OGdesigner.SelectedClear();
                                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                        OGdesigner.SetCurrentCommand(temp);
                                        temp.pickBasepoint = true;
                                        temp.QuickCadImport(filename, true);
                                    }
                                    else if (ext == ".pdf" || ext == ".png" || ext == ".gif" || ext == ".jpg" || ext == ".bmp" ||
                                        ext == ".tiff" || ext == ".tif" || ext == ".wmf" || ext == ".emf")
                                    {
                                        // PDFs and raster or metafile images go through PlaceImage
                                        // with the path passed as OptionalParameter before Start.
                                        PlaceImage temp = new(OGdesigner);
                                        OGdesigner.SelectedClear();
                                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                        OGdesigner.SetCurrentCommand(temp);
                                        temp.OptionalParameter = filename;
                                        temp.Start();
                                    }
                                }
                            }
                            catch
                            {
                                //Do nothing, user tried placing some incompatible file
                            }
                        }
                    }
                }
            }

            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Audit tooltips only work in the audit view with an audit manager present. Leaving that
            // state closes the panel and drops both timers.
            if (Project.Project.Instance.AuditManager != null && designer.ViewManager.ActiveView == ViewModifier.Scenes.Audit)
            {
                // Timers are created once per audit session; after the view changes they are
                // recreated on the next move.
                if (auditOpenTimer == null)
                {
                    auditOpenTimer = new();
                    auditOpenTimer.Interval = 500;
                    auditOpenTimer.Tick += AuditOpenTimer_Tick;
                }
                if (auditCloseTimer == null)
                {
                    auditCloseTimer = new();
                    auditCloseTimer.Interval = 250;
                    auditCloseTimer.Tick += AuditCloseTimer_Tick;
                }

                // The first picked ID is used; 0 means nothing is under the cursor.
                List<uint> uints = OGdesigner.PickGetEntityIds(e.X, e.Y);
                int id = 0;
                if (uints.Count > 0) id = (int)uints[0];

                if (id > 0)
                {
                    Entity ent = OGdesigner.EntManager.FilterEntSelection(id, null, true);
                    if (ent != null)
                    {
                        // Still over the entity whose panel is open, so any pending close is
                        // disarmed.
                        if (auditPanel != null && ent.ID == auditPanel.EntityID)
                            readyToClose = false;
                        else
                        {
                            var audits = Project.Project.Instance.AuditManager.GetAllEntityAudits(designer.DesignerID, ent.ID);
                            // Stop followed by Start restarts the 500 ms countdown. The panel
                            // therefore appears only after the cursor has rested over an audited
                            // entity for the full interval.
                            if (audits != null && audits.Count > 0 && (auditPanel == null || ent.ID != auditPanel.EntityID))
                            {
                                previousAuditEntID = ent.ID;
                                auditOpenTimer.Stop();
                                auditOpenTimer.Start();
                                lastMouseLocation = Cursor.Position;
                            }
                        }
                    }
                }
                else if (Cursor.Position != lastMouseLocation)
                    auditOpenTimer.Stop();
            }
            else if (auditOpenTimer != null || auditCloseTimer != null)
            {
                // Leaving the audit view, or losing the audit manager, closes the panel and drops
                // both timers so they are rebuilt next time.
                if (auditPanel != null)
                {
                    auditPanel.Close();
                    auditPanel = null;
                }
                auditOpenTimer.Stop();
                auditCloseTimer.Stop();
                auditOpenTimer = null;
                auditCloseTimer = null;
            }

            OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            // The drag threshold is more than 5 screen pixels from the press point. A press at
            // (100,100) and a move to (104,103) is exactly 5, so nothing happens; a move to
            // (104,104) is about 5.66 and starts a move.
            if (couldMove && Vector3.Distance(couldMovePt, new(e.X, e.Y, 0)) > 5)
            {
                // A single dragged spline switches to SplineEdit instead of Move.
                if (couldMoveEnt.Count == 1 && couldMoveEnt.ToArray()[0] is Spline)
                {
                    SplineEdit temp = new(OGdesigner);
                    OGdesigner.SelectedClear();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    OGdesigner.PreviewEnd();
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    temp.selectedEntities = couldMoveEnt.ToHashSet();
                    temp.QuickMove();
                    OGdesigner.SetCurrentCommand(temp);
                }
                else
                {
                    Move temp = new(OGdesigner);
                    OGdesigner.SelectedClear();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    OGdesigner.PreviewEnd();

                    // Merging the current selection (and its groups) into couldMoveEnt means that
                    // dragging any one entity moves the whole selection along with it.
                    foreach (var ent in selectedEntities)
                    {
                        AddToCouldMove(ent);
                    }

                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    temp.selectedEntities = couldMoveEnt.ToHashSet();
                    // couldMoveStart, taken at mouse down, is passed so the move is measured from
                    // where the drag began rather than where the threshold was crossed.
                    temp.QuickMove(couldMoveStart);
                    OGdesigner.SetCurrentCommand(temp);
                }
            }

            return base.HandleMouseMove(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Any button release closes the audit panel.
            if (auditPanel != null)
            {
                auditPanel.Close();
                auditPanel = null;
            }

            if (e.Button == MouseButtons.Right)
            {
                // Right click with nothing selected repeats the last command. Phase commands get a
                // flag first, and false is returned so base handling does not run.
                if (selectionCount == 0 && designer.LastCommand != null)
                {
                    if (designer.LastCommand is PhaseRectangle || designer.LastCommand is PhasePolyline)
                    {
                        PhaseRectangle.triggeredFromRightClick = true;
                    }
                    designer.ExecuteCommand(designer.LastCommand.ID, new CommandArgs(0, designer.LastCommand.Name));
                    return false;
                }
                else
                {
                    // Right click with a selection drops the drag candidate, empties the selection
                    // and finishes the command through Execute.
                    couldMoveEnt = null;
                    selectedEntities.Clear();
                    return Execute();
                }
            }
            else
            {
                // Left and middle releases forget the expanded-product origin and the drag
                // candidate before the base class handles the click.
                this.sourceProduct = null;
                couldMove = false;
                return base.HandleMouseUp(e);
            }
        }

        public override bool HandleMouseDown(MouseEventArgs e)
        {
            base.HandleMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                List<uint> uints = OGdesigner.PickGetEntityIds(e.X, e.Y);
                int id = 0;
                if (uints.Count > 0) id = (int)uints[0];

                if (id > 0)
                {
                    List<EntityManager.SelectionFilter> filters = new() { EntityManager.SelectionFilter.LayoutObject, EntityManager.SelectionFilter.SelectFilter };
                    // With selection filters off, null is passed so FilterEntSelection receives no
                    // filter list.
                    if (Project.Project.Instance.settings.UseSelectionFilters)
                    {
                        filters = Project.Project.Instance.settings.SelectionFilter.ToList();
                    }
                    else
                    {
                        filters = null;
                    }
                    Entity ent = OGdesigner.EntManager.FilterEntSelection(id, filters?.ToArray(), true);

                    if (ent != null && id != 0 && (e.Button == MouseButtons.Left))
                    {
                        // Each new press replaces the previous drag candidate.
                        if (couldMoveEnt != null && couldMoveEnt.Count > 0)
                            couldMoveEnt.Clear();

                        AddToCouldMove(ent);
                        couldMove = true;
                        couldMovePt = new(e.X, e.Y, 0);

                        couldMoveStart = OGdesigner.PickGetPointData(e.X, e.Y);
                    }
                }
                else
                    couldMove = false;
            }

            // Always reports the press as handled, whatever was hit.
            return true;
        }

        /// <summary>
        /// Fires after the hover delay. If the cursor moved, it cancels and resets the pending ID.
        /// If the cursor is inside the open panel, it does nothing. Otherwise it replaces any open
        /// panel with one for the pending entity, shows it only when it fits with 100 px of width
        /// and 50 px of height to spare, and hands over to the close timer.
        /// </summary>
        private void AuditOpenTimer_Tick(object sender, EventArgs e)
        {
            // ent can be null or neither a product nor a polyline; FindBestLocation then returns
            // the screen origin.
            Entity ent = designer.EntManager.GetEntity(previousAuditEntID);
            if (lastMouseLocation != Cursor.Position)
            {
                auditOpenTimer.Stop();
                if (auditPanel != null)
                    previousAuditEntID = auditPanel.EntityID;
                else
                    previousAuditEntID = 0;
            }
            else
            {
                // DistanceToAuditPanel also returns 0 while an item in the panel is expanded,
                // which keeps the open timer from replacing that panel.
                if (auditPanel != null && DistanceToAuditPanel(Cursor.Position) == 0)
                {
                    auditOpenTimer.Stop();
                    return;
                }

                var audits = Project.Project.Instance.AuditManager.GetAllEntityAudits(designer.DesignerID, previousAuditEntID);
                if (audits != null && audits.Count > 0)
                {
                    if (auditPanel != null)
                    {
                        auditPanel.Close();
                    }
                    auditPanel = new(designer, previousAuditEntID, OGdesigner);
                    auditPanel.SetAuditMessages(audits);
                    if (auditPanel.Width + 100 < OGdesigner.Width && auditPanel.Height + 50 < OGdesigner.Height)
                    {
                        auditPanel.SetLocation(FindBestLocation(ent));
                        auditPanel.Show();
                    }

                    auditOpenTimer.Stop();
                    auditCloseTimer.Start();
                    readyToClose = false;
                }
            }
        }

        /// <summary>
        /// Compares the cursor's distance to the panel centre now with its distance at the last
        /// tick. Moving away by more than 0.001 px arms the close on the first tick and closes on
        /// the next: for example 120 then 140 arms it, and 140 then 160 closes. Moving closer by
        /// more than 5 px disarms it, and smaller changes leave the state alone.
        /// </summary>
        private void AuditCloseTimer_Tick(object sender, EventArgs e)
        {
            var diff = DistanceToAuditPanel(Cursor.Position) - DistanceToAuditPanel(lastMouseLocation);
            if (diff > 0.001)
            {
                if (readyToClose)
                {
                    if (auditPanel != null)
                    {
                        auditPanel.Close();
                        auditPanel = null;
                        auditCloseTimer.Stop();
                    }
                }
                else
                    readyToClose = true;
            }
            else if (diff < -5)
            {
                readyToClose = false;
            }
            lastMouseLocation = Cursor.Position;
        }

        /// <summary>
        /// Products get a corner chosen to avoid their wires; polylines get the corner nearest the
        /// cursor, moved inside the designer; anything else goes to (0,0).
        /// </summary>
        private Point FindBestLocation(Entity ent)
        {
            if (ent is ProductInsert insert)
            {
                return FindBestCorner(insert);
            }
            else if (ent is Polyline polyline)
            {
                Point pt = FindClosestCorner(polyline);
                pt = ShiftToKeepOnDesigner(pt);
                return pt;
            }

            return new(0, 0);
        }

        /// <summary>
        /// Requires auditPanel to be set, because its size positions the panel. Corners where the
        /// first connection node's parent wire or child wires leave the product are excluded. The
        /// rest are tried in the order top right, top left, bottom left, bottom right, each 1.5
        /// model units diagonally from the basepoint. A corner is accepted only if
        /// ShiftToKeepOnDesigner leaves it unchanged, meaning the panel already fits there.
        /// </summary>
        private Point FindBestCorner(ProductInsert insert)
        {
            HashSet<corner> fullCorners = new();
            List<ConnectionNode> nodes = Project.Project.Instance.Connections.FindAllProductConnections(insert.ID, designer.DesignerID);

            if (nodes.Count > 0)
            {
                ConnectionNode node = nodes.First();
                if (node.Parent != null)
                {
                    fullCorners.Add(FindConnectionDirection(insert, node));
                }
                if (node.HasChildren)
                {
                    foreach (var child in node.Children)
                    {
                        fullCorners.Add(FindConnectionDirection(insert, child));
                    }
                }
            }

            if (!fullCorners.Contains(corner.TopRight))
            {
                Point p = OGdesigner.ConvertModelLocationToScreenLocation(new(insert.Basepoint.X + 1.5, insert.Basepoint.Y + 1.5, 0));
                // Top corners lift the panel by its height less 22 px, and left corners shift it
                // left by its full width, so the panel extends away from the product.
                p.Y -= auditPanel.Height - 22;
                if (p == ShiftToKeepOnDesigner(p))
                    return p;
            }
            if (!fullCorners.Contains(corner.TopLeft))
            {
                Point p = OGdesigner.ConvertModelLocationToScreenLocation(new(insert.Basepoint.X - 1.5, insert.Basepoint.Y + 1.5, 0));
                p.Y -= auditPanel.Height - 22;
                p.X -= auditPanel.Width;
                if (p == ShiftToKeepOnDesigner(p))
                    return p;
            }
            if (!fullCorners.Contains(corner.BottomLeft))
            {
                Point p = OGdesigner.ConvertModelLocationToScreenLocation(new(insert.Basepoint.X - 1.5, insert.Basepoint.Y - 1.5, 0));
                p.Y += 22;
                p.X -= auditPanel.Width;
                if (p == ShiftToKeepOnDesigner(p))
                    return p;
            }
            if (!fullCorners.Contains(corner.BottomRight))
            {
                Point p = OGdesigner.ConvertModelLocationToScreenLocation(new(insert.Basepoint.X + 1.5, insert.Basepoint.Y - 1.5, 0));
                p.Y += 22;
                if (p == ShiftToKeepOnDesigner(p))
                    return p;
            }

            // When every free corner would need clamping, the top-right spot is used and then
            // clamped.
            Point pt = OGdesigner.ConvertModelLocationToScreenLocation(new(insert.Basepoint.X + 1.5, insert.Basepoint.Y + 1.5, 0));
            return ShiftToKeepOnDesigner(pt);
        }

        /// <summary>
        /// None is returned when a node has no spline wire or no control point lies farther than 5
        /// units; it is added to the occupied set but never looked up.
        /// </summary>
        private enum corner
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
            None
        }

        /// <summary>
        /// The first control point of the node's wire that lies more than 5 units from the
        /// basepoint decides the quadrant; X or Y ties fall to the left or bottom side. For
        /// example, with the basepoint at (10,10), the point (12,11) is skipped at about 2.24 units
        /// and (30,4) gives BottomRight.
        /// </summary>
        private corner FindConnectionDirection(ProductInsert insert, ConnectionNode node)
        {
            Vector3 pos = new(insert.Basepoint.X, insert.Basepoint.Y, 0);
            if (designer.EntManager.GetEntity(node.WireID) is Spline wire)
            {
                foreach (var cp in wire.ControlPoints)
                {
                    if (Vector3.Distance(cp, pos) > 5)
                    {
                        if (cp.X > pos.X)
                        {
                            if (cp.Y > pos.Y)
                                return corner.TopRight;
                            else
                                return corner.BottomRight;
                        }
                        else
                        {
                            if (cp.Y > pos.Y)
                                return corner.TopLeft;
                            else
                                return corner.BottomLeft;
                        }
                    }
                }
            }
            return corner.None;
        }

        /// <summary>
        /// Picks the vertical and horizontal side of the polyline whose screen corner is nearer the
        /// cursor on each axis, with ties going to bottom and right. It then steps 1.5 model units
        /// outward and offsets by the panel size so the panel sits outside that corner.
        /// </summary>
        private Point FindClosestCorner(Polyline polyline)
        {
            Vector3 topLeft = polyline.FindCorner(true, true);
            Vector3 bottomRight = polyline.FindCorner(false, false);

            Point p1 = OGdesigner.ConvertModelLocationToScreenLocation(new(topLeft.X, topLeft.Y, 0));
            Point p2 = OGdesigner.ConvertModelLocationToScreenLocation(new(bottomRight.X, bottomRight.Y, 0));

            bool top = Math.Abs(p1.Y - Cursor.Position.Y) < Math.Abs(p2.Y - Cursor.Position.Y);
            bool left = Math.Abs(p1.X - Cursor.Position.X) < Math.Abs(p2.X - Cursor.Position.X);

            Vector3 cornerModel = polyline.FindCorner(top, left);
            cornerModel.X += left ? -1.5 : 1.5;
            cornerModel.Y += top ? 1.5 : -1.5;

            Point point = OGdesigner.ConvertModelLocationToScreenLocation(new(cornerModel.X, cornerModel.Y, cornerModel.Z));
            if (left)
                point.X -= auditPanel.Width;
            point.Y += 22;
            if (top)
                point.Y -= auditPanel.Height;

            return point;
        }

        /// <summary>
        /// For example, with the designer's screen origin at (200,100), a width of 800 and a panel
        /// 300 wide, a point at X 750 would end at 1050, past 985, so X becomes 685.
        /// </summary>
        private Point ShiftToKeepOnDesigner(Point point)
        {
            // Move the point to keep it within the view so it's still easy to click to navigate to it and so stuff isn't covered.
            Point zeroZero = ((Control)OGdesigner).PointToScreen(OGdesigner.Location);

            //Keep at least 15px between the panel and the left and right edges of the designer.
            if (point.X < zeroZero.X + 15)
            {
                point.X = zeroZero.X + 15;
            }
            else if (point.X + auditPanel.Width > zeroZero.X + OGdesigner.Width - 15)
            {
                point.X = zeroZero.X + OGdesigner.Width - 15 - auditPanel.Width;
            }

            // The top margin is 70 px rather than 15.
            if (point.Y < zeroZero.Y + 70)
            {
                point.Y = zeroZero.Y + 70;
            }
            else if (point.Y + auditPanel.Height > zeroZero.Y + OGdesigner.Height - 15)
            {
                point.Y = zeroZero.Y + OGdesigner.Height - 15 - auditPanel.Height;
            }

            return point;
        }

        /// <summary>
        /// Returns 0 when there is no panel, an item is expanded, or the point lies strictly inside
        /// the panel; otherwise the distance from the point to the panel centre in designer client
        /// coordinates. For example, a 200×100 panel at (100,50) has its centre at (200,100), and
        /// the point (260,180) is 100 px away.
        /// </summary>
        private double DistanceToAuditPanel(Point point)
        {
            if (auditPanel == null || auditPanel.ItemExpanded)
                return 0;
            Point p1 = OGdesigner.PointToClient(point);
            Point p2 = OGdesigner.PointToClient(auditPanel.Location);

            if (p1.X > p2.X && p1.X < p2.X + auditPanel.Width && p1.Y > p2.Y && p1.Y < p2.Y + auditPanel.Height)
                return 0;

            int x = p2.X + auditPanel.Width / 2;
            int y = p2.Y + auditPanel.Height / 2;
            return Math.Sqrt(Math.Pow(p1.X - x, 2) + Math.Pow(p1.Y - y, 2));
        }

        /// <summary>
        /// Depth-first labelling. Since currentCount is a parameter, ++ only affects this call's
        /// children, so siblings share a depth and roots start at 1.
        /// </summary>
        void walkTree(int currentCount, ConnectionNode node, List<Entity> lbls)
        {
            AddLbl(node, currentCount, lbls);
            ++currentCount;
            foreach (ConnectionNode child in node.Children)
            {
                walkTree(currentCount, child, lbls);
            }
        }

        /// <summary>
        /// Selects the parent product of a single selected product in the connection tree; returns
        /// false when there is none, so callers can fall back.
        /// </summary>
        bool walkUp()
        {
            if (selectedEntities.Count == 1)
            {
                if (selectedEntities.First() is ProductInsert insert)
                {
                    ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(insert.ID, designer.DesignerID);
                    if (node != null && node.Parent != null && node.Parent.Product != null)
                    {
                        selectedEntities.Clear();

                        selectedEntities.Add(node.Parent.Product);
                        StepCompleted();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Selects only the first child's product; other branches are not reachable this way.
        /// </summary>
        bool walkDown()
        {
            if (selectedEntities.Count == 1)
            {
                if (selectedEntities.First() is ProductInsert insert)
                {
                    ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(insert.ID, designer.DesignerID);

                    if (node != null && node.HasChildren)
                    {
                        var temp = node.Children[0];
                        if (temp != null && temp.Product != null)
                        {
                            selectedEntities.Clear();

                            selectedEntities.Add(temp.Product);
                            StepCompleted();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With one entity selected, it records it as sourceProduct (null for non-products) and
        /// expands to every product with the same ProductID on the same layer. With any other count
        /// it restores sourceProduct if set. If a product has no other copies the selection stays
        /// at one, so each press expands again rather than restoring.
        /// </summary>
        bool toggleBlock()
        {
            if (selectedEntities.Count == 1)
            {
                Entity ent = selectedEntities.First();
                var prod = ent as ProductInsert;
                sourceProduct = ent as ProductInsert;
                if (prod != null)
                {
                    var products = OGdesigner.EntManager.GetProductsByProductID(prod.ProductID).Where(x => x.Layer == prod.Layer);
                    if (products != null && products.Count() > 0)
                    {
                        selectedEntities = products.ToHashSet<Entity>();
                        StepCompleted();
                        return true;
                    }
                }
            }
            else
            {
                if (sourceProduct != null)
                {
                    selectedEntities.Clear();
                    selectedEntities.Add(sourceProduct);
                    StepCompleted();
                    return true;
                }
                else
                    sourceProduct = null;
            }
            return false;
        }

        /// <summary>
        /// Creates the set on first use. Group members are added unless Alt is the only modifier
        /// held, since the comparison is exact; Alt+Shift still pulls in groups.
        /// </summary>
        private void AddToCouldMove(Entity ent)
        {
            if (couldMoveEnt == null) couldMoveEnt = new();

            couldMoveEnt.Add(ent);

            if (Control.ModifierKeys != Keys.Alt)
                foreach (var grouped in designer.EntManager.GetGroupedEntities(new[] { ent }))
                {
                    couldMoveEnt.Add(grouped);
                }
        }

        /// <summary>
        /// Returns the ProductInsert members of couldMoveEnt in the set's enumeration order.
        /// </summary>
        private List<Entity> FilterCouldMovesToProducts()
        {
            List<Entity> list = new();
            foreach (var ent in couldMoveEnt)
            {
                if (ent is ProductInsert)
                    list.Add(ent);
            }
            return list;
        }

        /// <summary>
        /// Builds one depth label for each product node on this designer, across every root of the
        /// connection tree.
        /// </summary>
        Entity[] NumberNodes()
        {
            List<Entity> lbls = new();
            foreach (ConnectionNode node in Project.Project.Instance.Connections.ConnectionTree)
                walkTree(1, node, lbls);
            return lbls.ToArray();
        }

        void AddLbl(ConnectionNode node, int lvl, List<Entity> lbls)
        {
            // Only nodes that have a product and belong to this drawing are labelled; the label
            // sits 1 unit above the product on Z.
            if (node != null && node.Product != null && node.DrawingID == designer.DesignerID)
            {
                Text txt = new(OGdesigner.PreviewId())
                {
                    Content = lvl.ToString(),
                    Font = new(System.Drawing.FontFamily.GenericSansSerif, 2),
                    Color = System.Drawing.Color.Pink,
                    HorizontalAlignment = Text.HAlign.Center,
                    VerticalAlignment = Text.VAlign.Center,
                    Basepoint = node.Product.Basepoint + new Vector3(0, 0, 1)
                };
                lbls.Add(txt);
            }
        }

        /// <summary>
        /// OptionalParameter, when it parses as an integer, names an entity to select; a polyline
        /// is also zoomed to with 4 units of padding. Any resulting selection runs through
        /// StepCompleted before the pick step begins.
        /// </summary>
        public override void Start()
        {
            int id = 0;
            if (int.TryParse(OptionalParameter, out id))
            {
                Entity ent = OGdesigner.EntManager.GetEntity(id);
                if (ent != null)
                {
                    selectedEntities.Clear();
                    selectedEntities.Add(ent);
                    if (ent is Polyline)
                    {
                        BaseDesigner.Drawing.Rectangle rect = (ent as Polyline).GetBounds();
                        if (rect != null)
                        {
                            rect.Width += 4;
                            rect.Length += 4;
                            OGdesigner.ZoomRectangle(rect);
                        }
                    }
                }
            }

            if (this.selectionCount > 0)
            {
                this.currentStep = this.pick;
                StepCompleted();
                this.currentStep.Begin();
            }
            else if (OGdesigner.PropertyPanel != null)
            {
                OGdesigner.PropertyPanel.SetCommandProperties(null);
            }

            if (showDebugNodeDepth)
            {
                OGdesigner.PreviewStart();
                foreach (var lbl in NumberNodes())
                {
                    OGdesigner.PreviewAdd(lbl);
                }
                OGdesigner.Draw();
            }

            this.RaiseCommandStatusChanged(StatusTypes.Start, $"{StatusBarName} - Left-click objects to add or Shift + left-click to remove them from selection");
        }

        /// <summary>
        /// The selection is emptied before Execute so the designer highlight and panels end empty,
        /// and only then is base cancellation run.
        /// </summary>
        public override void Cancel()
        {
            this.selectedEntities.Clear();
            this.Execute();
            base.Cancel();
        }

        /// <summary>
        /// Clears the highlight, preview, selection window and hilites, redraws, empties the
        /// property panel and comments, and reports completion. Always returns true.
        /// </summary>
        public override bool Execute()
        {
            this.OGdesigner.SelectedClear();
            this.OGdesigner.PreviewEnd();
            this.OGdesigner.SelectionWindowDisplay = false;
            this.OGdesigner.HiLiteClear();
            this.OGdesigner.Draw();

            if (OGdesigner.PropertyPanel != null)
            {
                OGdesigner.PropertyPanel.SetEntityProperties(null);
                Project.Project.Instance.UI.RaiseShowComments(new Guid[0]);
            }

            this.RaiseCommandStatusChanged(StatusTypes.Complete, $"{StatusBarName} - Command Finished");
            return true;
        }
    }
}
