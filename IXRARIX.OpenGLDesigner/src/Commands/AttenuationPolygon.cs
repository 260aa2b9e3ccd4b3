/*
 * Creates an attenuation area from a clicked outline. The points collected through ClosedPolyline
 * are closed back to the first vertex, turned into a polyline, added to the scene and selected.
 * The barrier loss and the top and bottom heights set on this command are then attached to that
 * polyline through the project's RF properties. Undo is captured before the entity is made, and
 * redo after the properties are assigned. Fewer than three points cancel the command.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using System;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Attenuation Area")]
    public class AttenuationPolygon : ClosedPolyline
    {
        public AttenuationPolygon(OpenGLDesigner designer) : base(designer)
        {
            _id = 13;
            _name = "AttenuationPolygon";
            _shortcutKey = "pl";
            StatusBarName = "ATTENUATION POLYGON";
            LineColor = System.Drawing.Color.CadetBlue;
            LineStyle = new LineStyle(2, LineStyle.openGLStyles.DASHED);

        }

        /// <summary>
        /// The value chosen from the rfMaterials combo is passed unchanged to AssignAreaProperties
        /// as the area's loss.
        /// </summary>
        [Browsable(true), DisplayName("Barrier Loss"), Category("Attenuation Area"), Editor("combo", "rfMaterials")]
        public int Attenuation { get; set; }

        [Browsable(true), DisplayName("Top Height"), Description("Area Height")]
        public double Height { get; set; } = 5.0;

        [Browsable(true), DisplayName("Bottom Height"), Description("Area Height")]
        public double BottomHeight { get; set; } = 0.0;

        [Browsable(false), DisplayName("Fill Style")]
        public FillStyle aFillStyle { get; set; }
        
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // Three vertices are the fewest that enclose an area; with only two clicks the result
            // would be a single segment, so the command is canceled.
            if (Points.Count > 2)
            {
                undoRedo.CreateUndo(null);
                // Repeating the first point at the end closes the outline, so four clicked
                // vertices become a five-point line, and the status message then reports five.
                Points.Add(Points[0]);
                var polyline = designer.EntManager.CreateLine(Points.ToArray(), LineColor, LineStyle, -1);
                polyline.Closed = true;

                OGdesigner.SceneAdd(new Entity[] { polyline }, true);
                selectedEntities.Clear();
                selectedEntities.Add(polyline);
                OGdesigner.Draw();
                Project.Project.Instance.RFProperties.AssignAreaProperties(designer.DesignerID, polyline, Attenuation, Height, BottomHeight);
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - Area created with {0} vertices", Points.Count(), StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            }
            return true;
        }
    }
}
