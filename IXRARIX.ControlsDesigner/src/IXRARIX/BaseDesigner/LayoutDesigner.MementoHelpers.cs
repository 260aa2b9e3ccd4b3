/*
 * Supports the layout designer's undo records: it attaches extra per-designer entity lists to a
 * memento, and checks whether the connection nodes saved in a memento still match the project's
 * current connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIXDrawing = IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.UndoRedo;

namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : OpenGLDesigner.OpenGLDesigner
    {
        public static void AddDesignToMemento(Memento mainUndo, int designer, IList<IXRARIXDrawing.Entity> otherUndo)
        {
            // Mementos of any other type are ignored without error.
            if (mainUndo is LayoutMemento layde)
            {
                layde.AdditionalDesignUndo(designer, otherUndo);
            }
        }

        public bool DesignsHaveOriginalConnectionConditions(Memento changeFrom)
        {
            if (changeFrom is null)
            {
                return false;
            }

            ConnectionNode[] originalNodes = changeFrom.GetNodes;

            // A memento with no recorded nodes counts as matching, so the method returns true.
            if (!(originalNodes is null))
            {
                foreach (ConnectionNode originalNode in originalNodes)
                {
                    // Looks up the live node by the product's entity ID, drawing ID and wire type.
                    ConnectionNode currentNode = IXRARIX.Project.Project.Instance.Connections.FindProductNode(((IXRARIXDrawing.Entity)originalNode.Product).ID, originalNode.DrawingID, originalNode.WireTypeID);

                    if (currentNode is null)
                    {
                        return false;
                    }

                    // Only the child number and child count are compared, not the children
                    // themselves.
                    if (currentNode.ChildNumber != originalNode.ChildNumber || currentNode.Children.Count != originalNode.Children.Count)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
