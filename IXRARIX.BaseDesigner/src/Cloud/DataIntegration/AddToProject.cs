/*
 * Merges a cloud ProjectInfo snapshot into a local Project, in a fixed order: product definitions
 * into the product schedule, then new designs, then each layout design's product inserts, rooms,
 * backgrounds and drawables, and finally connections. The order matters because inserts find their
 * product through the schedule by Guid, and connections find their end inserts through the
 * project. Most steps skip an item whose Id already exists, so running it again on the same data
 * mostly adds nothing. AddNewConnectionFromCloud rebuilds one connection's splines and cap texts
 * in the right drawings and links them into the connection tree. The connection lookups are
 * refreshed once, after every connection has been added.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud.DataIntegration
{
    public static class AddToProject
    {
        /// <summary>
        /// Works in place on aProject and returns nothing. Products must exist before inserts, and
        /// inserts must exist before connections, so the sections of this method should not be
        /// reordered.
        /// </summary>
        public static void BuildProjectFromCloud(ProjectInfo info, IXRARIX.Project.Project aProject)
        {
            //we want to reflect the design product schedule
            //first add the product schedule
            aProject.ProductSchedule.AddProductsToCache = false;

            // Caching of new products is off for this loop and is switched back on after it. A
            // definition whose Id is already in the schedule is skipped entirely.
            foreach (var productDef in info.ProductDefinitions)
            {
                if(aProject.ProductSchedule.GetProduct(productDef.Id) == null)
                {
                    // Wire definitions never create a schedule item. Instead, the first local wire
                    // type whose first WireConnectionRules key equals the cloud definition's first
                    // key takes the cloud Id as its Guid, so later lookups by that Id resolve to
                    // it. If no local wire type matches, or the cloud rules are null, the
                    // definition is dropped.
                    if(productDef.Type == Information.Product.ObjectType.Wire)
                    {
                        if(productDef.WireConnectionRules != null)
                        {
                            foreach(var p in aProject.ProductSchedule.GetAllWireTypes())
                            {
                                var cprop = p.GetProperty<ConnectivityProperties>();
                                if(cprop != null)
                                {
                                    // Empty WireConnectionRules collections are skipped. A null
                                    // rules collection on a local product would throw.
                                    if(cprop.WireConnectionRules.Any() && productDef.WireConnectionRules.Any() &&
                                        cprop.WireConnectionRules.First().Key == productDef.WireConnectionRules.First().Key)
                                    {
                                        p.Guid = productDef.Id;
                                        break;
                                    }
                                }
                            }
                        }
                        // Reached for every wire definition, matched or not, so the
                        // product-building code below only handles non-wire types.
                        continue;
                    }
                    // Null text fields become empty strings. The 2D model is a BlockDefinition
                    // built with 1 and the cloud symbol, and the cloud Id is copied as the Guid.
                    var aProd = new Information.Product
                    {
                        Catalog = productDef.Catalog ?? string.Empty,
                        Label = productDef.Label ?? string.Empty,
                        Manufacturer = productDef.Brand ?? string.Empty,
                        ShortDescription = productDef.Description ?? string.Empty,
                        Model2D = new Drawing.BlockDefinition(1, productDef.Symbol),
                        Model2DText = productDef.Model2DText,
                        Category = productDef.Category ?? string.Empty,
                        Type = productDef.Type,
                        Guid = productDef.Id
                    };
                    // Only Drawing.Text entities from Model2DText feed Model2dTextContent. Other
                    // entity kinds in that list are ignored.
                    if (aProd.Model2DText != null)
                    {
                        List<Text> texts = new List<Text>();
                        foreach(var ent in aProd.Model2DText)
                        {
                            if(ent is Drawing.Text)
                            {
                                texts.Add((Drawing.Text)ent);
                            }
                        }
                        aProd.Model2dTextContent = EntityManager.EntityManager.GetStringFromTextEntities(texts);
                    }
                    // If the rule lookup returns connectivity properties, the cloud light flags
                    // and wire rules overwrite their values. Otherwise, a new
                    // ConnectivityProperties holding the same values is built and added to the
                    // product's Properties explicitly.
                    var con_prop = aProject.JsonRuleLookup.DetermineConnectivityProperties(aProd, false);
                    if(con_prop != null)
                    {
                        con_prop.IsnLight = productDef.IsnLight;
                        con_prop.IsnLightAir = productDef.IsnLightAir;
                        con_prop.WireConnectionRules = productDef.WireConnectionRules;
                    }
                    else
                    {
                        con_prop = new ConnectivityProperties
                        {
                            IsnLight = productDef.IsnLight,
                            IsnLightAir = productDef.IsnLightAir,
                            WireConnectionRules = productDef.WireConnectionRules
                        };
                        aProd.Properties.Add(con_prop);
                    }
                    //search for wipeout on symbol
                    foreach (var symEnt in aProd.Model2D.Symbol)
                    {
                        // A polyline in the symbol whose fill is set and pickable becomes the plan
                        // wipeout style. The loop does not stop at the first one, so with several
                        // such polylines the last one in symbol order wins.
                        if ((symEnt as Polyline) is Polyline tPoly && tPoly.Fill.hasFill && tPoly.Fill.Pickable)
                        {
                            aProd.PlanWipeoutStyle = tPoly.Fill;
                        }
                    }
                    // The Guid is set again on the item that AddNewScheduleItem returns, so the
                    // schedule entry carries the cloud Id and GetProduct(Id) finds it later.
                    aProject.ProductSchedule.AddNewScheduleItem(aProd).Guid = productDef.Id;
                }
            }
            // Turned back on only after all definitions have been processed.
            aProject.ProductSchedule.AddProductsToCache = true;

            // New designs are added in the order CompoundStringCompare gives their names.
            // designkey maps each design to its Id, and ToDictionary throws if the same key
            // appears twice.
            var all_designs = info.Designs.OrderBy(x => x.Name, new CompoundStringCompare()).ToArray();
            var designkey = info.Designs.ToDictionary(x => x, x => x.Id);
            foreach (var design in all_designs)
            {
                // A design whose Id already has drawing data is left as it is, including its
                // symbol scale and label settings.
                if(aProject.GetDrawingData(designkey[design]) == null)
                {
                    var id = designkey[design];
                    var new_design = aProject.AddDesign(design.Name);
                    // The new layout data carries the cloud Id and is registered against the new
                    // design. Its entity manager is then set up: base sensor symbols are cleared,
                    // product labels and catalog text are hidden, and the symbol scale comes from
                    // the cloud design.
                    var data = new BaseDesignerData(-1, id, new_design.Title, true, BaseDesignerData.Kind.Layout);
                    aProject.RegisterNewDesignerData(new_design, data);
                    data.EntMgr.SensorPatternMgr.ClearBaseSymbols();
                    data.EntMgr.ShowProductLabels = false;
                    data.EntMgr.ShowProductCatalog = false;
                    data.EntMgr.SensorPatternMgr.BaseBlkDefScale = design.SymbolScale;
                }
            }

          
            // Shared across all designs, so a room Id gets a direct Guid assignment at most once
            // in the whole run.
            var addedRooms = new HashSet<Guid>();

            //go through each design
            foreach(var design in aProject.GetLayoutDesignerData())
            {
                // Each layout design takes only the inserts, rooms and backgrounds whose DesignId
                // equals its Guid. Drawables are keyed by the same Guid.
                var designId = design.Guid; 
                foreach(var p_info in info.DesignProductInserts.Where(x => x.DesignId == design.Guid))
                {
                    // An insert whose Definition is not in the schedule, for example a wire
                    // definition that matched no local type, is skipped without notice.
                    var product = aProject.ProductSchedule.GetProduct(p_info.Definition);
                    if(product != null)
                    {
                        // An insert whose Id already exists in this design is left unchanged, so
                        // position, tag and address updates from the cloud are not applied to it.
                        if(design.EntMgr.GetEntity(p_info.Id) == null)
                        {
                            // The insert is placed at the cloud position and then given the cloud
                            // Id, its orientation from the quaternion, and the Tag as its name.
                            // refreshSymbol is set after these changes.
                            var insert = design.EntMgr.AddProductLocation(p_info.Position, product);

                            insert.Guid = p_info.Id;
                            insert.SetOrientationByQuaterion(p_info.Orientation);
                            insert.Name = p_info.Tag;
                            insert.refreshSymbol = true;
                            // The SwitchZone attribute is added only when the cloud value is
                            // non-null.
                            if (p_info.SwitchZone != null)
                                design.EntMgr.AddAttribue(ref insert, "SwitchZone", p_info.SwitchZone, true);
                            
                            // The display ID comes from the cloud's VCUniqueID and is set before
                            // AddPIDLabel is called for the insert.
                            aProject.DisplayIDManager.SetIDFromCloud(design.ID, insert.ID, p_info.VCUniqueID);
                            design.EntMgr.AddPIDLabel(insert);

                            if (p_info.Scans != null)
                            {
                                // Every scan sets the address. With several scans, the last one is
                                // the address that remains.
                                foreach(var deviceAddr in p_info.Scans)
                                    insert.SetAddress(deviceAddr);
                            }

                        }
                    }
                }
                //rooms
                
                foreach(var r in info.DesignRooms.Where(x => x.DesignId == design.Guid && design.EntMgr.GetEntity(x.Id) == null))
                {
                    // A room entity is created for each Id not yet present in the design.
                    // The set only controls which room receives the Guid through direct
                    // assignment; ReGuidEntity then applies it to every one.
                    var room = design.EntMgr.CreateRoom(r.Vertices.ToArray(), r.Name);
                    // Applies only the first time a room Id is seen in this run.
                    if(!addedRooms.Contains(r.Id))
                    {
                        room.Guid = r.Id;
                        addedRooms.Add(r.Id);
                    }
                    design.EntMgr.ReGuidEntity(room.ID, r.Id);
                }

                //background
                if(info.DesignBackgrounds != null && info.DesignBackgrounds.Count > 0)
                {
                    // Image frames go on the PDFimg system layer. If that layer is missing,
                    // layerId stays -1 and is passed on as is.
                    var layer = design.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFimg);
                    int layerId = -1;
                    if (layer != null)
                        layerId = layer.ID;
                    var backgrounds = info.DesignBackgrounds.Where(x => x.DesignId == design.Guid);
                    if (backgrounds != null)
                    {
                        foreach (var p_info in backgrounds)
                        {
                            // A background with an image becomes an image frame once per Id. A
                            // background without an image becomes a plain rectangle with no Id
                            // check, so it is added again on every run.
                            if(p_info.Image != null)
                            {
                                // Checks for an entity whose Guid equals the background's Id.
                                if(design.EntMgr.GetEntity(p_info.Id) == null)
                                {
                                    // The file name uses the first 12 characters of the Id's
                                    // default string form. For example, an Id beginning
                                    // "1234abcd-5678" gives "1234abcd-567.png".
                                    var imagePath = design.CreateResourceFileName(p_info.Id.ToString().Substring(0, 12) + ".png");

                                    p_info.Image.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);

                                    // The image is disposed right after saving, so p_info.Image
                                    // cannot be drawn or saved again afterwards.
                                    p_info.Image.Dispose();

									// A non-negative Z is shifted down by 11, so Z = 0 becomes -11
									// and Z = 5 becomes -6. A Z that is already negative is kept.
									if (p_info.Position.Z >= 0)
									{
										p_info.Position += new Drawing.Vector3(0, 0, -11);
									}

									design.EntMgr.CreateImageFrame(p_info.Position, p_info.Size.X, p_info.Size.Y, imagePath, layerId)
                                        .Guid = p_info.Id;
                                }
                            }
                            else
                            {
                                design.EntMgr.CreateRectangle(p_info.Position, p_info.Size.X, p_info.Size.Y);
                            }
                        }
                    }
                }

                //drawables
                if (info.Drawables.ContainsKey(designId))
                {
                    // An incoming drawable takes the color of an existing entity with the same ID
                    // before the list is merged. Drawables with no existing match keep the color
                    // they arrived with.
                    foreach (var t in info.Drawables[designId])
                    {
                        var ent = design.EntMgr.GetEntity(t.ID);
                        if (ent != null)
                        {
                            t.Color = ent.Color; //colors are thrown out when parsing DXF
                        }
                    }
                    //this way will handle both add and update
                    design.EntMgr.TakeUndoRedoEnts(info.Drawables[designId]);
                }
            }

            //now do all the connections
            var addedConnections = new List<Guid>(); //don't make the same connection twice

            // Each distinct connection Id is passed on once. AddNewConnectionFromCloud also
            // returns early for Ids already in the connection tree. List.Contains is a linear
            // scan, so this loop grows quadratically with the number of connections.
            foreach (var connection in info.Connections)
            {
                if(!addedConnections.Contains(connection.Id))
                {
                    AddNewConnectionFromCloud(connection, aProject);
                    addedConnections.Add(connection.Id);
                }
            }

            // Called once after every connection has been added, rather than after each one.
            aProject.Connections.RefreshProductLookup();
            aProject.Connections.ResetLookup();

        }
        /// <summary>
        /// Recreates one cloud connection. It sorts the connection into simple, jump, bridge or
        /// crossDesign from its cap texts and whether both ends share a drawing. It draws the start
        /// spline and text, then the end spline and text in the drawing of the "to" end, and links
        /// what it drew to a node in the connection tree.
        /// </summary>
        internal static void AddNewConnectionFromCloud(ToConnectionInfo node, IXRARIX.Project.Project aProject)
        {
            if (aProject.Connections.FindConnectionByID(node.Id) != null) return;

			var from = aProject.GetEntity(node.FromProductLocationId);
            var to = aProject.GetEntity(node.ToProductLocationId);
            Drawing.Spline fromSpline = null;
            Drawing.Spline toSpline = null;
            Drawing.Text startText = null;
            Drawing.Text endText = null;

            // An end whose drawing and entity IDs are both -1 was not found, so nothing is
            // created.
            if (from.DrawingID == -1 && from.EntityID == -1) return; //can't make
            if (to.DrawingID == -1 && to.EntityID == -1) return; //can't make

            var fromOrigData = aProject.GetDrawingData(from.DrawingID); //original from point
            var jumpType = "simple";
            // Same drawing: no start text gives "simple", start text without end text gives
            // "bridge", and both texts give "jump". Different drawings: start text without end
            // text gives "bridge"; anything else gives "crossDesign".
            if (from.DrawingID == to.DrawingID)
            {
                if (node.StartCapText != null)
                {
                    if (node.StartCapText != null && node.EndCapText == null)
                        jumpType = "bridge";
                    else jumpType = "jump";
                }
            }
            else
            {
                if (node.StartCapText != null && node.EndCapText == null)
                    jumpType = "bridge";
                else jumpType = "crossDesign";
            }
            // Only a bridge moves the start spline and start text into the "to" end's drawing.
            // Every other type draws them in the "from" end's drawing.
            if (jumpType == "bridge")
            {
                fromOrigData = aProject.GetDrawingData(to.DrawingID);
            }
            if (jumpType == "crossDesign")
            {
                fromOrigData = aProject.GetDrawingData(from.DrawingID);
            }

			// The layer falls back to 0 when the drawing has no Connections system layer.
			var toLayer = fromOrigData.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
			var layerId = 0;
			if (toLayer != null) layerId = toLayer.ID;
			if (node.StartSpline != null)
			{
				var returnEnt = fromOrigData.EntMgr.CreateSplinePtsAndCps(node.StartSpline.CombinedKnotsCps, node.StartSpline.Color, node.StartSpline.Style, layerId);
				returnEnt.Visible = true;
				fromSpline = returnEnt;
			}

			if(node.StartCapText != null && node.StartCapText.Font != null)
            {
                var returnEnt = fromOrigData.EntMgr.CreateText(node.StartCapText.Basepoint, node.StartCapText.Content, node.StartCapText.Color, node.StartCapText.Font.Size,
                    node.StartCapText.HorizontalAlignment, node.StartCapText.VerticalAlignment, 0, EntityManager.EntityManager.Bucket.Wires);
                returnEnt.Layer = layerId;
                startText = returnEnt;
                // When both a start text and a start spline exist, the start spline gets an arrow
                // start cap.
                if (node.StartSpline != null)
                {
                    fromSpline.StartCap = new Drawing.LineCap(Drawing.LineCap.CapStyle.Arrow);
                }
            }


			// If the "to" end lies in a different drawing, the end entities switch to that drawing
			// and its Connections layer. If that drawing lacks the layer, the previous layerId is
			// kept.
			if (to.DrawingID != fromOrigData.ID)
            {
                fromOrigData = aProject.GetDrawingData(to.DrawingID);

				toLayer = fromOrigData.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
				if (toLayer != null) layerId = toLayer.ID;
			}
			if (fromOrigData != null)
            {
                if(node.EndSpline != null)
                {
                    toSpline = fromOrigData.EntMgr.CreateSplinePtsAndCps(node.EndSpline.CombinedKnotsCps, node.EndSpline.Color, node.EndSpline.Style, layerId);

				}
                if(node.EndCapText != null && node.EndCapText.Font != null)
                {
                    var returnEnt = fromOrigData.EntMgr.CreateText(node.EndCapText.Basepoint, node.EndCapText.Content, node.EndCapText.Color, node.EndCapText.Font.Size,
                        node.EndCapText.HorizontalAlignment, node.EndCapText.VerticalAlignment, 0, EntityManager.EntityManager.Bucket.Wires);
                    returnEnt.Layer = layerId;
                    endText = returnEnt;
				}
            }
            // If the wire product is not in the schedule, the splines and texts already created
            // stay in the drawings with no connection node.
            var productWire = aProject.ProductSchedule.GetProduct(node.WireProductId);

            if (productWire != null)
            {
                // Existing product connections are looked up at both ends for this wire product.
                // If the "from" end has none, a new top-level node is created there and given the
                // cloud Id.
                var prod_conn = aProject.Connections.FindProductConnection(from.EntityID, from.DrawingID, productWire.ID);
                var to_prod_conn = aProject.Connections.FindProductConnection(to.EntityID, to.DrawingID, productWire.ID);
                if (prod_conn == null)
                {
                    prod_conn = aProject.Connections.AddTopLevelNode(from, productWire.ID);
                    prod_conn.Guid = node.Id;
                }

                // A "to" node at the top level of the tree is removed from there. It then becomes
                // a jump if both texts exist and both ends share a drawing; otherwise it is
                // re-parented under the "from" node with the cloud Id and port number.
                if (to_prod_conn != null && to_prod_conn.Parent == null)
                {
                    aProject.Connections.ConnectionTree.Remove(to_prod_conn);
                    if(endText != null && startText != null && to.DrawingID == from.DrawingID)
                    {
                        //it is a jump
                        to_prod_conn = aProject.Connections.ConvertConnectionToJump(prod_conn, to_prod_conn);
                        var jump = (ConnectionNodeJump)to_prod_conn;
                        jump.StartTextID = new DrawingEntity(from.DrawingID, startText);
                        if (fromSpline != null)
                            jump.StartWireID = new DrawingEntity(from.DrawingID, fromSpline);
                        jump.EndTextID = new DrawingEntity(to.DrawingID, endText);
                        if (toSpline != null)
                            jump.EndWireID = new DrawingEntity(to.DrawingID, toSpline);

                    }
                    else
                    {
                        to_prod_conn.ReParentNode(prod_conn);
                        to_prod_conn.Guid = node.Id;
                        prod_conn.Children.Add(to_prod_conn);
                        // A WireID is recorded only for a plain wire with no cap text at either
                        // end.
                        if (node.StartCapText == null && node.EndCapText == null && fromSpline != null)
                            to_prod_conn.WireID = fromSpline.ID;
                        to_prod_conn.ChildNumber = node.PortNumber;
                    }

                    // Only set when a start spline was created.
                    if (fromSpline != null)
                        fromSpline.ConnectionID = to_prod_conn.ID;
                    if (startText != null)
                    {
                        startText.ConnectionID = to_prod_conn.ID;
                    }
                    if (toSpline != null)
                    {
                        toSpline.ConnectionID = to_prod_conn.ID;
                    }
                    if (endText != null)
                    {
                        endText.ConnectionID = to_prod_conn.ID;
                    }
                }
                else
                {
                    //create a new product connection for it
                    if (fromSpline != null && startText == null)
                    {
                        // A spline with no start text becomes the new child's wire. A spline with
                        // start text but no end spline records the port number. Both texts
                        // together give a jump when both ends share a drawing. Any other
                        // combination creates no child, and the drawn entities stay unlinked.
                        var next = aProject.Connections.AddChildToNode(prod_conn, to, productWire.ID, fromSpline);
                        next.Guid = node.Id;
                        fromSpline.ConnectionID = next.ID;
                        next.WireID = fromSpline.ID;
                    }
                    else if (fromSpline != null && startText != null && toSpline == null)
                    {
                        var next = aProject.Connections.AddChildToNode(prod_conn, to, productWire.ID);
                        fromSpline.ConnectionID = next.ID;
                        startText.ConnectionID = next.ID;
                        next.ChildNumber = node.PortNumber;
                        next.Guid = node.Id;
                    }
                    else if (startText != null && endText != null)
                    {
                        var next = aProject.Connections.AddChildToNode(prod_conn, to, productWire.ID);
                        if(to.DrawingID == from.DrawingID)
                        {
                            next = aProject.Connections.ConvertConnectionToJump(prod_conn, next);
                            var jump = (ConnectionNodeJump)next;
                            jump.StartTextID = new DrawingEntity(from.DrawingID, startText);
                            if (fromSpline != null)
                                jump.StartWireID = new DrawingEntity(from.DrawingID, fromSpline);
                            jump.EndTextID = new DrawingEntity(to.DrawingID, endText);
                            if (toSpline != null)
                                jump.EndWireID = new DrawingEntity(to.DrawingID, toSpline);
                        }
                        if (fromSpline != null)
                            fromSpline.ConnectionID = next.ID;
                        startText.ConnectionID = next.ID;
                        if (toSpline != null)
                            toSpline.ConnectionID = next.ID;
                        endText.ConnectionID = next.ID;
                        next.Guid = node.Id;
                    }
                }
            }

        }
    }
}
