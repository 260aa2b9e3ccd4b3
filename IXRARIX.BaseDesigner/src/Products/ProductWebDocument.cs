/*
 * Plain holder for a product document's file name, numeric ID and URL, with no behaviour of its
 * own.
 */
using IXRARIX.BaseDesigner.Drawing;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using Hatch = IXRARIX.BaseDesigner.Drawing.Hatch;

namespace IXRARIX.BaseDesigner.Products
{
    public class ProductWebDocument
    {
        public string Filename { get; set; }
        public int ID { get; set; }
        public string URL { get; set; }
    }
}
