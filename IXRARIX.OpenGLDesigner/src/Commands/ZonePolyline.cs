#if ZONES
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Zone")]
    public class ZonePolyline: Line
    {
        public ZonePolyline(OpenGLDesigner designer): base(designer)
        {
            _id = 13; // ID for command button count DON'T CHANGE
            _name = "ZonePolyline";                   // Name of command that maps to function name
            _shortcutKey = "zl";
            StatusBarName = "ZONE POLYGONAL";
            LineStyle = new LineStyle(2, LineStyle.openGLStyles.SOLID);
            LineColor = Color.FromArgb(76, 174, 76);
            basepoint.hint = string.Format("{0} - Left-click first vertex", StatusBarName);
            repeat.hint = string.Format("{0} - Left-click next vertex or right-click to complete", StatusBarName);
        }

        [Browsable(true), DisplayName("Zone Name"), Category("Zone")]
        public string ZoneName { get; set; }

        [Browsable(true), DisplayName("Zone Description"), Category("Zone")]
        public string Description { get; set; }

        [Browsable(true), DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStart();
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);              // Get current drawing location
            PickPointDisplay(currentPickPoint);                                                    // Show the point
            OGdesigner.PickPointAdd(pickPointDatas);                                               // Add points to scene for snaps

            DrawCursorPickPoint(currentPickPoint, e);

            // add the points we have to the list
            if (Points.Count > 0)
            {
                // start with our points so far
                List<Vector3> vertices = new List<Vector3>(Points);
                // add the cursor point
                if (vertices[vertices.Count - 1] == currentPickPoint.Point)
                {
                    vertices.RemoveAt(vertices.Count - 1);
                }
                vertices.Add(currentPickPoint.Point);
                // end with the first point
                if (vertices[vertices.Count - 1] == Points[0])
                {
                    vertices.RemoveAt(vertices.Count - 1);
                }
                vertices.Add(Points[0]);

                Polyline preview = new Polyline(OGdesigner.PreviewId(), vertices.ToArray()) { Color = previewColor, Style = LineStyle };
                if (vertices.Count > 2)
                {
                    preview.Closed = true;
                    preview.Fill = aFillStyle;
                }
                OGdesigner.PreviewAdd(preview);
            }

            OGdesigner.Draw();
            return (true);
        }

        public override void Start()
        {
            ZoneName = Project.Project.Instance.ZoneManager.NextDefaultZoneName();
            base.Start();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd(); // Release pickpoint datas
            if (Points.Count > 2)      // if point selected
            {
                undoRedo.CreateUndo(null);

                if (Points[0] == Points[Points.Count - 1])
                {
                    Points.RemoveAt(Points.Count - 1);
                }
                Points.Add(Points[0]);

                List<ProductInsert> selectedProductInserts = OGdesigner.EntManager.GetProductsInRegion(Points.ToArray());
                Polyline polyline = designer.EntManager.CreateLine(Points.ToArray());
                polyline.Layer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Zones).ID;
                polyline.Closed = true;
                polyline.Color = LineColor;
                polyline.Style = LineStyle;
                polyline.Fill = aFillStyle;

                Zone zone = Project.Project.Instance.ZoneManager.AddZone(designer.DesignerID, selectedProductInserts);
                zone.HightlightColor = LineColor;
                zone.LineStyle = LineStyle;

                if (!string.IsNullOrEmpty(ZoneName))
                {
                    zone.Label = ZoneName;
                }
                
                zone.OutlineIDs.Add(polyline.ID);

                List<Zone> zoneList = Project.Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID);
                if (zoneList != null && zoneList.Count == 1)
                {
                    designer.EntManager.ShowProductZoneLabels = true;
                    designer.SetSensorPatternUI();
                }
                
                #region Create Zone Label
                Vector3 zoneLabelPosition = polyline.FindCorner(false, true) + new Vector3(0.5, 0.5, 0.0);

                Text zoneLabel = designer.EntManager.CreateText(zoneLabelPosition, zone.Label, polyline.Color, designer.EntManager.ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Bottom);
                zoneLabel.Layer = polyline.Layer;
                zoneLabel.HasWipeout = true;
                zoneLabel.Visible = Project.Project.Instance.GetDrawingEntities(designer.DesignerID).ShowProductZoneLabels;
                Project.Project.Instance.ZoneManager.LinkZoneToLabel(zone, zoneLabel);
                #endregion

                OGdesigner.SceneAdd(new Entity[] { polyline, zoneLabel }, true);                                             // add the construction to the drawing

                // select the new construction
                selectedEntities.Clear();
                selectedEntities.Add(polyline);
                selectedEntities.Add(zoneLabel);

                undoRedo.CreateRedo(selectedEntities);                                    // tell undo manager where we are
                CreateUndoItem();                                                         // add item to undo queue
                RaiseCommandStatusChanged(StatusTypes.SUCCEEDED, string.Format("{1} - Zone created with {0} Products", selectedProductInserts.Count(), StatusBarName));
                designer.UI.RaiseDesignerPropsChanged(designer);
            }
            else
                RaiseCommandStatusChanged(StatusTypes.SUCCEEDED, string.Format("{0} - Not enough points to draw closed Polygon", StatusBarName));
            Project.Project.Instance.RiserManager.regenerationRequired = true;
            OGdesigner.Draw();
            return(true);
        }
    }
}
#endif
