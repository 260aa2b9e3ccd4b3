/*
 * Shows a luminaire insert's tilt as an editable "Tilt" property in the Product category. Reads
 * and writes go straight to the insert's Tilt, with no range check.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class LuminaireInstanceInfo : InstanceInfo
    {
        public LuminaireInstanceInfo(int drawingID, ProductInsert ent, int uid) : base(drawingID, ent, uid)
        {

        }

        [Browsable(true)]
        [DisplayName("Tilt")]
        [Category("Product")]
        public double SymbolTilt
        {
            get { return Ent.Tilt; }
            set { Ent.Tilt = value; }
        }
    }
}
