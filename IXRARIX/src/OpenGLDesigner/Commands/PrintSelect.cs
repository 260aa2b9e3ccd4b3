/*
 * Runs the print-page select tool: mouse and keyboard input on the page picks entities, drags
 * them, deletes them, and copies or pastes them. All of this goes through the shared
 * selectedEntities set. StepCompleted decides what the properties panel shows for the current
 * selection, and for a lone grip-editable page item or a lone text entity it hands off to an edit
 * command. A left mouse-down arms a drag, and a move past a small pixel threshold hands the
 * selection to MovePrint. Delete, Ctrl+C and Ctrl+V act on the same set. Paste chooses between an
 * in-app copy, a copy from another project, a bitmap or a single dropped file.
 */
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Select command for the print designer, built on basePrintCommand and working against both
    /// the print designer and its OpenGL view (OGdesigner).
    /// </summary>
    public class PrintSelect : basePrintCommand
    {
        /// <summary>
        /// The constructor builds the pick and repeat steps before enabling chained selection, so
        /// currentStep already points at the pick step.
        /// </summary>
        public PrintSelect(PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 9;
            _name = "PrintSelect";
            _shortcutKey = "ps";
            _canOverride = true;
            StatusBarName = "SELECT";
            focusOpenGLStart = false;

            DefineSteps();
            ChainSelection = true;
        }
        /// <summary>
        /// First step: clicking entities on the page.
        /// </summary>
        private SelectionStep pick;
        /// <summary>
        /// Wraps pick so that further clicks keep adding to the selection after the first pick.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Both steps turn off global and layer filters, so filter settings do not narrow what can
        /// be selected on a print page.
        /// </summary>
        private void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.Selecting, string.Format("{0} - Left-click to select", StatusBarName), "Select")
            {
                UseGlobalFilters = false,
                UseLayerFilters = false
            };
            repeat = new RepeatStep(pick, this, StatusTypes.Selecting, "{0} - Left-click to select more", StatusBarName, 1);

            steps = new List<OperationStep>() { pick, repeat };
            currentStep = pick;
        }

        /// <summary>
        /// Replaces the whole selection with the given list, then runs the same panel and highlight
        /// logic as a finished click. Duplicates collapse because the selection is a hash set.
        /// </summary>
        public void QuickSelect(List<Entity> select, bool activateTab = true)
        {
            OGdesigner.SetCurrentCommand(this);
            selectedEntities = select.ToHashSet();
            StepCompleted();
        }
        /// <summary>
        /// Selects the block instance of the page item with the given ID. If no item matches or it
        /// has no block instance, StepCompleted runs with an empty selection, which clears the page
        /// item properties and loads the side panel.
        /// </summary>
        public void QuickSelectPageItem(int pageItemID, bool activateTab = true)
        {
            OGdesigner.SetCurrentCommand(this);
            selectedEntities.Clear();
            // FirstOrDefault gives null when no item has this ID, and the null check below relies
            // on that.
            var pageItem = PrintDesigner.PageItems.ItemList.Where(x => x.ID == pageItemID).FirstOrDefault();
            if (pageItem != null && pageItem.BlockInstance is not null)
            {
                selectedEntities.Add(pageItem.BlockInstance);
            }
            StepCompleted();
        }

        /// <summary>
        /// Rebuilds highlighting and the properties panel from selectedEntities after each
        /// selection step. The selection is split into page items and plain entities, and the panel
        /// content depends on that mix.
        /// </summary>
        protected override void StepCompleted()
        {
            // unhilight currently hilited entities AND 'clear' out the hilited entities list in one action
            OGdesigner.SelectedClear();

            // Hide Apps Panel
            OGdesigner.UI.RaiseUISetSidePanelVisibility(SidePanelTypes.AppPanel, false);
            // Page items found for the selected entities, with the rest kept as plain entities for
            // the mixed-selection check.
            List<BasePageItem> pageItems = PrintDesigner.PageItems.GetPageItemFromEntities(selectedEntities);
            List<Entity> nonPageItemEnts = PrintDesigner.PageItems.NonPageItemEnts(selectedEntities);
            bool deferSetHilites = false;
            if (pageItems != null && pageItems.Count > 0)
            {
                // A mix of page items and plain entities has no common property set. For example,
                // 2 page items and 3 lines give the text "5 selected items have no shared
                // properties".
                if (nonPageItemEnts.Count > 0)
                {
                    PrintDesigner.PrintProperties.NoPropsText = string.Format("{0} selected items have no shared properties", (pageItems.Count + nonPageItemEnts.Count));
                    PrintDesigner.PrintProperties.SetPageItemProperties(null);
                }
                else if (pageItems.Count == 1)
                {
                    // A single grip-editable page item skips the property panel: control passes to
                    // PageItemEdit and this method returns early.
                    if (pageItems[0] is GrabEditInterface)
                    {// quickedit and we're done
                        PageItemEdit gripEdit = new(PrintDesigner);
                        // This command's status handler is detached before the grip editor takes
                        // over, and the grip editor is attached instead, so the designer follows
                        // the new command's status.
                        OnCommandStatusChanged -= designer.CurrentCommand_OnCommandStatusChanged;
                        OGdesigner.SelectedClear();
                        gripEdit.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        gripEdit.QuickEdit(pageItems[0]);
                        OGdesigner.SetCurrentCommand(gripEdit);
                        return;
                    }
                    else
                        PrintDesigner.PrintProperties.SetPageItemProperties(pageItems.ToArray());
                }
                else
                    PrintDesigner.PrintProperties.SetPageItemProperties(pageItems.ToArray());
                // Page items are highlighted through their DrawData rather than the picked entity,
                // and any plain entities are added after them.
                foreach (BasePageItem pageItem in pageItems)
                    OGdesigner.SelectedAdd(pageItem.DrawData);
                if (nonPageItemEnts != null && nonPageItemEnts.Count > 0)
                    OGdesigner.SelectedAdd(nonPageItemEnts);
            }
            else if (selectedEntities.Count > 0) // We have some regular entities selected
            {
                PrintDesigner.PrintProperties.SetEntityProperties(selectedEntities.ToArray());
                // A lone text entity opens TextEdit in quick-edit mode on that entity. Execution
                // then continues, so the rest of this method still runs.
                if (selectedEntities.Count == 1 && selectedEntities.FirstOrDefault() is Text)
                {
                    TextEdit temp = new(OGdesigner);

                    OGdesigner.SelectedClear();
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    temp.selectedEntities.Add(selectedEntities.First());

                    temp.QuickEdit();
                    OGdesigner.SetCurrentCommand(temp);
                }
                OGdesigner.SelectedAdd(selectedEntities);
            }
            else
            {
                PrintDesigner.PrintProperties.SetPageItemProperties(null);
            }
            // The window-selection flag is reset so the next pick starts as a plain click.
            pick.windowSelection = false;

            if (!deferSetHilites)
            {
                // Status hint for both steps, e.g. "SELECT - 3 object(s) selected - ...".
                pick.hint = repeat.hint = string.Format("{1} - {0} object(s) selected - Press control key to deselect an object", selectedEntities.Count(), StatusBarName);
                OGdesigner.Draw();
            }
            // An empty selection loads the selection side panel. Otherwise the properties panel is
            // brought forward.
            if (selectedEntities.Count == 0)
                OGdesigner.UI.RaiseUILoadSidePanelSelected(true);
            else
                OGdesigner.UI.RaiseUISelectSidePanel(SidePanelTypes.Properties);
        }

        /// <summary>
        /// Returns the command to its first step with nothing previewed, highlighted or selected.
        /// </summary>
        private void Reset()
        {
            stepID = 0;
            previewEntities = null;
            pick.Complete = false;

            OGdesigner.SelectedClear();

            selectedEntities.Clear();
            currentStep = pick;
        }

        /// <summary>
        /// On a locked print page, key handling passes straight to the base class, so Delete, copy
        /// and paste do nothing here.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (PrintDesigner.Locked)
                return base.HandleKeyDown(e);
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                if (selectedEntities != null && selectedEntities.Count > 0)
                {
                    OGdesigner.SelectedClear();
                    // Correction clouds are removed from the selection first. If only clouds were
                    // selected the set ends up empty, and the user is told why nothing was
                    // deleted.
                    Erase.RemoveCorrectionCloudsFromList(ref selectedEntities, designer.DesignerID);
                    if (selectedEntities.Count <= 0)
                    {
                        designer.UI.ShowNotificationBar("Correction clouds cannot be directly deleted, you must either complete or remove the corresponding correction.", NotificationType.ERROR, LongNotificationTime);
                        OGdesigner.HiLiteClear();
                        OGdesigner.Draw();
                        RaiseCommandStatusChanged(StatusTypes.Selecting, string.Format("{1} - Selected {0} objects", selectionCount, StatusBarName));
                        PrintDesigner.UIUpdater.UpdateRibbonBar(PrintDesigner);
                    }
                    else
                    {
                        // The undo snapshot covers only plain entities. Page items are removed
                        // from the scene and from the page item list before the entities
                        // themselves are removed from the entity manager and the scene.
                        undoRedo.CreateUndo(PrintDesigner.PageItems.NonPageItemEnts(selectedEntities));
                        List<BasePageItem> pageItems = PrintDesigner.PageItems.GetPageItemFromEntities(selectedEntities);
                        if (pageItems.Count > 0)
                        {
                            foreach (BasePageItem pageItem in pageItems)
                            {
                                OGdesigner.SceneRemove(pageItem.DrawData);
                            }
                            PrintDesigner.PageItems.RemovePageItems(pageItems);
                        }
                        PrintDesigner.EntManager.RemoveEntities(selectedEntities);
                        OGdesigner.SceneRemove(selectedEntities);
                        selectedEntities.Clear();
                        OGdesigner.UI.RaiseUISetSidePanelVisibility(SidePanelTypes.AppPanel, false);
                        OGdesigner.HiLiteClear();
                        // The redo entry is created with null, and both the undo and redo entries
                        // are then recorded under "Delete".
                        undoRedo.CreateRedo(null);
                        CreateUndoItem("Delete");
                        OGdesigner.Draw();
                        RaiseCommandStatusChanged(StatusTypes.Selecting, string.Format("{1} - Selected {0} objects", selectionCount, StatusBarName));
                        PrintDesigner.UIUpdater.UpdateRibbonBar(PrintDesigner);
                    }
                }
            }
            else if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                // Copying needs at least one selected entity. The selection goes to the project's
                // copy/paste manager under this designer's ID.
                if (selectedEntities.Count > 0)
                {
                    Project.Project.Instance.CopyPasteMgr.AddToClipboard(designer.DesignerID, selectedEntities.ToArray(), true);
                    RaiseCommandStatusChanged(StatusTypes.KeyboardPrompt, string.Format("{0} - Selection copied to clipboard", StatusBarName));
                }
            }
            else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
            {
                // Set when the clipboard content is treated as coming from another project, which
                // blocks the in-app paste further down.
                bool importExternal = false;
                if (Clipboard.ContainsData("VC_CopyPaste"))
                {
                    var data = Clipboard.GetDataObject();
                    if (data != null)
                    {
                        var clipboardFilepath = data.GetData("VC_CopyPaste") as string;
                        if (!string.IsNullOrWhiteSpace(clipboardFilepath))
                        {
                            // With no in-app copy, or no copy time recorded, the clipboard file is
                            // always imported as an external paste.
                            if (!Project.Project.Instance.CopyPasteMgr.CanPaste || !Project.Project.Instance.CopyPasteMgr.copiedDate.HasValue)
                            {
                                importExternal = true;
                                designer.UI.RaiseCopyPasteFromOtherProject(clipboardFilepath);
                            }
                            else
                            {
                                // The timestamp stored in the clipboard data file is compared
                                // field by field with the time of the in-app copy, and the paste
                                // counts as external only when the file is newer. For example, a
                                // copy made at 10:15:30 and a file stamped 10:16:02 differ first
                                // at the minute, so importExternal becomes true. An identical time
                                // down to the second gives false, and the in-app copy is used.
                                var clipboardDate = Project.Project.Instance.CopyPasteMgr.copiedDate.Value;
                                var data2 = Project.Project.Instance.JsonRuleLookup.LoadCopyPasteData(clipboardFilepath);
                                if (data2 != null)
                                {
                                    if (data2.year > clipboardDate.Year)
                                        importExternal = true;
                                    else if (data2.year == clipboardDate.Year)
                                    {
                                        if (data2.month > clipboardDate.Month)
                                            importExternal = true;
                                        else if (data2.month == clipboardDate.Month)
                                        {
                                            if (data2.day > clipboardDate.Day)
                                                importExternal = true;
                                            else if (data2.day == clipboardDate.Day)
                                            {
                                                if (data2.hour > clipboardDate.Hour)
                                                    importExternal = true;
                                                else if (data2.hour == clipboardDate.Hour)
                                                {
                                                    if (data2.minute > clipboardDate.Minute)
                                                        importExternal = true;
                                                    else if (data2.minute == clipboardDate.Minute)
                                                        importExternal = data2.second > clipboardDate.Second;
                                                }
                                            }
                                        }
                                    }
                                    if (importExternal)
                                    {
                                        designer.UI.RaiseCopyPasteFromOtherProject(clipboardFilepath);
                                    }
                                }
                            }
                        }
                    }
                }
                // Paste order: first an in-app copy that is not overridden by an external import,
                // then a bitmap on the clipboard, then a single dropped file.
                if (Project.Project.Instance.CopyPasteMgr.CanPaste && !importExternal)
                {
                    PrintCopy temp = new(designer as IXRARIX.PrintPageDesigner.PrintDesigner);
                    OGdesigner.SelectedClear();
                    OGdesigner.PropertyPanel.SetEntityProperties(null);
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(temp);
                    // PrintCopy receives the copied entities together with their source designer
                    // and base point, and places them.
                    temp.QuickCopy(Project.Project.Instance.CopyPasteMgr.GetFromClipboard(designer.DesignerID),
                                   Project.Project.Instance.CopyPasteMgr.ClipBoardSourceDesignerID,
                                   Project.Project.Instance.CopyPasteMgr.ClipBoardBasepoint);
                }
                // Check if the Clipboard contains Bitmap data 
                else if (Clipboard.ContainsImage())
                {
                    // Get the image to paste
                    System.Drawing.Image toPaste = Clipboard.GetImage();
                    // Images with zero width or height are ignored.
                    if (toPaste != null && toPaste.Width > 0 && toPaste.Height > 0)
                    {
                        PlaceImage temp = new(OGdesigner);
                        OGdesigner.SelectedClear();
                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        OGdesigner.SetCurrentCommand(temp);
                        temp.QuickPlace(toPaste);
                    }
                }
                else if (Clipboard.ContainsFileDropList())
                {
                    var fileList = Clipboard.GetFileDropList();
                    // Only a single dropped file is handled. Lists with several files are ignored.
                    if (fileList.Count == 1)
                    {
                        var firstFile = fileList[0];
                        if (!string.IsNullOrWhiteSpace(firstFile))
                        {
                            try
                            {
                                var ext = Path.GetExtension(firstFile);
                                if (ext is not null)
                                {
                                    ext = ext.ToLowerInvariant();
                                    // The project's own copy/paste data file is matched by its
                                    // full path and goes through the cross-project paste, whatever
                                    // its extension.
                                    if (firstFile == Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, ReadJsonRules.copyPasteDataFilename))
                                    {
                                        designer.UI.RaiseCopyPasteFromOtherProject(firstFile);
                                    }
                                    else if (ext == ".dwg" || ext == ".dxf")
                                    {
                                        ImportCAD temp = new(OGdesigner);
                                        OGdesigner.SelectedClear();
                                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                        OGdesigner.SetCurrentCommand(temp);
                                        // Dropped DWG/DXF files are imported with base point
                                        // picking turned on.
                                        temp.pickBasepoint = true;
                                        temp.QuickCadImport(firstFile, true);
                                    }
                                    else if (ext == ".pdf" || ext == ".png" || ext == ".gif" || ext == ".jpg" || ext == ".bmp" || ext == ".tiff" || ext == ".tif" || ext == ".wmf" || ext == ".emf")
                                    {
                                        // PDF and raster or metafile images go to PlaceImage with
                                        // the path as its optional parameter. The extension was
                                        // lowercased earlier, so the checks ignore case.
                                        PlaceImage temp = new(OGdesigner);
                                        OGdesigner.SelectedClear();
                                        OGdesigner.PropertyPanel.SetEntityProperties(null);
                                        temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                        OGdesigner.SetCurrentCommand(temp);
                                        temp.OptionalParameter = firstFile;
                                        temp.Start();
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            // Every branch, including a paste, ends by passing the key to the base handler.
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Drag state shared by the mouse handlers: mouse-down sets it, mouse-move turns it into a
        /// move, and mouse-up clears couldMove.
        /// </summary>
        bool couldMove = false;
        OpenGLDesigner.PickPointData couldMoveStart;
        Vector3 couldMovePt;
        Entity couldMoveEnt = null;
        /// <summary>
        /// After a left-button press on a movable entity, moving more than 5 pixels in screen space
        /// starts MovePrint. From a press at (100,100), the point (104,103) is exactly 5 away and
        /// does nothing, while (104,104) is about 5.66 away and starts the move.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (!PrintDesigner.Locked)
            {
                OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                if (couldMove && Vector3.Distance(couldMovePt, new(e.X, e.Y, 0)) > 5)
                {
                    MovePrint temp = new(PrintDesigner);
                    OGdesigner.SelectedClear();
                    temp.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    // The pressed entity joins the moved set even when it was not selected, so
                    // dragging an unselected item moves it together with the current selection.
                    if (!selectedEntities.Contains(couldMoveEnt) && couldMoveEnt is not null)
                        temp.selectedEntities.Add(couldMoveEnt);
                    foreach (Entity ent in selectedEntities)
                        temp.selectedEntities.Add(ent);
                    temp.QuickMove(couldMoveStart);
                    OGdesigner.SetCurrentCommand(temp);
                }
            }
            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// A right-click with nothing selected repeats the last command if it allows that.
        /// Otherwise it clears the selection and calls Execute, which removes the highlights and
        /// clears the property panels.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if ((selectionCount == 0) && (designer.LastCommand is not null) && designer.LastCommand.CanBeRepeatedWithRightClick)
                {
                    designer.ExecuteCommand(designer.LastCommand.ID, new CommandArgs(0, designer.LastCommand.Name, ""));
                    return false;
                }
                couldMoveEnt = null;
                OGdesigner.UI.RaiseUISetSidePanelVisibility(SidePanelTypes.AppPanel, false);
                PrintDesigner.PrintProperties.NoPropsText = "Select page items to modify properties";
                selectedEntities.Clear();
                return Execute();
            }
            // Releasing any other button ends a possible drag without starting a move.
            couldMove = false;

            base.HandleMouseUp(e);

            return true;
        }
        public override bool HandleMouseDown(MouseEventArgs e)
        {
            if (!PrintDesigner.Locked)
            {
                base.HandleMouseDown(e);
                if (e.Button == MouseButtons.Left)
                {
                    // When entities overlap, only the first ID returned is used. An ID of 0, or an
                    // empty list, means empty space.
                    List<uint> entityIds = OGdesigner.PickGetEntityIds(e.X, e.Y); // Multiple selection for entities that are overlapping
                    int entityId = 0;
                    if (entityIds.Count > 0)
                        entityId = (int)entityIds[0];
                    if (entityId > 0)
                    {
                        Entity? ent = OGdesigner.EntManager.FilterEntSelection(entityId)!;
                        bool notTitleBlocK = true;
                        if (ent is not null)
                        {
                            var pageItem = PrintDesigner.PageItems.GetPageItemFromEntities(ent);

                            // Title block page items are never armed for dragging.
                            if (pageItem != null && pageItem is TitleBlockPageItem)
                            {
                                notTitleBlocK = false;
                            }
                        }
                        if (ent is not null && entityId != 0 &&
                            e.Button == MouseButtons.Left && notTitleBlocK)
                        {
                            couldMoveEnt = ent;
                            couldMove = true;
                            couldMovePt = new Vector3(e.X, e.Y, 0);
                            couldMoveStart = OGdesigner.PickGetPointData(e.X, e.Y);
                        }
                    }
                // We didn't click on an item thus far
                    else
                    {
                        couldMove = false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// StepCompleted runs before the pick step begins, so entities selected before the command
        /// started are shown with their properties.
        /// </summary>
        public override void Start()
        {
            PrintDesigner.PrintProperties.SetCommandProperties(null); // Remove any command specific properties and show page item props since we've hilited entities
            PrintDesigner.PrintProperties.SetPageItemProperties(null);
            currentStep = pick;
            StepCompleted(); // see if there are any hilited entities, put us in Repeat mode if there are
            currentStep.Begin();

            RaiseCommandStatusChanged(StatusTypes.KeyboardPrompt, string.Format("{0} - Click objects to add or remove them from selection - Press control key to deselect an object", StatusBarName));
        }
        /// <summary>
        /// Cancelling also clears the selection visuals through Execute.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Execute();
            PrintDesigner.PrintProperties.SetPageItemProperties(null);
        }
        /// <summary>
        /// Finishes the command by clearing the selection, any preview, the selection window and
        /// the highlights, then redrawing. It always returns true.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            OGdesigner.PreviewEnd();
            OGdesigner.SelectionWindowDisplay = false;
            OGdesigner.HiLiteClear();
            OGdesigner.Draw();

            // Remove any command specific properties and show page item props since we've hilited entities
            if (PrintDesigner.PrintProperties is not null)
            {
                PrintDesigner.PrintProperties.SetCommandProperties(null);
                PrintDesigner.PrintProperties.SetPageItemProperties(null);
            }
            return true;
        }
    }
}
