/*
 * Finishes a leader command: the vertices collected by the inherited Line steps become one
 * polyline with an anchor cap at its end, which is added to the scene, selected and recorded for
 * undo and redo. With fewer than two vertices the command only reports that it was canceled.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Arrow : Line
    {
        public Arrow(OpenGLDesigner designer) : base(designer)
        {
            _name = "Leader";
            StatusBarName = "LEADER";
            basepoint.hint = string.Format("{0} - Left-click first vertex", StatusBarName);
            repeat.hint = string.Format("{0} - Left-click next vertex or right-click to complete", StatusBarName);
        }

        public override bool Execute()
        {
            // The undo snapshot is taken and the preview is ended before the vertex count is
            // checked, so both happen even when the command is canceled.
            undoRedo.CreateUndo(null);
            OGdesigner.PreviewEnd();
            if (Points.Count() > 1)
            {
                var polyline = designer.EntManager.CreateLine(Points.ToArray(), LineColor, LineStyle, -1);
                polyline.EndCap = new LineCap(LineCap.CapStyle.Anchor);
                OGdesigner.SceneAdd(new Entity[] { polyline }, true);
                selectedEntities.Clear();
                selectedEntities.Add(polyline);
                // Redo is recorded from the selection, which at this point holds only the new
                // leader polyline.
                undoRedo.CreateRedo(selectedEntities);
                
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - Leader Created with {0} vertices", Points.Count(), StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
