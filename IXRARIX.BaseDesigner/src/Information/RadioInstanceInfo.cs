/*
 * Binds a radio insert's "RadioRange" block attribute to an editable Range property. The
 * constructor makes sure the stored range is a positive number, and writes 100 when it is not.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class RadioInstanceInfo : InstanceInfo
    {
        private BlockAttribute range;
        double radius;

        public RadioInstanceInfo(int drawingID, ProductInsert ent, int uid) : base(drawingID, ent, uid)
        {

            range = AssociateAttributeWithProperty(ent, "RadioRange");

            radius = -1;
            // TryParse leaves radius at 0 on failure, so a value like "abc" also falls into the
            // fallback below.
            double.TryParse(range.Value, out radius);
            if (radius <= 0)
            {
                // A value such as "0" or "-5" becomes 100, and "100" is written back so the
                // attribute holds a valid range.
                radius = 100;
                range.Value = "" + radius;
            }
        }


        [Browsable(true)]
        [DisplayName("Range")]
        [Category("Radio")]
        [Editor("combo", "RadioRange")]
        public string Range
        {
            get { return range.Value; }
            // Later writes store the raw string with no numeric check, and the radius field is not
            // refreshed.
            set { range.Value = value; }
        }
    }
}
