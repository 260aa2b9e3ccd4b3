/*
 * Keeps the text tags that label wire connections in step with the connection tree and the
 * drawings. BridgeTagMoveHelper reshapes a wire spline so that a tag sits at one end and the
 * endpoint product at the other, then realigns the tag. SyncBridgeTags walks the connection nodes
 * of one drawing, plus those of group internal drawings placed on it. It resizes tag fonts to the
 * drawing's ProductLabelHeight and rewrites tag text using GetConnectionTagText, which builds a
 * "To ..." label, or "???" when it cannot resolve both ends. CopyDesignConnections copies
 * connection nodes into another design, repoints that design's wires to the copies, rebuilds
 * lookups, and only then deletes the wires it could not map. All of it reads shared project state
 * through Project.Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    ///  Porvides all of the logic and data structure for creating connections between products.
    ///  The wire connection are stored as ProductInserts with the ProductSchedule.
    ///  The circuit numbering and tagging happens in this class
    /// </summary>
    public partial class Connection
    {
        //Removes Bridge Tags on Endpoint Products and moves Bridge Tags to be either side of an artificial endpoint. An artificial endpoint is created if there is no 
        //appropriate knot in the spline that is the tag is meant to hug.
        private void BridgeTagMoveHelper(Text tag, Spline spline, ConnectionNode wire, ProductInsert endpointProduct, int drawingID, EntityManager.EntityManager entMgr, ICollection<Entity> selected, int endpointDrawingID)
        {
            // With a null tag or spline the method does nothing, so neither the spline nor the tag
            // is touched.
            if (tag != null && spline != null)
            {
                // The sign records which side of the endpoint the tag is on: +1 when the tag is at
                // or left of the endpoint's connection location, -1 when it is to the right.
                int xDirectionPositive = 1;
                Vector3 endpointConnectionLoc = endpointProduct.GetConnectionLoc();

                if (tag.Basepoint.X > endpointConnectionLoc.X)
                {
                    xDirectionPositive = -1;
                }

                // tagWidth is one font size along X, pointing toward the endpoint. Example:
                // endpoint at X=100, tag at X=40, font size 10 gives tagWidth.X=10, so a knot at
                // X=50 counts as the tag's knot in the search below. A tag at X=160 gives
                // tagWidth.X=-10, and a knot at X=150 matches.
                Vector3 tagWidth = new Vector3(xDirectionPositive * tag.Font.Size, 0);
                
                // -1 means no matching knot was found; the repair block further down relies on
                // this sentinel.
                int tagKnotIndex = -1;
                int endpointKnotIndex = -1;
                
                // The endpoint knot is searched only when the wire node has a product. Otherwise
                // endpointKnotIndex stays -1 and the repair block picks the knot positions itself.
                if (wire.Product != null)
                {
                    // When the endpoint lives in another drawing, the group insert that represents
                    // that drawing replaces it, if that insert is a ProductInsert. Its connection
                    // location and drawing ID are then used. This can make endpointDrawingID equal
                    // drawingID, which skips the parent-node block that follows.
                    if (endpointDrawingID != drawingID)
                    {
                        DrawingEntity? group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(endpointDrawingID);

                        if (group != null && (group.Value.Ent as ProductInsert) != null)
                        {
                            endpointProduct = group.Value.Ent as ProductInsert;
                            endpointConnectionLoc = endpointProduct.GetConnectionLoc();
                            endpointDrawingID = group.Value.DrawingID;
                        }
                    }
                    
                    //This nested if is for the scenario where a wire terminates at an internal drawing. This occurs in off-page connections where a wire ends at the dummy collar of the off-page connector. 
                    //A similar thing occurs where there is a product snapped to a wire that is connecting to an off-page connector. The off-page connector is the end-point of the
                    //wire for that product and the off-page connector is the product insert in the drawing of the group. For that scenario the Engineered product must FIRST be grabbed from the group drawing.
                    if (wire.Parent != null && endpointDrawingID != drawingID)
                    {
                        // The parent node's product and drawing become the endpoint, because for
                        // these wires the parent is the product the wire reaches.
                        endpointProduct = wire.Parent.Product;
                        endpointConnectionLoc = endpointProduct.GetConnectionLoc();
                        endpointDrawingID = wire.Parent.DrawingID;

                        EntityManager.EntityManager endpointEntMgr = IXRARIX.Project.Project.Instance.GetDrawingData(endpointDrawingID).EntMgr;

                        if (endpointEntMgr != null)
                        {
                            // The instance held by the parent's own drawing is preferred over the
                            // node's product object. If no entity with that ID is found there, the
                            // node's product is kept.
                            endpointProduct = endpointEntMgr.GetEntity(wire.Parent.Product.ID) as ProductInsert;

                            if (endpointProduct == null)
                            {
                                endpointProduct = wire.Parent.Product;
                            }

                            endpointConnectionLoc = endpointProduct.GetConnectionLoc();
                            
                            // If the parent is still in a different drawing, it is replaced once
                            // more by its group insert. Unlike the earlier substitution,
                            // endpointDrawingID is not updated here.
                            if (endpointDrawingID != drawingID)
                            {
                                DrawingEntity? group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(endpointDrawingID);

                                if (group != null && (group.Value.Ent as ProductInsert) != null)
                                {
                                    endpointProduct = group.Value.Ent as ProductInsert;
                                    endpointConnectionLoc = endpointProduct.GetConnectionLoc();
                                }
                            }
                        }
                    }
 
                    // The step of Knots.Length - 1 makes the loop test only the first and last
                    // knots. For example, with 5 knots it visits index 0 and index 4. The match is
                    // exact on X and Y; Z is ignored.
                    for (int endpointIndex = 0; endpointIndex < spline.Knots.Length; endpointIndex += (spline.Knots.Length - 1))
                    {
                        if (spline.Knots[endpointIndex].X == endpointConnectionLoc.X && spline.Knots[endpointIndex].Y == endpointConnectionLoc.Y)
                        {
                            endpointKnotIndex = endpointIndex;
                            break;
                        }
                    }
                }
                // The tag's knot is also searched only among the two end knots. A knot matches if
                // the tag basepoint sits one tagWidth before it, or exactly on it.
                for (int tagIndex = 0; tagIndex < spline.Knots.Length; tagIndex += (spline.Knots.Length - 1))
                {
                    if (spline.Knots[tagIndex].X - tagWidth.X == tag.Basepoint.X)
                    {
                        if (spline.Knots[tagIndex].Y - tagWidth.Y == tag.Basepoint.Y)
                        {
                            tagKnotIndex = tagIndex;
                            break;
                        }
                    }
                    if (spline.Knots[tagIndex].X == tag.Basepoint.X)
                    {
                        if (spline.Knots[tagIndex].Y == tag.Basepoint.Y)
                        {
                            tagKnotIndex = tagIndex;
                            break;
                        }
                    }
                }

                //If Either the tag knot or the endpoint knot does not exist, one of the current knots is moved to where the tag is or the endpoint should be.
                if (tagKnotIndex < 0 || endpointKnotIndex < 0)
                {
                    // Endpoint found, tag not: the opposite end knot becomes the tag knot and is
                    // moved onto the tag basepoint, with Z cleared.
                    if(endpointKnotIndex > -1 && tagKnotIndex < 0)
                    {
                        tagKnotIndex = endpointKnotIndex == 0 ? spline.Knots.Length - 1 : 0;
                        spline.Knots[tagKnotIndex] = tag.Basepoint;
                        spline.Knots[tagKnotIndex].Z = 0;
                    }
                    else if(tagKnotIndex > -1 && endpointKnotIndex < 0)
                    {
                        // Tag found, endpoint not: the opposite end becomes the endpoint knot and
                        // is snapped to the product's Basepoint, not its connection location. The
                        // tag is shifted by the same offset. Example: knot at (0,0) and product
                        // basepoint at (30,10) give moveBy (30,10), so both the tag and its knot
                        // move by (30,10).
                        endpointKnotIndex = tagKnotIndex == 0 ? spline.Knots.Length - 1 : 0;
                        Vector3 moveBy = endpointProduct.Basepoint - spline.Knots[endpointKnotIndex];
                        moveBy.Z = 0; //prevent 3rd dimension.
                        tag.Move(moveBy);
                        spline.Knots[endpointKnotIndex] = endpointProduct.Basepoint;
                        spline.Knots[endpointKnotIndex].Z = 0;
                        // The tag knot follows the moved tag so the spline still touches it. Its Z
                        // comes from the tag basepoint and is not cleared here.
                        spline.Knots[tagKnotIndex] = tag.Basepoint;
                    }
                    else
                    {
                        // Neither end matched: knot 0 is assigned to the tag and the last knot to
                        // the endpoint, and the tag is dragged by the offset that takes the last
                        // knot onto the product's basepoint.
                        tagKnotIndex = 0;
                        endpointKnotIndex = spline.Knots.Length - 1;
                        Vector3 moveBy = endpointProduct.Basepoint - spline.Knots[endpointKnotIndex];
                        moveBy.Z = 0; //prevent 3rd dimension.
                        tag.Move(moveBy);
                        spline.Knots[tagKnotIndex] = tag.Basepoint;
                        spline.Knots[endpointKnotIndex] = endpointProduct.Basepoint;
                        spline.Knots[endpointKnotIndex].Z = 0; 
                    }

                    // The spline is passed by ref, so WireBridgeReset can replace it. The indices
                    // are then reset to the first and last knots of the spline as it now stands,
                    // and the alignment test uses knot 0.
                    entMgr.WireBridgeReset(ref spline, spline.Knots[tagKnotIndex], spline.Knots[endpointKnotIndex]);
                    tagKnotIndex = 0;
                    endpointKnotIndex = spline.Knots.Length - 1;
                    // A tag at or left of knot 0 is right-aligned, otherwise it is left-aligned,
                    // so the horizontal alignment depends on which side of that knot the tag sits.
                    if (tag.Basepoint.X <= spline.Knots[tagKnotIndex].X)
                    {
                        tag.HorizontalAlignment = Text.HAlign.Right;
                    }
                    else
                    {
                        tag.HorizontalAlignment = Text.HAlign.Left;
                    }

                    tag.VerticalAlignment = Text.VAlign.Center;
                }
            }
        }

        /// <summary>
        /// Reports whether the point lies inside the outline of the insert's block reference.
        /// Cached Bounds are used when present; otherwise they are computed with GetBounds, and the
        /// point-in-polygon test runs on the rectangle turned into a closed line.
        /// </summary>
        private bool EndpointWithinBounds(Vector3 end, ProductInsert insert)
        {
            Rectangle bounding = null;
            if (insert?.BlockReference != null)
            {
                if (insert.BlockReference.Bounds != null)
                {
                    bounding = insert.BlockReference.Bounds;
                }
                else
                {
                    bounding = insert.BlockReference.GetBounds(false, default, default);
                }
            }

            return GeometryUtilities.IsPointInPolygon(GeometryUtilities.GetClosedLinePtsFromRectangle(bounding), end);
        }
        
        /// <summary>
        /// Method to sync connection bridge tags to work correctly with off-page wires as well as setting the size of connection tags according to the drawing set.
        /// </summary>
        /// <param name="drawingID">The ID of the design of which to carry out the tag-syncing.</param>
        public EntityChanges SyncBridgeTags(int drawingID)
        {
            // Every tag whose font or content changes is recorded here, and the caller receives
            // it. If the drawing has no entity manager, the result is empty.
            EntityChanges changes = new EntityChanges();

            //Need to add the tags in the group.
            EntityManager.EntityManager entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);
            // Products that accept several children. A source of this kind makes all its branch
            // tags be rewritten together, in the non-jump path below.
            List<Product> multipleconnProducts = IXRARIX.Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();

            if (entMgr != null)
            {
                // Runs before any tag text is built. GetConnectionTagText reads room labels
                // through GetProductRoom for the area part of the label.
                entMgr.RefreshAllRoomProducts();

                // A set, so a node reached both from this drawing and from a group internal
                // drawing is processed only once.
                HashSet<ConnectionNode> childrenNodes = GetConnectionNodesByDrawingID(drawingID, false).ToHashSet();
                
                List<SymbolGroup> groups = IXRARIX.Project.Project.Instance.SymGroupManager.GetAllGroups().ToList();
                
                // For each group insert placed on this drawing, the nodes of the internal drawing
                // behind that insert are merged in. Their tags are then looked up in this
                // drawing's entity manager like the others.
                foreach (SymbolGroup group in groups)
                {
                    foreach (DrawingEntity de in group.GetGroupInserts())
                    {
                        if (de.DrawingID == drawingID)
                        {
                            BaseDesignerData groupinternaldrawing = group.GetDrawDataForInsert(de.DrawingID, de.EntityID);

                            if (groupinternaldrawing != null)
                            {
                                foreach (ConnectionNode con in GetConnectionNodesByDrawingID(groupinternaldrawing.ID, false))
                                {
                                    childrenNodes.Add(con);
                                }
                            }
                        }
                    }
                }
                
                // Each node's tags are first resized to ProductLabelHeight. A tag is recorded only
                // when its size actually differs.
                foreach (ConnectionNode node in childrenNodes)
                {
                    foreach (Entity e in entMgr.GetEntitiesByConnectionID(node.ID))
                    {
                        if (e is Text)
                        {
                            Text t = (Text)e;
                            if (t.Font.Size != entMgr.ProductLabelHeight)
                            {
                                t.Font = new Font(t.Font.FontFamily, entMgr.ProductLabelHeight);
                                changes.ModifiedEnt(t);
                            }
                        }
                    }
                    
                    // The parent is the wire's source end. Nodes without a parent skip the text
                    // rewrite but still reach the single-child check further down.
                    ConnectionNode source = node.Parent;
                    if (source != null)
                    {
                        // The source product must exist in the schedule; otherwise no text is
                        // rewritten for this node.
                        Product sourceProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(source.Product.ProductID);
                        if (sourceProduct != null)
                            
                        {
                            // A jump node identifies its start and end tags by drawing and entity
                            // ID, and can carry user-entered text for each.
                            ConnectionNodeJump jumpNode = node as ConnectionNodeJump;
                            if (jumpNode != null)
                            {
                                BaseDesignerData startDD = IXRARIX.Project.Project.Instance.GetDrawingData(jumpNode.StartTextID.DrawingID);
                                if (startDD != null)

                                {
                                    // A start tag is only rewritten when it lives in the drawing
                                    // being synced. Its generated text names the node's product,
                                    // because it is built from source to node.
                                    if (jumpNode.StartTextID.DrawingID == drawingID)

                                    {
                                        Text startText = (Text)startDD.EntMgr.GetEntity(jumpNode.StartTextID.EntityID);
                                        string dStartText = GetConnectionTagText(new DrawingEntity(source.DrawingID, source.Product.ID), 
                                            new DrawingEntity(node.DrawingID, node.Product.ID), node.WireTypeID);
                                        if (startText != null && startText.Content != dStartText)
                                        {
                                            // Rule for user text: with no user text, the tag gets
                                            // the generated label. With user text, the tag is set
                                            // to it, and a tag already showing it is left alone.
                                            // Example: user text "Feed A" and tag "To X" gives
                                            // "Feed A"; tag "Feed A" stays unchanged.
                                            if (string.IsNullOrEmpty(jumpNode.UserStartContent) ||
                                                startText.Content != jumpNode.UserStartContent)
                                            {
                                                startText.Content = string.IsNullOrEmpty(jumpNode.UserStartContent)
                                                    ? dStartText
                                                    : jumpNode.UserStartContent;
                                                changes.ModifiedEnt(startText);
                                            }
                                        }
                                    }
                                }

                                // The end tag follows the same rule using UserEndContent, but its
                                // generated text names the source product instead.
                                BaseDesignerData endDD = IXRARIX.Project.Project.Instance.GetDrawingData(jumpNode.EndTextID.DrawingID);
                                if (endDD != null)

                                {
                                    if (jumpNode.EndTextID.DrawingID == drawingID)

                                    {
                                        Text endText = (Text)endDD.EntMgr.GetEntity(jumpNode.EndTextID.EntityID);
                                        string dEndText = GetConnectionTagText(new DrawingEntity(node.DrawingID, node.Product.ID),
                                            new DrawingEntity(source.DrawingID, source.Product.ID), node.WireTypeID);
                                        if (endText != null && endText.Content != dEndText)
                                        {
                                            if (string.IsNullOrEmpty(jumpNode.UserEndContent) ||
                                                endText.Content != jumpNode.UserEndContent)
                                            {
                                                endText.Content = string.IsNullOrEmpty(jumpNode.UserEndContent)
                                                    ? dEndText
                                                    : jumpNode.UserEndContent;
                                                changes.ModifiedEnt(endText);
                                            }
                                        }
                                    }
                                }

                                // When the start tag is in another drawing, this drawing's own
                                // spline and tag for the node are found by ConnectionID. If the
                                // spline's last knot is on the node product's basepoint, the text
                                // names the source; otherwise it names the node's product. Without
                                // a spline, no text is set.
                                if (jumpNode.StartTextID.DrawingID != drawingID)
                                {
                                    Spline spline =
                                        entMgr.GetAllEntities().FirstOrDefault(e => e is Spline s && s.ConnectionID == node.ID) as
                                            Spline;
                                    string idText = spline == null
                                        ? null
                                        : SplineOnBasepoint(spline, node.Product.Basepoint)
                                            ? GetConnectionTagText(new DrawingEntity(node.DrawingID, node.Product.ID),
                                                new DrawingEntity(source.DrawingID, source.Product.ID), node.WireTypeID)
                                            : GetConnectionTagText(new DrawingEntity(source.DrawingID, source.Product.ID),
                                                new DrawingEntity(node.DrawingID, node.Product.ID), node.WireTypeID);


                                    Text idTag = entMgr.GetAllEntities().FirstOrDefault(e => e is Text t && t.ConnectionID == node.ID) as Text;
                                    // This tag is checked against UserEndContent, not
                                    // UserStartContent, using the same rule as the end tag above.
                                    if (idTag != null && idText != null && idTag.Content != idText && (string.IsNullOrEmpty(jumpNode.UserEndContent) || idTag.Content != jumpNode.UserEndContent))
                                    {
                                        idTag.Content = string.IsNullOrEmpty(jumpNode.UserEndContent) ? idText : jumpNode.UserEndContent;
                                        changes.ModifiedEnt(idTag);
                                    }
                                }
                            }
                            else 
                            {
                                // For a source with several children, the tags of every sibling
                                // branch are rewritten to name the source, with no user-text
                                // check. Later siblings repeat this loop, find the content already
                                // equal, and record nothing.
                                if (multipleconnProducts.Contains(sourceProduct))
                                {
                                    foreach (ConnectionNode branchNode in source.Children)
                                    {
                                        foreach (Entity e in entMgr.GetEntitiesByConnectionID(branchNode.ID))    
                                        {
                                        if (e is Text t)
                                        {
                                            string labelT = GetConnectionTagText(new DrawingEntity(branchNode.DrawingID, branchNode.Product.ID),
                                                new DrawingEntity(source.DrawingID, source.Product.ID), branchNode.WireTypeID);
                                            if (t.Content != labelT)
                                            {
                                                t.Content = labelT;
                                                changes.ModifiedEnt(t);
                                            }
                                        }
                                        }
                                    }
                                }
                                else
                                {

                                //Determine if Parent node is in another group drawing to gather the correct tag text and set it to the bridge tags in the current drawing
                                if (node.DrawingID != source.DrawingID)
                                {
                                    // The parent is in another drawing, so the node's tags are set
                                    // to name the source. This only happens when the source
                                    // drawing's data exists.
                                    Entity[] ents = entMgr.GetEntitiesByConnectionID(node.ID);
                                    BaseDesignerData sourceDDInsert = IXRARIX.Project.Project.Instance.GetDrawingData(source.DrawingID);
                                    foreach (Entity ent in ents)
                                        {
                                            if (ent is Text t && sourceDDInsert != null)
                                            {
                                                string labelT = GetConnectionTagText(new DrawingEntity(node.DrawingID, node.Product.ID),
                                                new DrawingEntity(source.DrawingID, source.Product.ID), node.WireTypeID);
                                                if (t.Content != labelT)
                                                {
                                                    t.Content = labelT;
                                                    changes.ModifiedEnt(t);
                                                }
                                            }
                                        }
                                }

                                }
                            }
                        }
                    }
                    // Separate from the parent handling: when the node has exactly one child and
                    // that child is in another drawing, the child's tags in this drawing are
                    // resized. If the child's drawing data exists, they are also re-labelled.
                    if (node.Children != null && node.Children.Count == 1)
                    {
                        if (node.Children[0].DrawingID != node.DrawingID)
                        {
                            Entity[] ents = entMgr.GetEntitiesByConnectionID(node.Children[0].ID);
                            BaseDesignerData childDD = IXRARIX.Project.Project.Instance.GetDrawingData(node.Children[0].DrawingID);
                            Product childProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Children[0].Product.ProductID);
                            if (childProduct != null)
                            {
                                foreach (Entity e in ents)
                                {
                                    if (e is Text childT)
                                    {
                                        if (entMgr.ProductLabelHeight != childT.Font.Size)
                                        {
                                            childT.Font = new Font(childT.Font.FontFamily, entMgr.ProductLabelHeight);
                                            changes.ModifiedEnt(childT);
                                        }

                                        if (childDD != null)
                                        {
                                            string bridgeText;
                                            // For a jump child, which of its tags this is decides
                                            // the direction. Its start tag in this drawing names
                                            // the child. Its end tag names this node. Any other
                                            // tag is decided by whether the child's spline ends on
                                            // this node's basepoint; with no spline, the tag keeps
                                            // its current content.
                                            ConnectionNodeJump jumpNode = node.Children[0] as ConnectionNodeJump;
                                            if (jumpNode != null)
                                            {
                                                if (childT.ID == jumpNode.StartTextID.EntityID &&
                                                    jumpNode.StartTextID.DrawingID == drawingID)
                                                {
                                                    bridgeText = GetConnectionTagText(
                                                        new DrawingEntity(node.DrawingID, node.Product.ID),
                                                        new DrawingEntity(node.Children[0].DrawingID,
                                                            node.Children[0].Product.ID), node.WireTypeID);
                                                }
                                                else if (childT.ID == jumpNode.EndTextID.EntityID &&
                                                         jumpNode.EndTextID.DrawingID == drawingID)
                                                {
                                                    bridgeText = GetConnectionTagText(
                                                        new DrawingEntity(node.Children[0].DrawingID,
                                                            node.Children[0].Product.ID),
                                                        new DrawingEntity(node.DrawingID, node.Product.ID),
                                                        node.WireTypeID);
                                                }
                                                else
                                                {
                                                    Spline spline =
                                                        entMgr.GetAllEntities().FirstOrDefault(ent =>
                                                            ent is Spline s && s.ConnectionID == node.Children[0].ID) as
                                                            Spline;
                                                    bridgeText = spline == null
                                                        ? childT.Content
                                                        : SplineOnBasepoint(spline, node.Product.Basepoint)
                                                            ? GetConnectionTagText(
                                                                new DrawingEntity(node.DrawingID, node.Product.ID),
                                                                new DrawingEntity(node.Children[0].DrawingID,
                                                                    node.Children[0].Product.ID), node.WireTypeID)
                                                            : GetConnectionTagText(
                                                                new DrawingEntity(node.Children[0].DrawingID,
                                                                    node.Children[0].Product.ID),
                                                                new DrawingEntity(node.DrawingID, node.Product.ID),
                                                                node.WireTypeID);
                                                }
                                            }
                                            else
                                            {
                                                // A plain child gets a label naming the child's
                                                // product, built from this node to the child, with
                                                // this node's wire type.
                                                bridgeText = GetConnectionTagText(
                                                    new DrawingEntity(node.DrawingID, node.Product.ID),
                                                    new DrawingEntity(node.Children[0].DrawingID,
                                                        node.Children[0].Product.ID), node.WireTypeID);
                                            }

                                            if (childT.Content != bridgeText)
                                            {
                                                childT.Content = bridgeText;
                                                changes.ModifiedEnt(childT);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Compares only the last knot with the basepoint, on exact X and Y; Z is ignored. A spline
        /// that merely starts on the basepoint returns false.
        /// </summary>
        private bool SplineOnBasepoint(Spline spline, Vector3 basepoint)
        {
            return spline.Knots[spline.Knots.Length - 1].X == basepoint.X && spline.Knots[spline.Knots.Length - 1].Y == basepoint.Y;
        }

        /// <summary>
        /// Builds the label shown on the source end of a connection, naming the destination. It
        /// returns "???" whenever source and dest are the same entity or the destination cannot be
        /// resolved. Every returned label has its line breaks removed.
        /// </summary>
        public static string GetConnectionTagText(DrawingEntity source, DrawingEntity dest, int wireTypeID)
        {
            // sameDrawing is true when both ends share a drawing that is a group insert drawing,
            // or when the source drawing is a group internal drawing. It controls whether group
            // drawings are swapped for the group insert below.
            bool sameDrawing = (source.DrawingID == dest.DrawingID && IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(source.DrawingID))
                || IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(source.DrawingID);

            if (source.DrawingID == dest.DrawingID && source.EntityID == dest.EntityID)
            {
                return "???";
            }

            BaseDesignerData destDD = IXRARIX.Project.Project.Instance.GetDrawingData(dest.DrawingID);
            BaseDesignerData sourceDD = IXRARIX.Project.Project.Instance.GetDrawingData(source.DrawingID);
            if (destDD == null || sourceDD == null || destDD.EntMgr == null || sourceDD.EntMgr == null)
            {
                return "???";
            }

            // The destination must be a ProductInsert whose product is in the schedule and has
            // ConnectivityProperties; failing any of these gives "???".
            ProductInsert destProductInsert = destDD.EntMgr.GetProductInstance(dest.EntityID) as ProductInsert;
            if (destProductInsert == null)
            {
                return "???";
            }

            Product destProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(destProductInsert.ProductID);
            if (destProduct == null)
            {
                return "???";
            }

            ConnectivityProperties pass = destProduct.GetProperty<ConnectivityProperties>();
            if (pass == null)
            {
                return "???";
            }

            // A destination inside a symbol-group designer is replaced by the group insert: the
            // product becomes the group's product, the drawing becomes the one holding the insert,
            // and the insert becomes the group insert. The label then names the group as placed on
            // that drawing.
            if (destDD.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup && sameDrawing)
            {
                SymbolGroup destGroup = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(destDD.ID);
                if (destGroup != null)
                {
                    DrawingEntity? destGroupInsert = destGroup.GetInsertForDrawingID(destDD.ID);
                    if (destGroupInsert.HasValue)
                    {
                        destProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(destGroup.ProductID);
                        destDD = IXRARIX.Project.Project.Instance.GetDrawingData(destGroupInsert.Value.DrawingID);
                        destProductInsert = destGroupInsert.Value.Ent as ProductInsert;
                        if (destProduct == null || destDD == null || destProductInsert == null)
                        {
                            return "???";
                        }
                    }
                }
            }

            // Only the source drawing is swapped here. The new sourceDD feeds the same-drawing
            // tests and the showPID choice later on.
            if (sourceDD.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup && sameDrawing)
            {
                SymbolGroup sourceGroup = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(sourceDD.ID);
                if (sourceGroup != null)
                {
                    DrawingEntity? sourceGroupInsert = sourceGroup.GetInsertForDrawingID(sourceDD.ID);
                    if (sourceGroupInsert.HasValue)
                    {
                        sourceDD = IXRARIX.Project.Project.Instance.GetDrawingData(sourceGroupInsert.Value.DrawingID);
                        if (sourceDD == null)
                        {
                            return "???";
                        }
                    }
                }
            }
           
            // A named insert takes priority for the label text. Otherwise the label comes from
            // Label when RemoveTextFromSymbols is set, else from ReferenceLabel. The same
            // three-way choice is repeated in each branch below.
            bool symGroup = !string.IsNullOrEmpty(destProductInsert.Name);
            // When ShowPID is set on the destination drawing, " (id)" from DisplayIDManager
            // follows the name in the label.
            bool showPID = destDD.EntMgr.ShowPID;
            string ddToText = null;

            // For a product where IsLANCloud is true, the label is just "To <name>", with no port,
            // ID or drawing name.
            if (destProduct.IsLANCloud())
            {
                if (symGroup)
                {
                    ddToText = destProductInsert.Name;
                }
                else if (IXRARIX.Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                {
                    ddToText = destProduct.Label;
                }
                else
                {
                    ddToText = destProduct.ReferenceLabel;
                }

                return StringHelper.RemoveLineBreaks($"To {ddToText}");
            }

            WireConnectionRule.ConnectionWire wireType = IXRARIX.Project.Project.Instance.Connections.GetWireType(wireTypeID);

            // A destination that accepts more than one child of this wire type gets a port suffix
            // P{index}, and index defaults to 1. If the source's node hangs under the destination,
            // its ChildNumber is used. Otherwise, the ChildNumber of the source's child that is
            // the destination is used. Example: ChildNumber 3 gives "To X P3", plus " on D" when D
            // is another drawing.
            if (pass.GetMaxChildrenForWire(wireType) > 1)
            {
                int index = 1;
                ConnectionNode wireNode = IXRARIX.Project.Project.Instance.Connections.FindProductNode(source.EntityID, source.DrawingID, wireTypeID);
                if (wireNode != null)
                {
                    if (wireNode.Parent != null && wireNode.Parent.DrawingID == dest.DrawingID && wireNode.Parent.Product != null && wireNode.Parent.Product.ID == dest.EntityID)
                    {
                        index = wireNode.ChildNumber;
                    }
                    else if (wireNode.HasChildren)
                    {
                        foreach (ConnectionNode childNodes in wireNode.Children)
                        {
                            if (childNodes.DrawingID == dest.DrawingID && childNodes.Product != null && childNodes.Product.ID == dest.EntityID)
                            {
                                index = childNodes.ChildNumber;
                                break;
                            }
                        }
                    }
                }

                if (symGroup)
                {
                    ddToText = destProductInsert.Name;
                }
                else if (IXRARIX.Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                {
                    ddToText = destProduct.Label;
                }
                else
                {
                    ddToText = destProduct.ReferenceLabel;
                }

                // Both ends on one drawing, after group substitution: the " on <drawing name>"
                // part is left out.
                if (destDD.ID == sourceDD.ID)
                {
                    return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")} P{index}");
                }
                return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")} P{index} on {destDD.Name}");
            }
            

            if (symGroup)
            {
                ddToText = destProductInsert.Name;
            }
            else if (IXRARIX.Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
            {
                ddToText = destProduct.Label;
            }
            else
            {
                ddToText = destProduct.ReferenceLabel;
            }

            // The area part comes from the room that contains the destination insert. It stays
            // null when there is no room.
            string ddToArea = null;
            Entity destEnt = destDD.EntMgr.GetProductInstance(destProductInsert.ID);
            if (destEnt != null && destEnt is ProductInsert destInsert)
            {
                Room destRoom = destDD.EntMgr.GetProductRoom(destInsert);
                if (destRoom != null)
                {
                    ddToArea = destRoom.Label;
                }
            }
            // For a DC2DC wire the port text is cut from the label by ExtractPortFromDcHubDD. When
            // either end is in a group drawing, the label names the group insert instead of the
            // inner product.
            if (wireTypeID == IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DC2DC).ID)
            {
                string symGroupInternalName = string.Empty; // Group Number Description
                ProductInsert symGroupInsertProdInsert = null; // Can be product insert for Diode Inner Product
                string symGroupInsertProductID = string.Empty; // Productable ID for Diode Insert
               
                string portFromInnerSymGrpDiodeProd = ExtractPortFromDcHubDD(ddToText);    

                // Destination in a group: the name comes from the group insert, or from the group
                // product's Label when that name is empty. showPID switches to the source
                // drawing's setting, and the ID is the group insert's. If neither return below is
                // reached, control falls through to the general labels at the end.
                if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(dest.DrawingID)
                    || IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(dest.DrawingID))
                {
                    SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(destDD.ID);
                    if (group != null)
                    {
                        DrawingEntity? symGroupInsertToEntity = group.GetInsertForDrawingID(destDD.ID);

                        if (symGroupInsertToEntity.HasValue)
                        {
                            Product symGrp = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(group.ProductID); 
                            symGroupInsertProdInsert = symGroupInsertToEntity.Value.Ent as ProductInsert;

                            symGroupInternalName = symGroupInsertProdInsert.Name;
                            if(string.IsNullOrEmpty(symGroupInternalName) && symGrp != null)
                            {
                                symGroupInternalName = symGrp.Label; 
                            }

                            showPID = sourceDD.EntMgr.ShowPID;
                            BaseDesignerData destSymGrp = IXRARIX.Project.Project.Instance.GetDrawingData(symGroupInsertToEntity.Value.DrawingID);
                            symGroupInsertProductID = IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(symGroupInsertToEntity.Value.DrawingID, symGroupInsertProdInsert.ID);
                            // Group insert on the source's drawing: "To G (id) P2". Otherwise " on
                            // <group's drawing name>" is appended.
                            if (symGroupInsertToEntity.Value.DrawingID == sourceDD.ID)
                            {
                                return StringHelper.RemoveLineBreaks($"To {symGroupInternalName}{(showPID ? " (" + symGroupInsertProductID + ")" : "")} {portFromInnerSymGrpDiodeProd}");
                            }
                            else if (destSymGrp != null)
                            { 
                                return StringHelper.RemoveLineBreaks($"To {symGroupInternalName}{(showPID ? " (" + symGroupInsertProductID + ")" : "")} {portFromInnerSymGrpDiodeProd} on {destSymGrp.Name}");
                            }
                        }
                    }
                }
                else if (IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(source.DrawingID)
                         || IXRARIX.Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(source.DrawingID))
                {
                    SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(source.DrawingID);
                    if (group != null)
                    {
                        DrawingEntity? sourceGroup = group.GetInsertForDrawingID(source.DrawingID);

                        if (sourceGroup.HasValue && sourceGroup.Value.DrawingID == dest.DrawingID)
                        {
                            //switching "on x in y" with "y" switched with "x" if the drawings are the same
                            if (!string.IsNullOrEmpty(ddToArea))
                            {
                                return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")} in {ddToArea}");
                            }
                            return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")}");
                        }
                    }
                }
            }
            
            // General case: "To X (id) on D in R" when a room was found, otherwise "To X (id) on
            // D".
            if (!string.IsNullOrEmpty(ddToArea))
            {
                return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")} on {destDD.Name} in {ddToArea}");
            }
            return StringHelper.RemoveLineBreaks($"To {ddToText}{(showPID ? " (" + IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDString(destDD.ID, destProductInsert.ID) + ")" : "")} on {destDD.Name}");
        }

        /// <summary>
        /// Returns the text from the last 'P' to the end. Example: "AB P2" gives "P2". When there
        /// is no 'P', or the only 'P' is the first character, the whole string is returned.
        /// </summary>
        private static string ExtractPortFromDcHubDD(string dcHubDD)
        {
            int lastIndex = dcHubDD.LastIndexOf('P');
            if(lastIndex > 0)
            {
                return dcHubDD.Substring(lastIndex, dcHubDD.Length-lastIndex); 
            }

            return dcHubDD;
        }

        public void CopyDesignConnections(int sourceDesign, int destinationDesign)
        {
            // The source design's connection nodes. Each is passed to BuildCopyMap, which fills
            // map with destination nodes keyed by source node ID, as the lookups below use it.
            ConnectionNode[] sourceNodes = GetConnectionNodesByDrawingID(sourceDesign, true);

            Dictionary<int, ConnectionNode> map = new Dictionary<int, ConnectionNode>();

            List<int> removeEnts = new List<int>();

            foreach (ConnectionNode source in sourceNodes)
            {
                BuildCopyMap(source, sourceDesign, destinationDesign, map);
            }

            EntityManager.EntityManager destEntMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(destinationDesign);

            if (destEntMgr != null)
            {
                // Every destination wire is cast to IConnectable. A wire whose ConnectionID has a
                // copy is repointed to the copy's ID. Any other wire is only queued, because
                // removal must wait until references are updated at the end.
                foreach (Entity wire in destEntMgr.GetAllWires())
                {
                    IConnectable connecting = (IConnectable)wire;

                    if (map.ContainsKey(connecting.ConnectionID))
                    {
                        connecting.ConnectionID = map[connecting.ConnectionID].ID;
                    }
                    else
                    {
                        removeEnts.Add(wire.ID);
                    }
                }
            }

            // Copies of the listed source nodes are appended to ConnectionTree in source order.
            foreach (ConnectionNode source in sourceNodes)
            {
                if (map.ContainsKey(source.ID))
                {
                    ConnectionTree.Add(map[source.ID]);
                }
            }

            // Any other copy without a parent is added as a root if the tree does not already hold
            // it.
            foreach (ConnectionNode node in map.Values)
            {
                if (node.Parent == null && !ConnectionTree.Contains(node))
                {
                    ConnectionTree.Add(node);
                }
                
                // WireID is set only when exactly one destination entity carries the node's ID.
                // With zero or several matches, or no entity manager, it is left as is.
                Entity[] wires = destEntMgr?.GetEntitiesByConnectionID(node.ID);
                if (wires != null && wires.Count() == 1)
                {
                    node.WireID = wires[0].ID;
                }
            }

            // Lookups are rebuilt over the whole tree after all copies are in it. Product insert
            // references are then updated, and the unmapped wires are removed last.
            BuildLookUp(ConnectionTree, null);
            if (destEntMgr != null)
            {
                UpdateProductInsertReferences(destEntMgr);

                destEntMgr.RemoveEntities(removeEnts.ToArray());
            }
        }
    }
}
