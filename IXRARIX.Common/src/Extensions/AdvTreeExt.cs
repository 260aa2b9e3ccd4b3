/*
 * Releases an AdvTree's node hierarchy. DisposeAndClear walks the nodes depth-first through
 * NodeDisposeWorker, which disposes each cell's image list, clears each tag and disposes each
 * node, and then empties the root collection.
 */
using DevComponents.AdvTree;

namespace IXRARIX.Common.Extensions
{
  public static class AdvTreeExt
  {
    public static void DisposeAndClear(this AdvTree tree)
    {
      if (tree.Nodes != null)
      {
        NodeDisposeWorker(tree.Nodes);
        tree.Nodes.Clear();
      }
    }

    private static void NodeDisposeWorker(NodeCollection nodes)
    {
      foreach (Node node in nodes)
      {
        foreach (Cell cell in node.Cells)
        {
          if (cell.Images != null)
          {
            cell.Images.Dispose();
          }
        }
        // Children are disposed before their parent node.
        if (node.HasChildNodes)
        {
          NodeDisposeWorker(node.Nodes);
        }
        node.Tag = null;
        node.Dispose();
      }
    }
  }
}
