/*
 * Writes the current selection to a CAD file that the user chooses. One selection step gathers
 * entities, and a right-click calls Execute. With nothing selected, Execute cancels. Otherwise it
 * asks for a file path, copies the selection into a fresh entity manager and passes that manager,
 * with the designer, to the CAD export. The busy state is shown around the export, and a failure
 * ends as a notification or an error report instead of an exception leaving the command.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Exports only the selected entities to a DWG or DXF file: like ExportCAD, but the export
    /// reads an entity manager that holds the selection alone.
    /// </summary>
    class ExportCADSelection : baseOpenGLCommand
    {
        SelectionStep select;

        public ExportCADSelection(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)CommandID.ExportCAD;
            _name = "ExportCADSelection";
            StatusBarName = "EXPORT CAD SELECTION";
            showEndButton = true;
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Select entities to export, right-click to finish", StatusBarName), "Select");
            steps = new System.Collections.Generic.List<OperationStep> { select };
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return Execute();
            return base.HandleMouseUp(e);
        }

        public override bool Execute()
        {
            // The cancel path and the normal path both end through base.Execute, so the return
            // value always comes from the base.
            if (selectedEntities.Count == 0)
            {
                RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - Nothing selected", StatusBarName));
                return base.Execute();
            }
            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.Title = "Select Export Location";
                saveFileDialog1.Filter = "DWG/DXF Files (.DWG, .DXF)|*.DWG; *.DXF;";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // The export reads entities from this manager, so only the selected ones are
                    // written.
                    EntityManager selection = new EntityManager();
                    selection.SetEntities(selectedEntities.ToList());
                    designer.UI.ShowUIBusy(true);
                    try
                    {
                        // A false return shows an attention notification, a thrown exception goes
                        // to HandleError, and success shows a toast naming only the file, without
                        // its folder.
                        if (!new CADController().ExportCADFile(saveFileDialog1.FileName, selection, designer))
                            designer.UI.ShowNotificationBar("Unable to complete export. ", BaseDesigner.AppUIController.NotificationType.Attention, 0, true);
                        else
                            designer.UI.ShowToastNote("Exported " + Path.GetFileName(saveFileDialog1.FileName), false);
                    }
                    catch (Exception e)
                    {
                        designer.UI.HandleError("Export CAD Error", e);
                    }
                    // Busy is cleared after the try/catch, so it is reset whether the export
                    // succeeded, failed or threw.
                    designer.UI.ShowUIBusy(false);
                }
            }
            // The count is the size of the selection, and this status is raised even when the save
            // dialog was cancelled.
            RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Exported {1} entities", StatusBarName, selectedEntities.Count));
            return base.Execute();
        }
    }
}
