/*
 * Exposes a wire connection to a property grid. Attributes place each property under the
 * Connection, Distance or DEBUG categories. Most values are read from, or written to, the
 * ConnectionNode held in Node, and GetProduct and SetProduct route the product ID to that node's
 * wire type. The Start and End labels stay null until SetConnectedNames is called with a product
 * schedule.
 */
using System;
using IXRARIX.BaseDesigner.Drawing;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class WireInstanceInfo : BaseInstanceInfo
    {
        public WireInstanceInfo(Entity ent)
            : base(ent)
        {

        }

        public override int GetProduct()
        {
            return WireProductID;
        }

        public override int SetProduct(int id)
        {
            return WireProductID = id;
        }

        [Browsable(true)]
        [DisplayName("Type")]
        [Editor("combo", "products")]
        [ReadOnly(true)]
        [Category("Connection")]
        public override int ProductID
        {
            get { return GetProduct(); }
        }

        [Browsable(false)]
        [DisplayName("Product2")]
        [Editor("combo", "products")]
        [Category("Connection")]
        public int WireProductID
        {
            get
            {
                // Returns -1 when no node is attached.
                return Node != null ? Node.WireTypeID : -1;
            }
            set
            {
                Node.WireTypeID = value;
            }
        }


        [Browsable(true)]
        [DisplayName("Between")]
        [ReadOnly(true)]
        [Category("Distance")]
        public double StrightLineDistance
        {
            get
            {
                if (Node != null)
                {
                    return Node.LinearDistance;
                }
                else
                {
                    return -1;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("As Drawn")]
        [ReadOnly(true)]
        [Category("Distance")]
        public double SplineLength
        {
            get
            {
                if (Ent != null)
                {
                    Spline sp = Ent as Spline;
                    if (sp != null && Node != null && Node.Product != null && Node.Parent != null && Node.Parent.Product != null)
                    {
                        // The as-drawn length is the spline's length plus the height difference
                        // between the basepoints of the two connected products. E.g. a 12-unit
                        // spline between products at Z 3 and Z 9 gives 18. Returns -1 if the
                        // entity is not a Spline or either end lacks a product.
                        return sp.GetSplineLength() + Math.Abs(Node.Product.Basepoint.Z - Node.Parent.Product.Basepoint.Z);
                    }
                }
                return -1;
            }
        }

        
        [Browsable(true)]
        [DisplayName("Override")]
        [Category("Distance")]
        [Description("Sepecify a wire length")]
        public double UserDistance
        {
            get
            {
                if (Node != null)
                {
                    return Node.UserDistanceToParent;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                // Negative values and a missing node are ignored, so the getter's -1 can never be
                // written back as an override.
                if (value >= 0 && Node != null)
                {
                    Node.UserDistanceToParent = value;
                }
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [DisplayName("Start")]
        [Category("Connection")]
        public string ParentProduct
        {
            get;
            set;
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [DisplayName("End")]
        [Category("Connection")]
        public string NextProduct
        {
            get;
            private set;
        }

        

        public void SetConnectedNames(IXRARIX.Project.ProductManager schedule)
        {
            if (Node != null && Node.Product != null)
            {
                // The label comes from the schedule, looked up by product ID; when the lookup
                // finds nothing, the previous label is kept.
                Product p = schedule.GetProduct(Node.Product.ProductID);
                if (p != null)
                {
                    NextProduct = p.Label;
                }
            }

            if (Node != null && Node.Parent != null && Node.Parent.Product != null)
            {
                Product p2 = schedule.GetProduct(Node.Parent.Product.ProductID);
                if (p2 != null)
                {
                    ParentProduct = p2.Label;
                }
            }
        }


        [Browsable(true)]
        [ReadOnly(true)]
        [Category("DEBUG")]
        public int ConnectionID
        {
            get
            {
                if (Node != null)
                {
                    return Node.ID;
                }
                else
                {
                    return -1;
                }
            }
        }

        public ConnectionNode Node
        {
            get;
            set;
        }
    }
}
