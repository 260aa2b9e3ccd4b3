/*
 * Draws a closed polygon. While the mouse moves, it rebuilds a preview polyline from the vertices
 * picked so far plus the cursor point, closed back to the first vertex. When run, it turns the
 * picked vertices into a closed, filled polyline entity. HandleMouseMove reads the shared Points
 * list and the current pick point between the designer's PreviewStart and Draw calls. Execute ends
 * the preview, wraps the new entity in an undo snapshot and a redo snapshot, and selects it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using PickPointData = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData;
    using PickPointType = IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointType;
    [DisplayName("Polygon")]
    public class ClosedPolyline : Line
    {
        public ClosedPolyline(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 13;
            _name = "ClosedPolyline";
            _shortcutKey = "pl";

            StatusBarName = "POLYGON";
            basepoint.hint = string.Format("{0} - Left-click first vertex", StatusBarName);
            repeat.hint = string.Format("{0} - Left-click next vertex or right-click to finish", StatusBarName);
        }

        [Browsable(true), DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }

        protected bool showPreviewDimensions = false;

        // mouse button has been pressed and released and the mouse is being moved
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            // ClosedPolyline
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);              // Get current drawing location
            PickPointDisplay(currentPickPoint);                                                    // Show the point
            OGdesigner.PickPointAdd(pickPointDatas);                                               // Add points to scene for snaps

            DrawCursorPickPoint(currentPickPoint, e);

            // add the points we have to the list
            if (Points.Count > 0)
            {
                // The cursor point is left out of the preview when it matches the first or last
                // picked vertex in X and Y, so that no zero-length segment is drawn. Z is not
                // compared. Example: with Points (0,0),(5,0), a cursor at (5,0,z) is not added.
                Vector3 delta = currentPickPoint.Point - Points[0];
                // start with our points so far
                List<Vector3> vertices = new List<Vector3>(Points);
                bool addPoint = true;

                if (delta.X == 0 && delta.Y == 0)
                { addPoint = false; }
                delta = currentPickPoint.Point - Points[Points.Count - 1];
                if (delta.X == 0 && delta.Y == 0)
                { addPoint = false; }

                if (addPoint)
                {
                    // add the cursor point
                    if (vertices[vertices.Count - 1] == currentPickPoint.Point)
                    {
                        vertices.RemoveAt(vertices.Count - 1);
                    }
                    vertices.Add(currentPickPoint.Point);
                }
                // Any trailing copy of the first vertex is dropped before it is appended, so the
                // preview ends on Points[0] exactly once. Example: Points (0,0),(4,0),(4,3) with
                // the cursor at (0,3) gives (0,0),(4,0),(4,3),(0,3),(0,0).
                if (vertices[vertices.Count-1] == Points[0])
                {
                    vertices.RemoveAt(vertices.Count - 1);
                }
                vertices.Add(Points[0]);

                Polyline preview = new Polyline(OGdesigner.PreviewId(), vertices.ToArray()) { Color = previewColor, Style = LineStyle };
                // Two or fewer vertices stay an open, unfilled line. For example, one picked point
                // with the cursor on it reduces to a single vertex.
                if (vertices.Count > 2)
                {
                    preview.Closed = true;
                    preview.Fill = aFillStyle;
                }
                OGdesigner.PreviewAdd(preview);
                if (showPreviewDimensions)
                {
                    AddDimensionsToPreviewLine(preview);
                }
            }

            OGdesigner.Draw();
            return (true);
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd(); // Release pickpoint datas
            // At least three picked vertices are required; otherwise no entity is created and only
            // a status message is raised.
            if (Points.Count > 2)      // if point selected
            {
                // The undo snapshot is taken before the scene changes, so undo can restore the
                // drawing without the polygon.
                undoRedo.CreateUndo(null);

                // Points is closed the same way as the preview, and it is changed in place. As a
                // result, the reported count includes the closing vertex: a triangle reports 4.
                if (Points[0] == Points[Points.Count - 1])
                {
                    Points.RemoveAt(Points.Count - 1);
                }
                Points.Add(Points[0]);

                Polyline pline = designer.EntManager.CreateLine(Points.ToArray());
                pline.Closed = true;
                pline.Color = LineColor;
                pline.Style = LineStyle;
                pline.Fill = aFillStyle;

                OGdesigner.SceneAdd(new Entity[] { pline }, true);                                             // add the construction to the drawing

                // select the new construction
                selectedEntities.Clear();
                // The new polyline becomes the selection, and that selection is what the redo
                // snapshot records.
                selectedEntities.Add(pline);

                undoRedo.CreateRedo(selectedEntities);                                    // tell undo manager where we are
                CreateUndoItem();                                                         // add item to undo queue
                RaiseCommandStatusChanged(StatusTypes.SUCCEEDED, string.Format("{1} - Polygon created with {0} vertices", Points.Count(), StatusBarName));
            }
            else
                RaiseCommandStatusChanged(StatusTypes.SUCCEEDED, string.Format("{0} - Command Canceled", StatusBarName));

            OGdesigner.Draw();
            return (true);
        }

    }
}
