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

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Zone")]
    public class ZoneRectangle2pt: Rectangle2pt
    {
        public ZoneRectangle2pt(OpenGLDesigner designer): base(designer)
        {
            _id = 13; // ID for command button count DON'T CHANGE
            _name = "ZoneRectangle2pt";                   // Name of command that maps to function name
            _shortcutKey = "zl";
            StatusBarName = "ZONE RECTANGULAR";
            aLineStyle = new LineStyle(2, LineStyle.openGLStyles.SOLID);
            aColor = Color.FromArgb(76, 174, 76);
            pt1.hint = string.Format("{0} - Left-click first corner", StatusBarName);
            pt2.hint = string.Format("{0} - Left-click second corner", StatusBarName);
        }

        [Browsable(true), DisplayName("Zone Name"), Category("Zone")]
        public string ZoneName { get; set; }

        [Browsable(true), DisplayName("Zone Description"), Category("Zone")]
        public string Description { get; set; }

        public override void Start()
        {
            ZoneName = Project.Project.Instance.ZoneManager.NextDefaultZoneName();
            base.Start();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();                                                      // Release pickpoint datas
            if (pt1.Complete && pt2.Complete)                                             // Probably unnecessary, but if point selected
            {
                undoRedo.CreateUndo(null); 

                List<Vector3> pointList = new List<Vector3>() { pt1.Location };
                pointList.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0.0));
                pointList.Add(pt2.Location);
                pointList.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0.0));
                pointList.Add(pt1.Location);

                List<Vector3> vertices = pointList;
                List<ProductInsert> selectedProductInserts = OGdesigner.EntManager.GetProductsInRegion(vertices.ToArray());
                Polyline polyline = designer.EntManager.CreateLine(vertices.ToArray());
                polyline.Layer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Zones).ID;
                polyline.Closed = true;
                polyline.Color = aColor;
                polyline.Style = aLineStyle;
                polyline.Fill = aFillStyle;

                Zone zone = Project.Project.Instance.ZoneManager.AddZone(designer.DesignerID, selectedProductInserts);
                zone.HightlightColor = aColor;
                zone.LineStyle = aLineStyle;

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
            return true;
        }
    }
}
#endif
