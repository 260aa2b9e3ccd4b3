/*
 * Draws an out-of-scope region as a closed hatched polygon, reusing the vertex handling inherited
 * from RevCloud. Mouse moves preview the polygon closed through the cursor position. Execute
 * closes the vertex ring and asks the entity manager for a hatch entity. The inherited arc size
 * setting is overridden and hidden from the property grid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.Common;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using IXRARIX.SharedData;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class is used to create Out of Scope polygons
    /// </summary>
    [DisplayName("Out Of Scope")]
    public class Hatch : RevCloud
    {
        public Hatch(OpenGLDesigner designer) : base(designer)
        {
            _id = 44;
            _name = "Hatch";
            _shortcutKey = "kk";
            StatusBarName = "OUT OF SCOPE POLYGONAL";
            DefineSteps();
            // The vertex list starts empty; the preview and Execute both read from it.
            Points = new List<Vector3>();
        }

        /// <summary>
        /// Hidden from the property grid, since this command's drawing code never reads it.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Arc Size")]
        public override double ArcSize { get; set; }

        /// <summary>
        /// The method will show the result of the command during "dynamic preview"
        /// </summary>
        /// <param name="e">Contains information about the mouse event</param>
        /// <returns></returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();

            // Snaps the cursor to pick data; the point is used both for the preview vertex and for
            // the displacement shown in the status bar.
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
            PickPointDisplay(currentPickPoint);

            OGdesigner.PickPointAdd(pickPointDatas);
            //Annotate the Previous coordinates
            DrawCursorPickPoint(currentPickPoint, e);

            if (Points.Count > 0)
            {
                // Copies the list so the preview never alters the committed vertices; the cursor
                // point and the first vertex are appended to close the ring.
                List<Vector3> tempVerts = new List<Vector3>(Points);
                tempVerts.Add(currentPickPoint.Point);
                tempVerts.Add(tempVerts[0]);

                // The count includes the closing vertex, so more than 3 means at least two
                // committed vertices plus the cursor, which makes a fillable triangle. With one
                // committed vertex the count is 3, and only a line out to the cursor and back is
                // drawn.
                if (tempVerts.Count > 3)
                {
                    // The scale argument is one foot converted into project units.
                    IXRARIX.BaseDesigner.Drawing.Hatch hatch = new IXRARIX.BaseDesigner.Drawing.Hatch(OGdesigner.PreviewId(), tempVerts.ToArray(), LineStyle, Project.Project.Instance.Units.ConvertFeetTo(1.0, true));
                    hatch.Color = previewColor;
                    OGdesigner.PreviewAdd(hatch);
                }
                else
                {
                    Polyline line = new Polyline(OGdesigner.PreviewId(), tempVerts.ToArray())
                    {
                        Color = previewColor
                    };
                    OGdesigner.PreviewAdd(line);
                }
            }


            OGdesigner.Draw();

            //Prompt the User
            if (Points.Count > 0)
            {
                // The displacement runs from the last committed vertex to the cursor. For example,
                // a last vertex at (2,3) and the cursor at (5,7) shows 3.000, 4.000.
                Vector3 currentDisplacement = currentPickPoint.Point - Points[Points.Count - 1];

                RaiseCommandStatusChanged(StatusTypes.Select,
                    string.Format("{2} - Left-click next vertex or right-click to complete - Displacement: {0:N3}, {1:N3}",
                    currentDisplacement.X,
                    currentDisplacement.Y,
                    StatusBarName));
            }

            return true;
        }

        public override bool Execute()
        {
            // The undo snapshot is taken even when the command ends up canceled.
            undoRedo.CreateUndo(null);
            OGdesigner.PreviewEnd();

            // Three committed vertices are needed for a polygon; with fewer, the command ends as
            // canceled.
            if (Points.Count > 2)
            {
                // Closes the ring by repeating the first vertex. The reported vertex count
                // includes this duplicate, so a triangle reports 4.
                Points.Add(Points[0]);
                IXRARIX.BaseDesigner.Drawing.Hatch result = designer.EntManager.CreateHatch(Points, Color, LineStyle);
                OGdesigner.SceneAdd(new Entity[] { result }, true);

                selectedEntities.Add(result);

                // The redo snapshot holds the selection, which now includes the new hatch.
                undoRedo.CreateRedo(selectedEntities);

                CreateUndoItem(null);

                RaiseCommandStatusChanged(StatusTypes.Complete,
                    string.Format("{1} - Cloud Created with {0} vertices", Points.Count(),
                    StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();

            // Returns true on both the created and the canceled path.
            return true;
        }
    }
}
