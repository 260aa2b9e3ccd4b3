using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System.Linq;
using static IXRARIX.BaseDesigner.AppUIController;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Command to edit an existing page item using mouse and its corners
    /// </summary>
    ///
    [System.ComponentModel.DisplayName("Page Item Edit")]
    public class PageItemEdit : basePrintCommand
    {
        /// <summary>
        /// The page item being edited; null outside an edit session, and most handlers do nothing
        /// while it is null.
        /// </summary>
        public BasePageItem selectedItem;
        #region Snaps to
        /// <summary>
        /// Restarted on every layout preview update so the layer panel refreshes 250 ms after the
        /// last change instead of on every mouse move.
        /// </summary>
        private Timer layerRefreshTimer;
        #endregion
        #region Pick and preview
        /// <summary>
        /// Entity ID currently hilighted under the cursor, or -1 when nothing is hilighted; cleared
        /// before corner drags and by FinishPreview.
        /// </summary>
        private int lastHiLiteID = -1;
        /// <summary>
        /// If true, will use a rectangle to preview rather than the actual entity being moved
        /// </summary>
        public bool rectangleDragPreview;

        /// <summary>
        /// This will be the corner of our selected item we have picked. If -1, we havent picked a corner.
        /// </summary>
        public int selectedCorner = -1;

        /// <summary>
        /// World coordinates of the corners:
        ///  1 _ _ _ 2
        ///   | | | |
        ///   | | | |
        /// 0 ~ ~ ~ ~ 3
        /// </summary>
        public Vector3[] Corners;

        /// <summary>
        /// The width of the scaled item initially grabbed. used to restore if scaling causes negative width
        /// </summary>
        private double originalWidth;
        /// <summary>
        /// The initial base x-coordinate. Needed if we scale up above drawing height as we need to move in x-direction.
        /// </summary>
        private double originalX;
        /// <summary>
        /// The initial base y-coordinate. Needed if we scale up above drawing height as we need to move in y-direction.
        /// </summary>
        private double originalY;

        /// <summary>
        /// The initial 'scale to' value. This is stored in case we are scaling a layout and it makes the property invalid.
        /// </summary>
        private string originalScaleTo;

        /// <summary>
        /// Block instance basepoint captured by QuickEdit, or the origin when the item has no block
        /// instance.
        /// </summary>
        Vector3 originalBlockInstanceBasepoint;

        /// <summary>
        /// Recorded values of the difference between the width and selected corner distance. To be used for adding to the width 
        /// being input for scale-to dimension
        /// </summary>
        private double selectedWidthOffset;

        /// <summary>
        /// True once an entity of the selected page item has been clicked; dragging it far enough starts a move.
        /// </summary>
        private bool isDraggingSelected;
        /// <summary>
        /// Screen position of the mouse-down on the selected item; the drag only becomes a move
        /// once the cursor is more than 5 pixels from it.
        /// </summary>
        private Vector3 draggingSelectedPt;
        /// <summary>
        /// World pick data at the mouse-down, handed to MovePrint so the move starts from the
        /// clicked point rather than the point where the 5-pixel threshold was crossed.
        /// </summary>
        private IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData draggingSelectedStart;

        /// <summary>
        /// stores clipping path so that we can update on corner move without disturbing original
        /// </summary>
        private Vector3[] orignalClipPts;

        /// <summary>
        /// Null when nothing is selected; otherwise the selected item cast to GrabEditInterface,
        /// which is also null if the item does not implement it, so callers assume every selectable
        /// page item does.
        /// </summary>
        private GrabEditInterface grabableSelectedItem
        {
            get
            {
                if (selectedItem == null)
                    return null;

                return selectedItem as GrabEditInterface;
            }
        }
        #endregion
        #region Other
        /// <summary>
        /// This is to handle a bug where the preview is a block insert and covers entities under the preview that
        /// cause the preview to disappear weirdly.
        /// </summary>
        bool nukedScene; 
        #endregion
        /// <summary>
        /// Cannot be repeated with right-click because right mouse-up already ends the edit through
        /// Execute.
        /// </summary>
        public PageItemEdit(PrintDesigner designer) : base(designer)
        {
            _id = 5;
            _name = "PageItemEdit";
            _shortcutKey = "pie";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "PAGE ITEM EDIT";
            ChainSelection = true;

            // The timer is created once per command; Cancel and Execute only unhook its handler,
            // so a pending tick after that does nothing.
            layerRefreshTimer = new Timer();
            layerRefreshTimer.Interval = 250;
            layerRefreshTimer.Tick += LayerRefreshTimer_Tick;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (selectedItem != null)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    // The preview must be torn down before the item is removed so its draw data
                    // leaves the scene while the item still references it.
                    FinishPreview();
                    PrintDesigner.PageItems.RemovePageItem(selectedItem);
                    PrintDesigner.PageItems.Update();
                    
                    // Cleared before the undo item is made, so this path never goes through
                    // CompleteUndoRedo's size check and always records an undo step.
                    selectedItem = null;

                    base.undoRedo.CreateRedo();
                    base.CreateUndoItem();
                    OGdesigner.RefreshDesigner();
                    CleanBeforeEnd();
                    base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, String.Format("{0} - Deleted selected item", StatusBarName));
                    this.PrintDesigner.UIUpdater.UpdateRibbonBar(PrintDesigner);
                }
                else if (e.KeyCode == Keys.M)
                {
                    // The same hand-off sequence as copy and select: end the preview, rebuild the
                    // item, settle undo, put its entities back in the scene, then pass control to
                    // the new command.
                    MovePrint g = new MovePrint(PrintDesigner);

                    FinishPreview();
                    grabableSelectedItem.QuickUpdate();
                    CompleteUndoRedo();

                    // When FinishPreview cleared the whole scene for a very large block, the scene
                    // is rebuilt in full instead of re-adding only this item's entities.
                    if (nukedScene)
                    {
                        PrintDesigner.RefreshAllEnts(true);
                        nukedScene = false;
                    }
                    else
                    { 
                        if (selectedItem.DrawData != null)
                        {
                            OGdesigner.SceneAdd(selectedItem.DrawData);
                        }
                    }
                    // Selecting the block instance before QuickMove2 lets the move command pick it
                    // up as the current selection.
                    OGdesigner.SelectedAdd(selectedItem.BlockInstance);
                    OGdesigner.Draw();
                    g.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    g.selectedEntities.Add(selectedItem.BlockInstance);
                    g.QuickMove2();
                    // CleanBeforeEnd runs after the hand-off, so the new command has already
                    // captured selectedItem.BlockInstance before it is cleared here.
                    OGdesigner.SetCurrentCommand(g);

                    CleanBeforeEnd();
                }
                else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control) // control c for copy add to clipboard
                {
                    // Ctrl+C only copies to the clipboard and leaves the edit session active.
                    if (selectedItem != null)
                        if (selectedItem.BlockInstance != null)
                        {
                            Project.Project.Instance.CopyPasteMgr.AddToClipboard(designer.DesignerID, new Entity[] { selectedItem.BlockInstance }, true);   
                            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Selected, String.Format("{0} - Selection copied to clipboard", StatusBarName));
                        }
                }
                else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control) // control v for paste from clipboard
                {
                    // Ctrl+V ends this edit without going through FinishPreview or
                    // CompleteUndoRedo, so the preview and pending undo are not settled here.
                    if (Project.Project.Instance.CopyPasteMgr.CanPaste)
                    {
                        PrintCopy g = new PrintCopy(designer as PrintDesigner);

                        OGdesigner.SelectedClear();
                        ((IXRARIX.BaseDesigner.BaseDesigner)OGdesigner).PropertyPanel.SetEntityProperties(null);

                        g.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        OGdesigner.SetCurrentCommand(g);
                        g.QuickCopy(Project.Project.Instance.CopyPasteMgr.GetFromClipboard(designer.DesignerID), Project.Project.Instance.CopyPasteMgr.ClipBoardSourceDesignerID, Project.Project.Instance.CopyPasteMgr.ClipBoardBasepoint);
                    }
                }
                else if (e.KeyCode == Keys.C)
                {
                    // Plain C is checked after Ctrl+C so it only starts an interactive copy of the
                    // selected item when Control is not held.
                    PrintCopy g = new PrintCopy(PrintDesigner);

                    FinishPreview();
                    grabableSelectedItem.QuickUpdate();
                    CompleteUndoRedo();

                    if (nukedScene)
                    {
                        PrintDesigner.RefreshAllEnts(true);
                        nukedScene = false;
                    }
                    else
                    {
                        if (selectedItem.DrawData != null)
                        {
                            OGdesigner.SceneAdd(selectedItem.DrawData);
                        }
                    }

                    OGdesigner.SelectedAdd(selectedItem.BlockInstance);
                    OGdesigner.Draw();

                    g.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    // The designer ID is passed as the copy source so the copy stays within this
                    // designer.
                    g.QuickCopy2(new Entity[] { selectedItem.BlockInstance }, designer.DesignerID);
                    OGdesigner.SetCurrentCommand(g);

                    CleanBeforeEnd();
                }
            }
            // Keys not handled above, and every key when nothing is selected, still reach the base
            // handler.
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            bool needUpdated = false;

            if (selectedItem != null)
            {
                // Any hover hilight is removed first so it does not linger while a corner is
                // dragged or the item is moved.
                if (lastHiLiteID >= 0)
                {
                    OGdesigner.HiLiteClear();
                    lastHiLiteID = -1;
                    needUpdated = true;
                }

                if (selectedCorner >= 0)
                {
                    // The item decides how the dragged corner changes it; true means its geometry
                    // changed and the preview must be rebuilt.
                    if(grabableSelectedItem.CornerDragged(this, e, OGdesigner))
                    {
                        // call update without refresh
                        this.UpdatePreview(doUpdate: true);
                    }
                    else
                    {
                        OGdesigner.Draw();
                    }
                    // Returns early so corner dragging never also starts a move or a hover
                    // hilight.
                    return base.HandleMouseMove(e);
                }

                if (isDraggingSelected && selectedItem.BlockInstance != null)
                {
                    // The 5-pixel threshold in screen coordinates keeps a plain click on the item
                    // from turning into a move.
                    if (Vector3.Distance(draggingSelectedPt, new Vector3(e.X, e.Y, 0)) > 5)
                    {
                        // we are dragging the selected item, create a move command
                        MovePrint g = new MovePrint(PrintDesigner);

                        FinishPreview();
                        grabableSelectedItem.QuickUpdate();
                        CompleteUndoRedo();

                        if (nukedScene)
                        {
                            PrintDesigner.RefreshAllEnts(true);
                            nukedScene = false;
                        }

                        g.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        g.selectedEntities.Add(selectedItem.BlockInstance);
                        g.QuickMove(draggingSelectedStart);
                        OGdesigner.SetCurrentCommand(g);

                        CleanBeforeEnd();
                        return base.HandleMouseMove(e);
                    }
                }
                else
                {
                    // now look for hilight highlighting now that we dont have a corner or drag object.
                    List<uint> idlist = OGdesigner.PickGetEntityIds(e.X, e.Y);
                    // ID 0 at the front of the list is treated as no entity under the cursor.
                    if (idlist.Count > 0 && idlist[0] > 0)
                    {
                        Entity pickEntity = ((IXRARIX.BaseDesigner.BaseDesigner)OGdesigner).EntManager.FilterEntSelection((int)idlist[0]);

                        if (pickEntity != null)
                        {
                            bool highlight = true;

                            BasePageItem pi = PrintDesigner.PageItems.GetPageItemFromEntities(pickEntity);
                            if (pi != null)
                            {
                                // don't highlight itself
                                if (pi.ID == selectedItem.ID)
                                    highlight = false;
                            }

                            // strangely enough, if a block insert inside the picked item has more than 5,000 entities, the preview will fail later
                            // for now solution is to not hilight it
                            if (pickEntity is BlockInsert)
                            {
                                // Highlighting is also skipped when the block's Symbol length
                                // exceeds 5000, so preview does not fail later for very large
                                // inserts.
                                if (((BlockInsert)pickEntity).BlockReference != null)
                                    if (((BlockInsert)pickEntity).BlockReference.Symbol != null)
                                        if (((BlockInsert)pickEntity).BlockReference.Symbol.Length > 5000)
                                            highlight = false;
                            }

                            if (highlight == true)
                            {
                                OGdesigner.HiLite(pickEntity.ID);
                                lastHiLiteID = pickEntity.ID;
                                needUpdated = true;
                            }
                        }
                    }

                }
            }

                // Redraws only when the hilight state changed, so ordinary mouse moves over empty
                // space do not force a redraw.
                if (needUpdated == true)
                    OGdesigner.Draw();

            return base.HandleMouseMove(e);
        }
        
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Pushes the new size into the property panel only once, at the end of a corner
                // drag, not on every move.
                if (selectedCorner >= 0 && selectedItem != null)
                {
                    PrintDesigner.PrintProperties.UpdateProperties(BaseProperty.PropertyTypes.GUI);
                }
                
                isDraggingSelected = false;

                // With rectangle preview the real entities are hidden during the drag, so the
                // preview is rebuilt after clearing selectedCorner to show them again.
                if (selectedCorner >= 0 && this.rectangleDragPreview == true)
                {
                    selectedCorner = -1;
                    this.UpdatePreview();
                }
                else
                    this.selectedCorner = -1;

                return base.HandleMouseUp(e);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right mouse-up finishes the edit.
                Execute();
            }
            return base.HandleMouseUp(e);

        }

        public override bool HandleMouseDown(MouseEventArgs e)
        {
            if (selectedItem == null)
                return base.HandleMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // Z is flattened so corner distance is measured in the XY plane only, matching the
                // corner comparison below.
                Vector3 mPos = OGdesigner.PickGetLocationOnly(e.X, e.Y);
                mPos = new Vector3(mPos.X, mPos.Y, 0);
                // The grab radius scales with the view extents; at an extent of 1000 units a
                // corner must be within 13 units. The nearest corner inside that radius wins.
                double minDistance = OGdesigner.lastExtents * 0.013;

                selectedCorner = -1;

                for (int i = 0; Corners != null && i <= 3; i++)
                {
                    double d = Vector3.Distance(mPos, new Vector3(Corners[i].X, Corners[i].Y, 0));
                    if (d < minDistance)
                    {
                        minDistance = d;
                        selectedCorner = i;
                    }
                }
                // No corner was hit, so the click either starts a drag of this item or selects
                // another entity.
                if (selectedCorner < 0)
                {
                    // now look if we have selected an entity, which must be the same entity as the blockinsert or an attached entity, otherwise repick
                    List<uint> idlist = OGdesigner.PickGetEntityIds(e.X, e.Y);
                    if (idlist.Count > 0 && idlist[0] > 0)
                    {
                        Entity pickEntity = ((IXRARIX.BaseDesigner.BaseDesigner)OGdesigner).EntManager.FilterEntSelection((int)idlist[0]);

                        if (pickEntity != null)
                        {
                            // check if it is part of currently selected page item
                            BasePageItem pi = PrintDesigner.PageItems.GetPageItemFromEntities(pickEntity);

                            if (pi != null)
                                if (pi.ID == selectedItem.ID)
                                {
                                    // Control or Shift on the item itself ends the edit instead of
                                    // starting a drag.
                                    if (controlKeyState || shiftKeyState)
                                    {
                                        // Execute clears selectedItem through CleanBeforeEnd, so
                                        // the method must return right away without touching it.
                                        Execute();
                                        return base.HandleMouseDown(e);
                                    }

                                    // we picked an object of this page item
                                    isDraggingSelected = true;
                                    this.draggingSelectedPt = new Vector3(e.X, e.Y, 0);
                                    this.draggingSelectedStart = OGdesigner.PickGetPointData(e.X, e.Y);

                                    return base.HandleMouseDown(e);
                                }

                            // if holding control key or shift key, we are just trying to select for dragging, do no select.
                            if (!controlKeyState && !shiftKeyState)
                            {

                                // now select the item
                                PrintSelect g = new PrintSelect(PrintDesigner);

                                FinishPreview();
                                grabableSelectedItem.QuickUpdate();
                                CompleteUndoRedo();

                                if (nukedScene)
                                {
                                    PrintDesigner.RefreshAllEnts(true);
                                    nukedScene = false;
                                }
                                else
                                {
                                    if (selectedItem.DrawData != null)
                                    {
                                        OGdesigner.SceneAdd(selectedItem.DrawData);
                                    }
                                }
                                OGdesigner.Draw();

                                g.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                List<Entity> sl = new List<Entity>() { pickEntity };
                                // nukedScene was already reset above, so this branch normally adds
                                // the block instance to the new selection alongside the picked
                                // entity.
                                if (nukedScene)
                                {
                                    PrintDesigner.RefreshAllEnts(true);
                                    nukedScene = false;
                                }
                                else
                                {
                                    if (selectedItem.BlockInstance != null)
                                        sl.Add(selectedItem.BlockInstance);
                                }

                                g.QuickSelect(sl);
                                base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Selected, String.Format("{1} - {0} object(s) selected - Press control key to deselect an object", g.selectedEntities.Count(), g.StatusBarName));
                                OGdesigner.SetCurrentCommand(g);

                                CleanBeforeEnd();
                            }
                            return base.HandleMouseDown(e);
                        }
                    }
                }
                else
                {
                    // start moving the corner
                    if (this.rectangleDragPreview == true)
                    {
                        // because we did not adjust it, remove the rectangle
                        UpdatePreview();
                    }
                }
            }

            return base.HandleMouseDown(e);
        }
        // BASECOMMAND OVERRIDES ==================================================================================
        public override void Start()
        {
            // Starting this command without QuickEdit has no item to edit, so it finishes at once.
            Cancel();
        }

        public override void Cancel()
        {
            layerRefreshTimer.Tick -= LayerRefreshTimer_Tick;
            Execute();
        }

        public override bool Execute()
        {
            // Unhooked so a pending layer refresh cannot fire after the edit ends.
            layerRefreshTimer.Tick -= LayerRefreshTimer_Tick;

            // selectedItem is dereferenced here and in FinishPreview, so both are skipped when no
            // item is selected.
            if (selectedItem != null)
                FinishPreview();
            CompleteUndoRedo();

            if (nukedScene)
            {
                PrintDesigner.RefreshAllEnts(true);
                nukedScene = false;
            }
            else
            {
                if (selectedItem != null && selectedItem.DrawData != null)
                {
                    OGdesigner.SceneAdd(selectedItem.DrawData);
                }
            }

            CleanBeforeEnd();
            OGdesigner.Draw();
            ((IXRARIX.BaseDesigner.BaseDesigner)OGdesigner).PropertyPanel.SetEntityProperties(null);
            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, String.Format("{0} - Edited 1 object", StatusBarName));
            return true;
        }

        public void QuickEdit(BasePageItem item)
        {
            // The undo snapshot is taken before any change; CompleteUndoRedo later either commits
            // it or forgets it.
            base.undoRedo.CreateUndo();
            this.selectedItem = item;

            // Layouts are compared by their scale-to text and other items by width when checking
            // for an edit; X and Y are checked for both.
            LayoutDrawingPageItem lay = item as LayoutDrawingPageItem;
            if (lay != null)
            {
                this.originalScaleTo = lay.ScaleTo;
            }
            else
            {
                this.originalWidth = selectedItem.Width;
            }
            originalX = selectedItem.X;
            originalY = selectedItem.Y;

            if (item.BlockInstance != null)
            {
                originalBlockInstanceBasepoint = item.BlockInstance.Basepoint;
                if (item.BlockInstance.BlockReference != null)
                    if(item.BlockInstance.BlockReference.TotalEntityCount(1000) > 1000)
                    {
                        this.rectangleDragPreview = true;
                    }
            }
            else
            {
                originalBlockInstanceBasepoint = new Vector3(0, 0,0);
            }

            PrintDesigner.PrintProperties.SetPageItemProperties(new BasePageItem[] {item});

            if (this.selectedItem is LayoutDrawingPageItem)
            {
                OGdesigner.LayersPanel.HideToolbar(false);
                OGdesigner.UI.RaiseUISetSidePanelVisibility(SidePanelTypes.Layers, true);
            }

            // doUpdate is false because the item has not been changed yet and only needs its
            // preview and corners drawn.
            this.UpdatePreview(doUpdate: false); 

            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Selected, String.Format("{1} - {0} object(s) selected - Press control key to deselect an object", 1, StatusBarName));
        }

        public void UpdatePreviewFromProperties()
        {
            this.UpdatePreview(true, true);
        }

        /// <summary>
        /// Intentionally empty so base preview resets leave this command's preview in place.
        /// </summary>
        public override void ResetPreview()
        {
            return;
        }

     
        /// <summary>
        /// Makes and updates preview. If drawn yet, will also prep the entities
        /// </summary>
        /// <param name="draw"></param>
        /// <param name="doUpdate"></param>
        public void UpdatePreview(bool draw = true, bool doUpdate = true)
        {
            if (this.selectedItem == null)
                return;

            if (draw)
            {
                this.FinishPreview();
                 OGdesigner.PreviewStart();
            }

            // update
            if (doUpdate)
            {
                this.grabableSelectedItem.QuickUpdate();
            }

            // check and restore scene
            if (nukedScene)
            {
                PrintDesigner.RefreshAllEnts(true);
                nukedScene = false;
            }
            else
            {
                // make a new preview
                if (draw)
                    if (selectedItem.DrawData != null)
                    {
                        // While rectangle preview is dragging a corner the real entities stay out
                        // of the scene and only the rectangle is shown.
                        if (this.rectangleDragPreview == false || this.selectedCorner < 0) // we are not doing rectangle preview (not too many entities) or are not currently modifying the rectangle 
                        {
                            for (int i = 0; i < selectedItem.DrawData.Length; i++)
                            {
                                if (selectedItem.DrawData[i] != null)
                                    OGdesigner.SceneAdd(new[] { selectedItem.DrawData[i] });
                            }
                        }
                    }
            }

            // create corner points and rectangle
            if (selectedItem.BlockInstance != null)
            {
                IXRARIX.BaseDesigner.Drawing.Rectangle rect = null;
                bool move = true;

                LayoutDrawingPageItem lay = selectedItem as LayoutDrawingPageItem;
                if (lay != null)
                {
                    if (lay.ClippingPath != null)
                    {
                        // Clipping bounds are already in world position, so they are not shifted
                        // to the basepoint.
                        rect = lay.ClippingPath.GetBounds();
                        // resulting rect does not move

                        move = false;
                        // Captured once per edit so corner moves can be computed from the original
                        // clip path and not from one already changed.
                        if (orignalClipPts == null)
                        {
                            orignalClipPts = lay.ClippingPath.Vertices.ToArray();
                        }
                    }
                    else
                    {
                        // each time we update the width, the basepoint moves. I wanted to move the bounds after scaling but
                        // that requirs a new copy of Rectangle.Scale() which needs a new copy of Vertices.Scale(). I just want some changes for
                        // prototype, not a new stand-alone geometry library yet.
                        rect = selectedItem.BlockInstance.BlockReference.GetBounds(false);                   

                        // Scaled about the origin and then moved to the basepoint, because block
                        // bounds are local to the block.
                        rect.Scale(new Vector3(), 
                            selectedItem.BlockInstance.ShapeScale, 
                            selectedItem.BlockInstance.ShapeScale);
                    }
                    
                    rect.Orientation = selectedItem.BlockInstance.Orientation;
                    layerRefreshTimer.Stop();
                    layerRefreshTimer.Start();

                }
                else
                {
                    rect = selectedItem.BoundingBox(); 
                }

                // Z is raised by 1000 so the rectangle draws above the page content.
                if (move)
                    // rotates about center, so move so that rect base corresponds to block instance base
                    rect.Move(new Vector3(selectedItem.BlockInstance.Basepoint.X, selectedItem.BlockInstance.Basepoint.Y, selectedItem.BlockInstance.Basepoint.Z + 1000));

                // add to preview if not doing the clipping path
                if (draw)
                    if (rectangleDragPreview)
                        if(selectedCorner >= 0)
                        {
                            rect.Color = previewColor;

                            OGdesigner.PreviewAdd(rect);
                        }

                Vector3[] vs = rect.GetVertices();
                Corners = new Vector3[4];
                for (int i = 0; i <= 3; i++)
                {
                    // Corners are kept 1 unit above the rectangle so their crosses draw over it.
                    Corners[i] = new Vector3(vs[i].X, vs[i].Y, vs[i].Z + 1);
                    if (draw)
                    {

                        Point p = new Point(Corners[i], OGdesigner.PreviewId());
                        p.Color = previewColor;
                        p.Style = Point.PointStyle.CROSS;
                        OGdesigner.PreviewAdd(p);
                    }
                }

                // Gap between the item width and the drawn corner span; for example a width of 100
                // with corners 96 apart gives 4.
                selectedWidthOffset = this.selectedItem.Width - (Corners[1].X - Corners[0].X);
            }

            if(draw)
                 OGdesigner.Draw();
        }

        /// <summary>
        /// Assumes selectedItem is not null.
        /// </summary>
        public void FinishPreview()
        {
            OGdesigner.SelectedClear();
            OGdesigner.HiLiteClear();
            lastHiLiteID = -1;

            OGdesigner.PreviewEnd();

            this.Corners = null;

            // refill entity list used for undo/redo
            if (selectedItem.DrawData != null)
            {
                // prevent scene remove starting because it will crash and not finish finding entities to delete
                if (selectedItem.BlockInstance != null)
                    if (selectedItem.BlockInstance.BlockReference != null)
                        if (selectedItem.BlockInstance.BlockReference.Symbol.Length > 10000)
                        {
                            OGdesigner.SceneClear();
                            nukedScene = true;
                            return;
                        }

                for (int i = 0; i < selectedItem.DrawData.Length; i++)
                {
                    if (selectedItem.DrawData[i] != null)
                        OGdesigner.SceneRemove(selectedItem.DrawData[i].ID);
                }
            }
        }

        /// <summary>
        /// Fires once after edits stop, then syncs the layer panel to the layout being edited.
        /// </summary>
        private void LayerRefreshTimer_Tick(object sender, EventArgs e)
        {
            layerRefreshTimer.Stop();

            if (selectedItem != null)
            {
                LayoutDrawingPageItem lay = selectedItem as LayoutDrawingPageItem;

                if (lay != null)
                {
                    PrintDesigner.ViewportLayers.Viewport = lay;
                    PrintDesigner.ViewportLayers.SyncLayers = lay.SyncLayersToDesign;
                    PrintDesigner.ViewportLayers.UpdateLayers(lay.LayerMgr);
                }
            }
        }

        /// <summary>
        /// Leaves the command with nothing selected, so later handlers fall through to the base
        /// behaviour.
        /// </summary>
        private void CleanBeforeEnd()
        {
            selectedItem = null;
            Corners = null;
            draggingSelectedStart = null;
            selectedEntities.Clear();
        }

        /// <summary>
        /// This will set a new undo point on creation until FinishPreview is called. If we are moving the drawings inside, we need to do that
        /// </summary>
        public void UpdateUndo()
        {
            base.undoRedo.ForgetBefore();
            // also for detailed transforms where we don't want to preview the whole thing, we need to start the undo before we change anything
            base.undoRedo.CreateUndo();
        }


        /// <summary>
        /// Returns true if we need to add to the undo/redo
        /// </summary>
        private bool CompleteUndoRedo()
        {
            bool done = false;

            if (selectedItem != null)
            {
                // if the size changed
                bool sizeChanged = false;
                LayoutDrawingPageItem lay = selectedItem as LayoutDrawingPageItem;
                if (lay != null)
                {
                    // The comparison is exact, so even a tiny change in X or Y counts as an edit.
                    sizeChanged = lay.ScaleTo != originalScaleTo ||
                        selectedItem.X != originalX ||
                        selectedItem.Y != originalY;
                }
                else
                {
                    sizeChanged = selectedItem.Width != originalWidth ||
                        selectedItem.X != originalX ||
                        selectedItem.Y != originalY;
                }

                if (sizeChanged)
                {
                    // add undo if did something

                    base.undoRedo.CreateRedo();
                    base.CreateUndoItem();
                    done = true;
                }
            }

            // if we haven't actually edited the drawing, reset it

            if (!done)
            {
                base.undoRedo.ForgetBefore();
            }

            return done;
        }
    }
}
