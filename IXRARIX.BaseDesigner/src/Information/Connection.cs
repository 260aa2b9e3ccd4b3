namespace IXRARIX.BaseDesigner.Information
{
    #region USINGS

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using IXRARIX.BaseDesigner.Drawing;
    using IXRARIX.BaseDesigner.EntityManager;
    using IXRARIX.BaseDesigner.Products;
    using IXRARIX.BaseDesigner.Project;
    using System.Security.Cryptography;
    using Newtonsoft.Json;
    #endregion
    /// <summary>
    ///     Serialized in Info.Connections
    /// </summary>
    [Serializable]
    public partial class Connection
    {

        #region GLOBAL VARIABLES
        /// <summary>
        ///     This just stores them in a node per child of a set max count, increasing the overall node
        ///     count but should make displaying much faster
        /// </summary>
        public List<ConnectionNode> ConnectionTree;

        /// <summary>
        ///     This stores Air connection information for Atmosphere designs
        /// </summary>
        public AirConnections AirConnectionTree;

        public ColorManager<int> BridgeColors = new ColorManager<int>();
        public ColorManager<int> DCHubColors = new ColorManager<int>();

        public bool ApplyMinimumLengths { get; set; } = true;
        public double MinimumBridgeToBridgeLength { get; set; } = 100;
        public double MinimumBridgeToRunLength { get; set; } = 50;
        public double MinimumCrossDesignLength { get; set; } = 100;
        /// <summary>
        /// Default of 1.1 adds ten percent to each wire length.
        /// </summary>
        private double _wireLengthMultiplier = 1.1;
        public bool UseUserDistanceOverrides { get; set; } = true;
        
        private string lastConnectErrorMessage = "";

        /// <summary>
        ///     Used to keep track off what nodes ID are taken
        /// </summary>
        private IDManager IDs;

        /// <summary>
        ///     Looks up connections by their connection ID
        /// </summary>
        private Dictionary<int, ConnectionNode> lookUp;

        /// <summary>
        ///     Used to quickly lookup Product To Product connections by drawing
        ///     Key : [Drawing ID, [Product ID, List<ConnectionNode>]]
        /// </summary>
        private Dictionary<int, Dictionary<int, List<ConnectionNode>>> productLookUp;

        private bool debugCleanup; // if true this enables some extra output to try and track down why a project has connections that dont have drawings on one end

        private DateTime ProductLookUpLastRefresh;

        #endregion

        public Connection()
        {
            this.ConnectionTree = new List<ConnectionNode>();
            this.IDs = new IDManager(1);
            this.lookUp = new Dictionary<int, ConnectionNode>();
            this.AirConnectionTree = new AirConnections();
        }

        public event ConnectionsChanged TreeUpdated;
        public void RaiseTreeUpdated()
        {
            TreeUpdated?.Invoke();
        }

        #region PROPERTIES
        /// <summary>
        /// Takes a double version value from the xml file to set the cable length multipliers for cable reports
        /// </summary>
        public double WireLengthMultiplier
        {
            get { return _wireLengthMultiplier; }
            set
            {
                // Values below 1 are ignored and the previous multiplier is kept, so cable reports
                // never shorten a measured length; for example 1.1 turns 100 into 110.
                if (value >= 1)
                {
                    _wireLengthMultiplier = value;
                }
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        ///     Called after deserializing a connection object
        ///     Builds up look up table and makes sure ID's counter is fit for any loaded ID's
        /// </summary>
        protected void OnDeserialized()
        {
            // The ID counter is reseeded from the highest loaded ID so newly issued IDs do not
            // collide with those read from the file.
            this.IDs = new IDManager(GetHighestID());

            // The lookup must be built before the repair passes below, which walk the same tree
            // that was just loaded.
            this.BuildLookUp(this.ConnectionTree, null);

            foreach (ConnectionNode node in ConnectionTree)
            {
                // Only top-level nodes are passed in; each helper recurses into children itself.
                AddChildNumbersIfMissing(node);
                AddWireTypeIDIfMissing(node);
                AddMissingGuids(node);
            }

            // Fills the user's preferred CAT5 lengths only when none are set, so an existing user
            // choice is never overwritten.
            if (IXRARIX.Project.Project.Instance.settings != null && 
                IXRARIX.Project.Project.Instance.settings.User != null && 
                IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths == null)
            {
                IXRARIX.Project.Project.Instance.settings.User.PreferredCAT5Lengths = CableLengths;
            }
        }

        /// <summary>
        /// Removes dead ends that dont seem to be connected to anything at the moment
        /// It does seem to be neccesary to run this some times a couple times to catch everything\
        /// </summary>
        public string Cleanup()
        {
            this.AirConnectionTree.RemoveNullsInLookup();

            StringBuilder messages = new StringBuilder();
            HashSet<ConnectionNode> nodestodelete = new HashSet<ConnectionNode>();
            List<ConnectionNode> nodestounparent = new List<ConnectionNode>();

            // Runs before the delete sweep so a jump whose run was deleted becomes a normal node
            // first, and its children are kept rather than swept away as dead ends.
            this.FixDeletesBeforeJumpNodes(messages);

            int oldDeleteCount = 0;
            int tries = 0;
            // Repeats until a pass adds no new node to the delete set, capped at about 100 passes,
            // because removing one dead end can expose its parent as a new dead end.
            do
            {
                oldDeleteCount = nodestodelete.Count;
                tries++;
                foreach (ConnectionNode node in this.ConnectionTree)
                {
                    CleanupDeletedNodes(node, ref nodestodelete, ref nodestounparent, ref messages);
                }
                //If we weren't able to find any more unlinkedd nodes to remove then leave the loop
            } while (nodestodelete.Count > oldDeleteCount && tries <= 100);


            if (nodestodelete.Count() > 0)
            {
                // Deletion runs after the search loop finishes, because deleting while walking
                // ConnectionTree would modify the collection being enumerated.
                foreach (ConnectionNode node in nodestodelete)
                {
                    DeleteNode(node);
                    // A node being deleted must not also be re-rooted later, so it is dropped from
                    // the unparent list here.
                    if (nodestounparent.Contains(node))
                    {
                        nodestounparent.Remove(node);
                    }
                }
            }

            if (nodestounparent.Count() > 0)
            {
                foreach (ConnectionNode node in nodestounparent)
                {
                    UnParentNodeAndAddToTopLevel(node);
                }
            }

            // once things are removed, searh the tree for nodes at the first level that are not on a drawing anymore
            // if there are any without children then we can remove them
            RemoveOrphanedTopLevelNodes();

            //remove any bridgetags that no longer exist
            string bridgeTagCleanup = RemoveBridgeTagsOnTopLevel();
            if (!string.IsNullOrEmpty(bridgeTagCleanup))
            {
                messages.AppendLine(bridgeTagCleanup);
            }

            //removed wires that inolve a false connection ID
            messages.Append(CleanupWiresThatReferenceDeadConnections());

            // The product lookup is rebuilt last, after all removals and re-rootings, so it
            // matches the final tree.
            RefreshProductLookup();
            
            return messages.ToString();
        }

        private void FixDeletesBeforeJumpNodes(StringBuilder sb)
        {
            List<ConnectionNode> allNodes = GetAllNodesFlattened();
            if (allNodes == null || allNodes.Count() == 0)
            {
                return;
            }

            IEnumerable<ConnectionNode> jumpNodes = allNodes.Where(x => x is ConnectionNodeJump);

            // Returns early when the tree holds no jump nodes, leaving the message builder
            // untouched.
            if (jumpNodes == null || jumpNodes.Count() == 0)
            {
                return;
            }

            foreach (ConnectionNode node in jumpNodes)
            {
                ConnectionNodeJump jump = node as ConnectionNodeJump;

                //if the jump is on the same design
                if (jump.StartTextID.DrawingID == jump.EndTextID.DrawingID)
                {
                    //check the drawing
                    BaseDesignerData drawingData = IXRARIX.Project.Project.Instance.GetDrawingData(jump.DrawingID);

                    if (drawingData != null)
                    {
                        //are there entities that are hooked on to this wire still?
                        Entity[] dependentEnities = drawingData.EntMgr.GetEntitiesByConnectionID(jump.ID);

                        //if there are no dependents then perform the conversion, this is to fix a problem created when you delete
                        //the run after the jump was added.  This fixes the data so any children products are preserved
                        if (dependentEnities != null && dependentEnities.Count() == 1 && dependentEnities[0].ID == jump.WireID)
                        {
                            //unhook the node from the parent
                            if (jump.Parent != null)
                            {
                                // The jump is taken out and its converted form added back at the
                                // end, so its position among the parent's children changes while
                                // the child number on the node does not.
                                jump.Parent.Children.Remove(jump);
                            }

                            ConnectionNode jumptoRun = ConvertJumpToNormal((ConnectionNodeJump)jump);

                            if (jump.Parent != null)
                            {
                                jump.Parent.Children.Add(jumptoRun);
                            }

                            sb.AppendLine(string.Format("Converted Jump Node: {0} {1}", drawingData.Name, node.Product.Basepoint.ToString()));

                        }
                    }
                }

            }


        }


        /// <summary>
        /// Counts all the nodes in the tree
        /// </summary>
        /// <returns></returns>
        public int NodeCount()
        {
            int count = 0;
            foreach (ConnectionNode node in this.ConnectionTree)
            {
                NodeCounter(node, ref count);
            }

            return count;
        }

        /// <summary>
        /// Counts the node and recursively counts the children
        /// </summary>
        /// <param name="node"></param>
        /// <param name="count"></param>
        private void NodeCounter(ConnectionNode node, ref int count)
        {
            // Counts the node itself before its descendants, so a root with two leaf children
            // gives 3.
            count++;
            foreach (ConnectionNode childNode in node.Children)
            {
                NodeCounter(childNode, ref count);
            }
        }


        /// <summary>
        /// if a node is deleted then we need to unparent all the children and add them as root nodes as well
        /// </summary>
        /// <param name="node"></param>
        private void DeleteNode(ConnectionNode node)
        {
            if (node.HasChildren)
            {
                for (int x = 0; x < node.Children.Count; x++)
                {
                    ConnectionNode child = node.Children[x];
                    // Children of a deleted node lose their parent, but only those that still have
                    // children of their own are kept as roots; leaf children are simply dropped
                    // from the tree.
                    child.Parent = null;
                    child.ParentID = -1;


                    //this needs to be checked for if the child is a bridge jump node so the jump can be removed
                    child = ConvertJumpToNormal(child);

                    if (child.HasChildren)
                    {
                        //re rooted
                        this.ConnectionTree.Add(child);
                    }
                }
            }

            //this unhooks it
            if (node.Parent != null)
            {
                node.Parent.Children.Remove(node);
                // A parent left with no children is also removed from the root list, as a
                // childless root is treated as a dead end.
                if (node.Parent.Children.Count == 0)
                {
                    this.ConnectionTree.Remove(node.Parent);
                }
            }

            // The node leaves the ID lookups before leaving the tree so no lookup entry is left
            // pointing at a removed node.
            this.RemoveFromLookUps(node);

            this.ConnectionTree.Remove(node);
        }


        private void UnParentNodeAndAddToTopLevel(ConnectionNode node)
        {
            //this unhooks it
            if (node.Parent != null)
            {
                node.Parent.Children.Remove(node);
                if (node.Parent.Children.Count == 0)
                {
                    this.ConnectionTree.Remove(node.Parent);
                }
            }

            // A node is only added as a root if it is not already one and has children; a
            // childless node left over is simply dropped.
            if (!this.ConnectionTree.Contains(node))
            {
                // Only bother to add to top level if it actually has children
                if (node.HasChildren)
                {
                    this.ConnectionTree.Add(node);
                }
            }
        }


        #region Child Numbers
        /// <summary>
        /// This method iterrates up the tree to rebuild child numbers if they are missing
        /// </summary>
        private void AddChildNumbersIfMissing(ConnectionNode node)
        {
            if (node != null && node.HasChildren)
            {
                int highest = 0;

                foreach (ConnectionNode child in node.Children)
                {
                    if (child.ChildNumber > highest)
                    {
                        highest = child.ChildNumber;
                    }
                }

                // If highest is still 0 then no numbering was found so apply the numbers now
                if (highest <= 0)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        node.Children[i].ChildNumber = (i + 1);
                        // Recursion happens only when this level was renumbered, so a numbered
                        // level stops the descent even if deeper levels lack numbers.
                        AddChildNumbersIfMissing(node.Children[i]);
                    }
                }
            }
        }
        #endregion

        #region Missing Guids and child numbers
        /// <summary>
        /// Confirms that the Guids are not empty, if they were empty then new ones are created
        /// </summary>
        /// <param name="node"></param>
        private void AddMissingGuids(ConnectionNode node)
        {
            if (node != null)
            {
                // An empty Guid is treated as missing and replaced; existing Guids are kept so
                // references to them stay valid.
                if (node.Guid == Guid.Empty)
                {
                    node.Guid = Guid.NewGuid();
                }

                // If the node has a parent ID there should not be a childnumber of less than 1
                if (node.ParentID > 0 && node.ChildNumber < 1)
                {
                    node.ChildNumber = 1;
                }

                if (node.HasChildren)
                {
                    foreach (ConnectionNode child in node.Children)
                    {
                        AddMissingGuids(child);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
