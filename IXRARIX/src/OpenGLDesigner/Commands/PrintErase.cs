/*
 * Erases the selection from a print page. Correction clouds are dropped from the selection first;
 * if that leaves nothing, the user is warned. Before anything is deleted, an undo snapshot of the
 * selected entities that belong to no page item is taken. Page items that own any selected entity
 * are removed whole, both from the scene and from the page item collection. The remaining selected
 * entities are removed from the entity manager and the scene, then the ribbon is refreshed and the
 * highlight cleared.
 */
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WinForm = System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Erase")]
    public class PrintErase : Erase
    {
        private const int noticationBarTimeout = LongNotificationTime;
        public PrintErase(PrintDesigner designer) : base(designer)
        {
            _id = (int)DesignerCommandIDEnum.Erase;
            _name = "PrintErase";
            _shortcutKey = "e";
            _canOverride = true;
            StatusBarName = "ERASE";
        }
        public override bool Execute()
        {
            try
            {
                if (selectedEntities != null)
                {
                    // True when anything was selected before filtering; if the filter then empties
                    // the selection, everything removed was a correction cloud and the warning is
                    // shown. An empty selection from the start cancels without a warning.
                    bool wasCloud = selectedEntities.Count > 0;
                    RemoveCorrectionCloudsFromList(ref selectedEntities, designer.DesignerID);
                    if (selectedEntities.Count <= 0)
                    {
                        if(wasCloud)
                        {
                            designer.UI.ShowNotificationBar("Correction clouds cannot be directly deleted, you must either complete or remove the corresponding correction.", NotificationType.Warning, noticationBarTimeout);
                        }
                        Cancel();
                        return false;
                    }
                    PrintPageDesigner.PrintDesigner printDesigner = (PrintPageDesigner.PrintDesigner)this.designer;

                    // The undo snapshot holds only the selected entities that belong to no page
                    // item.
                    undoRedo.CreateUndo(printDesigner.PageItems.NonPageItemEnts(selectedEntities));

                    // Every page item owning any selected entity is removed in full, so all its
                    // draw data leaves the scene, not only the selected pieces.
                    List<BasePageItem> pageItemList = printDesigner.PageItems.GetPageItemFromEntities(selectedEntities);
                    if (pageItemList.Count > 0)
                    {
                        //remove pageitem objects from scene
                        foreach (BasePageItem pageItem in pageItemList)
                        {
                            OGdesigner.SceneRemove(pageItem.DrawData);
                        }
                        printDesigner.PageItems.RemovePageItems(pageItemList);

                    }
                    designer.EntManager.RemoveEntities(selectedEntities);
                    OGdesigner.SceneRemove(selectedEntities);
                    undoRedo.CreateRedo(null);
                    CreateUndoItem("Delete");

                    printDesigner.UIUpdater.UpdateRibbonBar(printDesigner);
                }

                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, string.Format("{1} - Removed {0} objects", selectionCount, StatusBarName));

                selectedEntities.Clear();

                OGdesigner.HiLiteClear();

                OGdesigner.Draw();

                return true;
            }
            catch (Exception e)
            {
                // Any exception is reported to the user, the command is cancelled, and false is
                // returned.
                designer.UI.HandleError("Unable to execute erase", e, "Execute");
                Cancel();
                return false;
            }
        }
    }
}
