/*
 * Creates a rectangular attenuation area from two opposite corners picked through the inherited
 * Rectangle2pt steps. The four corners are built in order and closed back to the first one. The
 * resulting polyline is added to the scene, selected, and registered with the project's RF
 * properties together with the barrier loss and heights. If either corner is not complete, the
 * command reports cancellation instead.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Attenuation Area")]
    public class AttenuationRectangle : Rectangle2pt
    {
        public AttenuationRectangle(OpenGLDesigner designer) : base(designer)
        {
            _id = 13;
            _name = "AttenuationRectangle";
            _shortcutKey = "pl";
            StatusBarName = "ATTENUATION RECTANGLE";
            aColor = System.Drawing.Color.CadetBlue;
            aLineStyle = new LineStyle(2, LineStyle.openGLStyles.DASHED);
        }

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
            if (pt1.Complete && pt2.Complete)
            {
                undoRedo.CreateUndo(null);
                List<Vector3> points = new List<Vector3> { pt1.Location };
                // Corners run pt1, (pt1.X, pt2.Y), pt2, (pt2.X, pt1.Y) and pt1 again; for pt1
                // (0,0) and pt2 (10,4) the outline is (0,0), (0,4), (10,4), (10,0), (0,0). The two
                // derived corners get a Z of 0.
                points.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0));

                points.Add(pt2.Location);
                points.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0));

                points.Add(pt1.Location);
                var polyline = designer.EntManager.CreateLine(points.ToArray(), aColor, aLineStyle, -1);
                polyline.Closed = true;

                OGdesigner.SceneAdd(new Entity[] { polyline }, true);
                selectedEntities.Clear();
                selectedEntities.Add(polyline);
                Project.Project.Instance.RFProperties.AssignAreaProperties(designer.DesignerID, polyline, Attenuation, Height, BottomHeight);

                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Created rectangle area", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
            }
            // The view is redrawn after both branches, so a canceled command also refreshes the
            // display.
            OGdesigner.Draw();

            return true;
        }
    }
}
