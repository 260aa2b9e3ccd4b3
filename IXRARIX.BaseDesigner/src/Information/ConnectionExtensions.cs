/*
 * Walks a ConnectionNode tree breadth first, lazily yielding the root and then each level of
 * descendants in the order they were queued.
 */
using IXRARIX.BaseDesigner.RadioFrequency;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Information
{
    public static class ConnectionExtensions
    {
        //https://stackoverflow.com/questions/23565872/traversing-a-tree-structure-using-linq
        /// <summary>
        /// Breadth-first search implementation
        /// Yields node children
        /// </summary>
        /// <param name="root">parent node</param>
        /// <returns>children</returns>
        public static IEnumerable<ConnectionNode> Traverse(this ConnectionNode root)
        {
            var cue = new Queue<ConnectionNode>();
            cue.Enqueue(root);
            while (cue.Count > 0)
            {
                ConnectionNode current = cue.Dequeue();
                yield return current;
                // A node whose Children is null is a leaf. Children are queued only after their
                // parent is yielded, so a caller that stops early never visits deeper levels.
                if (current.Children != null)
                    foreach (var node in current.Children)
                        cue.Enqueue(node);
            }
        }
    }
}
