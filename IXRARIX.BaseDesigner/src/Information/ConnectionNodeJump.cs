using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    /// Jump node: holds at most one child and never carries a wire of its own, so WireID is always
    /// reset to -1.
    /// </summary>
    public class ConnectionNodeJump : ConnectionNode
    {
        /// <summary>
        /// For creating a new Jump when there is no existing data.
        /// </summary>
        public ConnectionNodeJump(int id, ConnectionNode parent, ProductInsert product, int drawingID, int wireProductID) : base(id, parent, product, drawingID, wireProductID)
        {
            this.ID = id;
            this.Parent = parent;
            this.Product = product;
            this.WireID = -1;
            this.WireTypeID = wireProductID;
            this.DrawingID = drawingID;
            this.Children = new List<ConnectionNode>();
            this.MaxChildren = 1;
            // Called before ParentID is set, so it can only rely on the parent reference.
            this.DetermineChildNumber(parent);
            if (parent != null)
                this.ParentID = parent.ID;
        }
        /// <summary>
        /// For creating a new Jump when there is existing data, we create the Jump
        /// from the copy constructor.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public ConnectionNodeJump(ConnectionNode parent, ConnectionNode child) : base(child.ID, parent, child.Product, child.DrawingID, child.WireTypeID)
        {
            this.ID = child.ID;
            this.Parent = parent;
            this.Product = child.Product;
            // The jump never inherits the replaced node's wire, only its wire type.
            this.WireID = -1;
            this.WireTypeID = child.WireTypeID;
            this.DrawingID = child.DrawingID;
            this.Children = new List<ConnectionNode>();
            this.MaxChildren = 1;
            if (parent != null)
            {
                this.ParentID = parent.ID;
                // remove the child from the parent
                parent.Children.Remove(child);
                // attach the jump to the parent node
                parent.Children.Add(this);
            }
            // Runs after the jump has replaced the child in the parent's list.
            this.DetermineChildNumber(parent);
            // attach the copied node's children to the jump
            if (child.Children != null)
            {
                // Children are shared by reference, not copied; their Parent still points at the
                // replaced node.
                foreach (ConnectionNode c in child.Children)
                    this.Children.Add(c);
            }
        }
        private ConnectionNodeJump()
        {
        }

        public string UserStartContent { get; set; }
        public string UserEndContent { get; set; }
        public DrawingEntity StartTextID { get; set; }
        public DrawingEntity StartWireID { get; set; }
        public DrawingEntity EndTextID { get; set; }
        public DrawingEntity EndWireID { get; set; }

        public override ConnectionNode DeepCopy(bool copyChildren = true)
        {
            ConnectionNodeJump NewNode = new ConnectionNodeJump();

            // copy the ID of the original node
            NewNode.ID = this.ID;

            // deep copy the parent
            if (this.Parent != null)
            {
                // Parent is copied without children, then NewNode is added to the copy's child
                // list.
                NewNode.Parent = this.Parent.DeepCopy(false);
                NewNode.Parent.Children.Add(NewNode);
                if (this.Parent != null)
                    NewNode.ParentID = this.Parent.ID;
            }

            if (this.Product != null)
                NewNode.Product = this.Product.DeepCopy() as ProductInsert;

            NewNode.WireID = this.WireID;
            NewNode.DrawingID = this.DrawingID;
            NewNode.WireTypeID = this.WireTypeID;
            NewNode.Children = new List<ConnectionNode>();
            NewNode.MaxChildren = this.MaxChildren;
            // Null content stays null rather than becoming an empty string.
            NewNode.UserStartContent = this.UserStartContent == null ? null : string.Copy(this.UserStartContent);
            NewNode.UserEndContent = this.UserEndContent == null ? null : string.Copy(this.UserEndContent);
            // Drawing entities are copied by reference, so both nodes point at the same drawing
            // items.
            NewNode.StartTextID = this.StartTextID;
            NewNode.StartWireID = this.StartWireID;
            NewNode.EndTextID = this.EndTextID;
            NewNode.EndWireID = this.EndWireID;
            NewNode.ChildNumber = this.ChildNumber;

            // call children recursively
            if (this.Children != null & copyChildren)
            {
                foreach (ConnectionNode n in this.Children)
                {
                    NewNode.Children.Add(n.DeepCopy(true));
                }
            }
            return NewNode;
        }
    }
}
