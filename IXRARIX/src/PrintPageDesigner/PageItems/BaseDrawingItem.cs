using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// A page item that shows a drawing (layout view, riser, CAD note) as a block at a scale, with
    /// a detail label: the detail number in a circle, the label, a rule under it and the subtitle.
    /// Imperial scales are kept as an inch fraction (ArchNum/ArchDenom) per ScaleFromValue feet.
    /// </summary>
    public class BaseDrawingItem : BasePageItem
    {
        public enum LabelLocation
        {
            /// <summary>Top-left corner of the label at the item's basepoint.</summary>
            Left,
            /// <summary>Centred under the drawing's extent on the sheet.</summary>
            Center
        }

        private const float LabelTextHeight = 0.125f;
        private const float SubtitleTextHeight = 0.09375f;

        public int ArchNum;
        public int ArchDenom;

        /// <summary>
        /// Label entities of the last AddDrawingLabel, moved along by RefreshLabelLocation.
        /// </summary>
        private Entity[] labelEnts;

        protected BaseDrawingItem()
        {
        }

        public BaseDrawingItem(PageItemController controller) : base(controller)
        {
        }

        [Browsable(true)]
        [DisplayName("Label")]
        [Category("Label")]
        public string Label { get; set; }

        [Browsable(true)]
        [DisplayName("Subtitle")]
        [Category("Label")]
        public string Subtitle { get; set; }

        [Browsable(true)]
        [DisplayName("Detail Number")]
        [Category("Label")]
        public string DetailNumber { get; set; }

        [Browsable(false)]
        public virtual double Scale { get; set; } = 1;

        [Browsable(false)]
        public int ScaleFromValue { get; set; } = 1;

        /// <summary>
        /// The block definition of the drawn symbol.
        /// </summary>
        [Browsable(false)]
        public BlockDefinition Symbol { get; set; }

        /// <summary>
        /// The inch fraction of an imperial scale, e.g. 1/4"; "N/A" when none is set.
        /// </summary>
        [Browsable(false)]
        public string ArchScale
        {
            get
            {
                if (ArchNum <= 0)
                    return "N/A";
                if (ArchDenom > 1)
                    return string.Format("{0}/{1}\"", ArchNum, ArchDenom);
                return string.Format("{0}\"", ArchNum);
            }
        }

        /// <summary>
        /// Factor from layout units to sheet units (inches). Imperial scales are already inches per
        /// foot of layout, so they need none.
        /// </summary>
        [Browsable(false)]
        public double LayoutToPrintScale
        {
            get
            {
                var units = global::IXRARIX.Project.Project.Instance.Units;
                if (units.IsImperial)
                    return 1.0;
                return BaseDesigner.Project.Units.ConvertTo(1.0, units.LayoutUnits, units.PageUnits);
            }
        }

        public virtual string GetFullScaleString()
        {
            return "NOT TO SCALE";
        }

        /// <summary>
        /// Reads an inch fraction such as 1/4, 3/32", 1 or 1 1/2. Gives its value and numerator and
        /// denominator; text that is no such fraction gives 0 with both parts 0.
        /// </summary>
        public static double ParseArchScale(string text, out int num, out int denom)
        {
            num = 0;
            denom = 0;
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            string s = text.Replace("\"", "").Trim();
            int whole = 0;
            int space = s.IndexOf(' ');
            if (space > 0)
            {
                if (!int.TryParse(s.Substring(0, space), out whole) || whole < 0)
                    return 0;
                s = s.Substring(space + 1).Trim();
            }
            int n, d = 1;
            int slash = s.IndexOf('/');
            if (slash >= 0)
            {
                if (!int.TryParse(s.Substring(0, slash).Trim(), out n) || !int.TryParse(s.Substring(slash + 1).Trim(), out d) || d <= 0)
                    return 0;
            }
            else if (!int.TryParse(s, out n))
            {
                return 0;
            }
            n += whole * d;
            if (n <= 0)
                return 0;
            num = n;
            denom = d;
            return DecimalFromArch(num, denom);
        }

        public static double DecimalFromArch(int num, int denom)
        {
            if (denom == 0)
                return num;
            return (double)num / denom;
        }

        protected static string NumbersOnly(string text)
        {
            return text == null ? "" : new string(text.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Draws the detail label into the sheet's entity manager and returns its entities.
        /// showScale adds the scale text under the rule.
        /// </summary>
        protected Entity[] AddDrawingLabel(LabelLocation location, bool showScale = false)
        {
            var entMgr = controller?.data?.EntMgr;
            if (entMgr == null)
                return null;

            string label = Label ?? "";
            string number = DetailNumber ?? "";
            string sub = Subtitle ?? "";
            if (showScale)
            {
                string scale = "SCALE: " + GetFullScaleString();
                sub = string.IsNullOrEmpty(sub) ? scale : sub + "   " + scale;
            }

            double radius = LabelTextHeight * 1.6;
            List<Entity> ents = new List<Entity>();

            // Built with its top-left corner at the origin, then moved into place.
            Text title = entMgr.CreateText(new Vector3(radius * 2 + LabelTextHeight, -radius, 0), label, Color.Black, LabelTextHeight, Text.HAlign.Left, Text.VAlign.Bottom);
            Rectangle titleBounds = title.GetBounds(false);
            double ruleLength = Math.Max(titleBounds == null ? 0 : titleBounds.Width, 1.0);
            double ruleY = -radius - LabelTextHeight * 0.5;
            ents.Add(title);
            ents.Add(entMgr.CreateLine(new[] { new Vector3(0, ruleY, 0), new Vector3(radius * 2 + LabelTextHeight + ruleLength, ruleY, 0) }, Color.Black));
            if (!string.IsNullOrEmpty(number))
            {
                ents.Add(entMgr.CreateArc(new Vector3(radius, -radius, 0), radius, 0, 360, Color.Black));
                ents.Add(entMgr.CreateText(new Vector3(radius, -radius, 0), number, Color.Black, LabelTextHeight, Text.HAlign.Center, Text.VAlign.Center));
            }
            if (!string.IsNullOrEmpty(sub))
                ents.Add(entMgr.CreateText(new Vector3(radius * 2 + LabelTextHeight, ruleY - LabelTextHeight * 0.5, 0), sub, Color.Black, SubtitleTextHeight, Text.HAlign.Left, Text.VAlign.Top));

            double width = radius * 2 + LabelTextHeight + ruleLength;
            Vector3 at = Basepoint;
            if (location == LabelLocation.Center)
            {
                Rectangle bounds = DrawingBoundsOnSheet();
                if (bounds != null)
                    at = new Vector3(bounds.Basepoint.X - width / 2, bounds.Basepoint.Y - Math.Abs(bounds.Length) / 2 - LabelTextHeight, Z);
                else
                    at = new Vector3(X - width / 2, Y, Z);
            }
            foreach (Entity ent in ents)
                ent.Move(at);

            labelEnts = ents.ToArray();
            return labelEnts;
        }

        /// <summary>
        /// Moves the loose label entities by as much as the insert moved from the item's basepoint.
        /// </summary>
        protected void RefreshLabelLocation()
        {
            if (labelEnts == null || BlockInstance == null)
                return;
            Vector3 diff = BlockInstance.Basepoint - Basepoint;
            if (diff.X == 0 && diff.Y == 0)
                return;
            foreach (Entity ent in labelEnts)
                ent.Move(diff);
        }

        /// <summary>
        /// The drawing's extent on the sheet: the crop outline when there is one, else the
        /// insert's bounds.
        /// </summary>
        private Rectangle DrawingBoundsOnSheet()
        {
            if (BlockInstance == null)
                return null;
            if (BlockInstance.ClippingPath != null)
                return BlockInstance.ClippingPath.GetBounds();
            return BlockInstance.GetBounds(true);
        }
    }
}
