/*
 * Pastes a copy selection into a print page, with one copy per copy point, each shifted by that
 * point minus the basepoint. When the source drawing is also a print designer, selected entities
 * that belong to a page item are gathered into a set of page items. Each such page item is then
 * copied whole through CopyPageItem and relocated. The other entities are copied one by one, after
 * products and connected splines and texts have been filtered out. Copied revision clouds take
 * their audit correction along. All pasted entities are added to the scene in one batch inside one
 * undo/redo pair, and any exception is reported and cancels the command.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Copy")]
    public class PrintCopy : Copy
    {

        public PrintCopy(PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = (int)DesignerCommandIDEnum.Copy;
            _name = "PrintCopy";
            _shortcutKey = "c";
            _canOverride = true;
            StatusBarName = "PRINT COPY";
        }

        protected override CommandExecutionInfo CommitStep(bool doUndo = true)
        {
            try
            {
                // Null when the source drawing's data is not print designer data; every selected
                // entity is then copied as a plain entity.
                PrintDesignerData sourceDesigner = Project.Project.Instance.GetDrawingData(sourceDesignerID) as PrintDesignerData;
                PrintPageDesigner.PrintDesigner destinationDesigner = designer as PrintPageDesigner.PrintDesigner;
                // When any of these conditions fails, nothing is pasted, and the method still
                // returns null.
                if (selectedEntities != null && copyPoints.Count > 0 && basepoint.Complete && destinationDesigner != null)
                {
                    undoRedo.CreateUndo(null);
                    List<Entity> pastedEntities = new List<Entity>();
                    // Each copy point v1 gives the offset v1 minus the basepoint; for example,
                    // basepoint (0,0) with copy points (5,0) and (10,0) pastes two copies shifted
                    // 5 and 10 along X.
                    foreach (var v1 in copyPoints)
                    {
                        List<Entity> movingEntities = new List<Entity>();
                        // A set, so that several selected entities from the same page item produce
                        // only one copy of that item.
                        HashSet<BasePageItem> pageItems = new HashSet<BasePageItem>();
                        if (sourceDesigner == null)
                        {
                            movingEntities.AddRange(selectedEntities);
                        }
                        else
                        {
                            foreach (Entity ent in selectedEntities)
                            {
                                BasePageItem pageItem = sourceDesigner.PageItems.GetPageItemFromEntities(ent);
                                if (pageItem != null)
                                {
                                    pageItems.Add(pageItem);
                                }
                                else
                                {
                                    movingEntities.Add(ent);
                                }
                            }
                        }
                        bool wasCorrect = false;
                        // Iterating backwards lets RemoveAt drop items without shifting the
                        // indexes still to be visited.
                        for (int i = movingEntities.Count - 1; i >= 0; i--) //cannot have products or wires (connected) in a print
                        {
                            if (movingEntities[i] is ProductInsert)
                            {
                                movingEntities.RemoveAt(i);
                                wasCorrect = true;
                            }
                            else if (movingEntities[i] is Spline)
                            {
                                if (((Spline)movingEntities[i]).ConnectionID > 0)
                                {
                                    movingEntities.RemoveAt(i);
                                    wasCorrect = true;
                                }
                            }
                            else if (movingEntities[i] is Text)
                            {
                                if (((Text)movingEntities[i]).ConnectionID > 0)
                                {
                                    movingEntities.RemoveAt(i);
                                    wasCorrect = true;
                                }
                            }
                        }

                        if (wasCorrect)
                        {
                            // Shown inside the per-point loop, so it can appear once for each copy
                            // point.
                            designer.UI.ShowNotificationBar("You cannot copy products or wires into a print page.", BaseDesigner.AppUIController.NotificationType.Warning);
                        }

                        // If filtering leaves neither entities nor page items, the command cancels
                        // and returns before anything is added to the scene.
                        if (movingEntities.Count <= 0 && pageItems.Count <= 0)
                        {
                            Cancel();
                            return null;
                        }

                        // The dictionary maps each original entity to its copy, so the originals'
                        // IDs can be matched to the copies' IDs below.
                        var copied = designer.EntManager.CopyEntsToDictionary(movingEntities, true);
                        foreach (var item in copied.Keys)
                        {
                            copied[item].Move(v1 - basepoint.Location);
                            destinationpoint.ReferencePoints.Clear();
                            destinationpoint.ReferencePoints.AddRange(copyPoints);
                            destinationpoint.ReferencePoints.Add(v1);

                            // A copied revision cloud that has a correction gets that correction
                            // copied, and the new correction is pointed at the copied cloud; the
                            // link is made only when exactly one node comes back.
                            if (item is RevisionCloud && designer.AuditCorrectPanel != null)
                            {
                                var correction = Project.Project.Instance.CorrectionManager.GetCloudCorrection(designer.DesignerID, item.ID);
                                if (correction != null)
                                {
                                    var cList = designer.AuditCorrectPanel.CopyCorrectionNodes(new Correction[] { correction }, designer.DesignerID);
                                    if (cList != null && cList.Count == 1)
                                    {
                                        cList[0].CloudID = copied[item].ID;
                                    }
                                }
                            }
                        }

                        List<BasePageItem> pageItemList = new List<BasePageItem>();
                        List<BasePageItem> legends = new List<BasePageItem>();
                        foreach (var item in pageItems)
                        {
                            if (item != null)
                            {
                                if (item is LegendPageItem)
                                {
                                    legends.Add(item);
                                }
                                else
                                {
                                    pageItemList.Add(item);
                                }
                            }
                        }
                        // Legends are moved to the end of the list, so they are copied and
                        // relocated after every other page item for this point.
                        pageItemList.AddRange(legends);

                        foreach (var item in pageItemList)
                        {
                            var pageItem = destinationDesigner.PageItems.CopyPageItem(item);
                            // The copy keeps the original's position plus this copy point's
                            // offset, and Update rebuilds its draw data there.
                            pageItem.Relocate(item.Basepoint + (v1 - basepoint.Location));
                            pageItem.Update();
                            if (pageItem.DrawData != null)
                            {
                                pastedEntities.AddRange(pageItem.DrawData);
                            }
                        }



                        pastedEntities.AddRange(copied.Values);
                    }
                    // The scene is updated once, after every copy point has been processed, and
                    // the redo snapshot records all pasted entities.
                    OGdesigner.SceneAdd(pastedEntities);
                    OGdesigner.Draw();
                    undoRedo.CreateRedo(pastedEntities);
                    CreateUndoItem();
                    // Copy points are cleared so the next commit starts from an empty list.
                    copyPoints.Clear();
                }
            }
            catch (Exception e)
            {
                designer.UI.HandleError("Unable to commit copy step", e, "Commit Step");
                Cancel();
            }
            return null;
        }

    }
}
