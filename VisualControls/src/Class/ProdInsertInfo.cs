/*
 * Holds the details of one product insertion, with Quantity 1 and all three flags false by
 * default, and can clone itself.
 */
using System.Reflection;
using IXRARIX.ControlsDesigner;

namespace VisualControls.Class
{
    public class ProdInsertInfo
    {
        public IXRARIX.BaseDesigner.Drawing.Vector3 Basepoint;

        public string Catalog {get;set;}

        public string Label { get; set; }
        public string Drawing { get; set; }

        public string Phase { get; set; }
        public string Room { get; set; }

        public int ProductID { get; set; }
        public int Quantity { get; set; } = 1;
        public bool isSpare { get; set; } = false;
        public bool isService { get; set; } = false;
        public bool isSymbolGroup { get; set; } = false;

        /// <summary>
        /// Copies each public property that has both a getter and a setter, using reflection.
        /// Basepoint is a field rather than a property, so GetProperties skips it and the copy
        /// keeps its default.
        /// </summary>
        public ProdInsertInfo DeepCopy()
        {
            ProdInsertInfo ret = new ProdInsertInfo();
            PropertyInfo[] properties = GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.CanRead && property.CanWrite)
                    property.SetValue(ret, property.GetValue(this));
            }

            return ret;
        }
    }
}
