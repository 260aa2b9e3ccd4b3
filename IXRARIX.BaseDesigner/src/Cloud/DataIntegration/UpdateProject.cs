/*
 * Copies project data received from the cloud onto an in-memory project. ApplyChangesFromCloud
 * first updates project properties and product definitions, then walks each layout design: its
 * name and symbol scale, its product inserts, rooms and background image frames. Insert updates go
 * through UpdateLocationLogic, which also rewrites the wire and cap-text geometry of connections
 * that start at that insert and passes unknown connections to AddToProject. ApplyDeviceAddressInfo
 * separately replaces every device address in the layout designs. Product definitions are updated
 * before inserts, so inserts resolve their product against the already-updated schedule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Cloud.DataIntegration
{
	public static class UpdateProject
	{
		/// <summary>
		/// Returns without any change when info is null. Properties is checked for null, but
		/// ProductDefinitions, Designs, DesignProductInserts, Connections, DesignRooms and
		/// DesignBackgrounds are enumerated directly.
		/// </summary>
		public static void ApplyChangesFromCloud(ProjectInfo info, IXRARIX.Project.Project aProject)
		{
			if (info == null)
			{
				return;
			}
			if (info.Properties != null)
			{
				aProject.Properties.Title = info.Properties.Title;
				// City is blanked before the cloud location is handed to ConvertOldLocation. A
				// null or empty location leaves both City and the stored location as they were.
				if (!string.IsNullOrEmpty(info.Properties.Location))
				{
					aProject.Properties.City = string.Empty;
					aProject.Properties.ConvertOldLocation(info.Properties.Location);
				}
				aProject.Properties.ProjectNumber = info.Properties.ProjectNumber;
				aProject.Properties.PreparedFor = info.Properties.PreparedFor;
			}
			// A definition whose Id is not in the product schedule is skipped; no product is
			// created here.
			foreach (ProductDefinitionInfo productDefinition in info.ProductDefinitions)
			{
				Product product = aProject.ProductSchedule.GetProduct(productDefinition.Id);
				if (product != null)
				{
					product.Catalog = productDefinition.Catalog;
					product.Label = productDefinition.Label;
					product.Manufacturer = productDefinition.Brand;
					product.Category = productDefinition.Category;
					product.ShortDescription = productDefinition.Description;
					// The connectivity fields are copied only when the product already carries a
					// ConnectivityProperties.
					ConnectivityProperties property = product.GetProperty<ConnectivityProperties>();
					if (property != null)
					{
						property.WireConnectionRules = productDefinition.WireConnectionRules;
						property.IsnLight = productDefinition.IsnLight;
						property.IsnLightAir = productDefinition.IsnLightAir;
					}
					// A null symbol leaves the 2D model untouched. Otherwise the symbol replaces
					// the existing one, or a new BlockDefinition is built when the product had no
					// 2D model.
					if (productDefinition.Symbol != null)
					{
						if (product.Model2D != null)
						{
							product.Model2D.Symbol = productDefinition.Symbol;
						}
						else
						{
							product.Model2D = new BlockDefinition(1, productDefinition.Symbol);
						}
						// Every symbol entity is scanned, so the last polyline with a pickable
						// fill becomes PlanWipeoutStyle. If there is none, the previous style is
						// kept.
						foreach (Entity item in product.Model2D.Symbol)
						{
							if (item is Polyline polyline && polyline.Fill.hasFill && polyline.Fill.Pickable)
							{
								product.PlanWipeoutStyle = polyline.Fill;
							}
						}
					}
					// Copied unconditionally, even when the symbol was null.
					product.Model2DText = productDefinition.Model2DText;
				}
			}
            // Only layout designs are visited. Cloud designs are matched to them by Guid.
            foreach (BaseDesignerData designerData in aProject.GetLayoutDesignerData())
            {
                // A design without a matching cloud entry keeps its name and scale, but its
                // inserts, rooms and backgrounds are still processed below.
                DesignInfo designInfo = info.Designs.Where(x => x.Id == designerData.Guid).FirstOrDefault();
                if (designInfo != null)
                {
                    designerData.Name = designInfo.Name;
                    Design spaceFromDesignerID = aProject.GetSpaceFromDesignerID(designerData.ID);
                    if (spaceFromDesignerID != null)
                    {
                        spaceFromDesignerID.Title = designerData.Name;
                    }
                    designerData.EntMgr.SensorPatternMgr.BaseBlkDefScale = designInfo.SymbolScale;
                }
                // Each cloud location is looked up by Id in this design's entity manager and by
                // Definition in the product schedule. A location whose definition is not in the
                // schedule is skipped.
                foreach (ProductLocationInfo productLocationInfo in info.DesignProductInserts.Where((x) => x.DesignId == designerData.Guid))
                {
                    Entity entity = designerData.EntMgr.GetEntity(productLocationInfo.Id);
                    Product product2 = aProject.ProductSchedule.GetProduct(productLocationInfo.Definition);
                    // Only connections whose FromProductLocationId is this location are handed on.
                    // The query runs lazily, each time it is enumerated.
                    IEnumerable<ToConnectionInfo> nodes = info.Connections.Where((x) => x.FromProductLocationId == productLocationInfo.Id);
					// The insert already lives in this design, so it is updated in place.
					if (entity is ProductInsert insert1 && product2 != null)
					{
						UpdateLocationLogic(productLocationInfo, insert1, product2.ID, nodes, designerData, aProject);
					}
                    else if (entity == null && product2 != null)
                    {
                        // The location is not in this design but exists elsewhere in the project.
                        // A new insert is placed at the old basepoint in the drawing named by the
                        // location's DesignId. The old entity is removed project-wide, and the new
                        // insert takes over its Guid so the location Id still resolves to one
                        // entity, which is then updated.
                        DrawingEntity entity2 = aProject.GetEntity(productLocationInfo.Id);
                        if (entity2.Ent is ProductInsert prodInsert)
                        {
                            BaseDesignerData drawingData = aProject.GetDrawingData(productLocationInfo.DesignId);
                            if (drawingData != null)
                            {
                                ProductInsert productInsert = drawingData.EntMgr.AddProductLocation(prodInsert.Basepoint, product2, null, true);

                                DeleteFromProject.RemoveFromProject(new Guid[] { productLocationInfo.Id }, aProject);
                                drawingData.EntMgr.ReGuidEntity(productInsert.ID, prodInsert.Guid);
                                UpdateLocationLogic(productLocationInfo, productInsert, product2.ID, nodes, drawingData, aProject);
                            }
                        }
                    }
                }
                // A room is matched by Id first, then by name. The existing label is upper-cased
                // and trimmed, while the cloud name is only upper-cased. For example, label "
                // Kitchen " matches "kitchen", but a cloud name of "kitchen " matches nothing.
                foreach (RoomInfo roomInfo in info.DesignRooms.Where((x) => x.DesignId == designerData.Guid))
                {
                    Entity entity3 = designerData.EntMgr.GetEntity(roomInfo.Id);
                    if (entity3 is Room room)
                    {
                        room.Label = roomInfo.Name;
                        room.Vertices = roomInfo.Vertices;
                    }
                    else
                    {
                        // A name match updates only the vertices and keeps the label; with no
                        // match a new room is created.
                        entity3 = designerData.EntMgr.GetRooms().Where((x) => x.Label.ToUpper().Trim() == roomInfo.Name.ToUpper()).FirstOrDefault();
                        if (entity3 != null)
                        {
                            if (entity3 is Room room2)
                            {
                                room2.Vertices = roomInfo.Vertices;
                                // Skips CreateRoom once a room was matched by name.
                                continue;
                            }
                        }
                        designerData.EntMgr.CreateRoom(roomInfo.Vertices, roomInfo.Name, null, null);
                    }
                }
                // Only image frames found by Id are moved and resized. ShapeScale is reset to 1.0
                // together with the new width and length, and entries that are not image frames
                // are ignored.
                IEnumerable<DesignDrawingInfo> designBackgrounds = info.DesignBackgrounds.Where((x) => x.DesignId == designerData.Guid);
                if (designBackgrounds != null)
                {
                    foreach (DesignDrawingInfo designDrawingInfo in designBackgrounds)
                    {
                        if (designerData.EntMgr.GetEntity(designDrawingInfo.Id) is ImageFrame imageFrame)
                        {
                            imageFrame.Basepoint = designDrawingInfo.Position;
                            imageFrame.Width = designDrawingInfo.Size.X;
                            imageFrame.Length = designDrawingInfo.Size.Y;
                            imageFrame.ShapeScale = 1.0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one cloud location onto an insert. productDef is the product schedule ID, and
        /// nodes are the connections that start at this location.
        /// </summary>
        private static void UpdateLocationLogic(ProductLocationInfo location, ProductInsert insert, int productDef, IEnumerable<ToConnectionInfo> nodes, BaseDesignerData design, IXRARIX.Project.Project aProject)
        {
            insert.Basepoint = location.Position;
            insert.SetOrientationByQuaterion(location.Orientation);
            insert.Name = location.Tag;
            insert.ProductID = productDef;
            if (!string.IsNullOrEmpty(location.SwitchZone))
            {
                design.EntMgr.AddAttribue(ref insert, "SwitchZone", location.SwitchZone, false);
            }
            if (!string.IsNullOrEmpty(location.SwitchZone))
            {
                design.EntMgr.AddAttribue(ref insert, "SwitchZone", location.SwitchZone, false);
            }
            // The display number comes from the cloud VCUniqueID. It is written into an existing
            // PID attribute as "#" plus the number, so 12 becomes "#12". Inserts without a PID
            // attribute get no attribute.
            int num = aProject.DisplayIDManager.SetIDFromCloud(design.ID, insert.ID, location.VCUniqueID);
            if (insert.Attributes.ContainsKey("PID"))
            {
                insert.Attributes["PID"].Value = "#" + num.ToString();
            }
            // Null scans leave the current address in place.
            if (location.Scans != null)
            {
                insert.SetAddress(location.Scans);
            }
            if (nodes != null)
            {
                foreach (ToConnectionInfo item in nodes)
                {
                    // Connections already in the project get their geometry rewritten; unknown
                    // ones are created through AddNewConnectionFromCloud.
                    ConnectionNode connectionNode = aProject.Connections.FindConnectionByID(item.Id);
                    if (connectionNode != null)
                    {
                        Entity[] entitiesByConnectionID = aProject.GetDrawingEntities(connectionNode.DrawingID).GetEntitiesByConnectionID(connectionNode.ID);
                        Spline startSpline = null;
                        Text startText = null;
                        Spline endSpline = null;
                        Text endText = null;
                        // Picking start and end entities: a jump node gives all four by stored
                        // IDs. Two local entities give the start spline and start text. A single
                        // entity is taken as the start spline. Any other count leaves all four
                        // null here.
                        if (connectionNode is ConnectionNodeJump connectionNodeJump)
                        {
                            startSpline = (Spline)aProject.GetEntity(connectionNodeJump.StartWireID);
                            startText = (Text)aProject.GetEntity(connectionNodeJump.StartTextID);
                            endSpline = (Spline)aProject.GetEntity(connectionNodeJump.EndWireID);
                            endText = (Text)aProject.GetEntity(connectionNodeJump.EndTextID);
                        }
                        else if (entitiesByConnectionID.Count() == 2)
                        {
                            foreach (Entity entity in entitiesByConnectionID)
                            {
                                if (entity is Spline)
                                {
                                    startSpline = (Spline)entity;
                                    continue;
                                }
                                if (entity is Text)
                                {
                                    startText = (Text)entity;
                                    continue;
                                }
                            }
                        }
                        else if (entitiesByConnectionID.Count() == 1)
                        {
                            startSpline = (Spline)entitiesByConnectionID[0];
                        }
                        // When the parent sits on another drawing, its entities for this
                        // connection are merged in. Each spline found there becomes the start and
                        // pushes the previous start to the end, and texts work the same way. For
                        // example, local spline A plus parent-drawing spline B gives start B and
                        // end A.
                        if (connectionNode.Parent != null && connectionNode.Parent.DrawingID != connectionNode.DrawingID)
                        {
                            EntityManager.EntityManager drawingEntities = aProject.GetDrawingEntities(connectionNode.Parent.DrawingID);
                            if (drawingEntities != null)
                            {
                                Entity[] entitiesByConnectionID2 = drawingEntities.GetEntitiesByConnectionID(connectionNode.ID);
                                if (entitiesByConnectionID2 != null)
                                {
                                    foreach (Entity entity2 in entitiesByConnectionID2)
                                    {
                                        if (entity2 is Spline)
                                        {
                                            if (startSpline != null)
                                            {
                                                endSpline = startSpline;
                                            }
                                            startSpline = (Spline)entity2;
                                        }
                                        else if (entity2 is Text)
                                        {
                                            if (startText != null)
                                            {
                                                endText = startText;
                                            }
                                            startText = (Text)entity2;
                                        }
                                    }
                                }
                            }
                        }
                        // Each entity that was found takes its counterpart's geometry or text from
                        // the cloud item; null ones are skipped.
                        if (startSpline != null)
                        {
                            startSpline.Knots = item.StartSpline.Knots;
                            startSpline.ControlPoints = item.StartSpline.ControlPoints;
                            startSpline.CombinedKnotsCps = item.StartSpline.CombinedKnotsCps;
                        }
                        if (startText != null)
                        {
                            startText.Content = item.StartCapText.Content;
                            startText.Basepoint = item.StartCapText.Basepoint;
                            startText.HorizontalAlignment = item.StartCapText.HorizontalAlignment;
                            startText.VerticalAlignment = item.StartCapText.VerticalAlignment;
                        }
                        if (endSpline != null)
                        {
                            endSpline.Knots = item.EndSpline.Knots;
                            endSpline.ControlPoints = item.EndSpline.ControlPoints;
                            endSpline.CombinedKnotsCps = item.EndSpline.CombinedKnotsCps;
                        }
                        if (endText != null)
                        {
                            endText.Content = item.EndCapText.Content;
                            endText.Basepoint = item.EndCapText.Basepoint;
                            endText.HorizontalAlignment = item.EndCapText.HorizontalAlignment;
                            endText.VerticalAlignment = item.EndCapText.VerticalAlignment;
                        }
                        connectionNode.ChildNumber = item.PortNumber;
                        Guid fromProductLocationId = item.FromProductLocationId;
                        Guid toProductLocationId = item.ToProductLocationId;
                        // From and to are swapped when the node's own product is not the From
                        // location, so fromProductLocationId always names the node's product.
                        if (connectionNode.Product.Guid != item.FromProductLocationId)
                        {
                            fromProductLocationId = item.ToProductLocationId;
                            toProductLocationId = item.FromProductLocationId;
                        }
                        bool toIsNotParent = connectionNode.Parent != null && toProductLocationId != connectionNode.Parent.Product.Guid;
                    }
                    else
                    {
                        AddToProject.AddNewConnectionFromCloud(item, aProject);
                    }
                }
            }
        }

        /// <summary>
        /// First clears the addresses of every product insert in the layout designs, so a device
        /// missing from the dictionary ends with no address. Each key is then resolved
        /// project-wide. Entries that are not product inserts are skipped, and the rest get the
        /// address and are registered with their own drawing's entity manager.
        /// </summary>
        public static void ApplyDeviceAddressInfo(Dictionary<Guid, List<DeviceAddress>> addresses, IXRARIX.Project.Project aProject)
        {
            foreach (BaseDesignerData layoutDesignerDatum in aProject.GetLayoutDesignerData())
            {
                foreach (ProductInsert product in layoutDesignerDatum.EntMgr.Products)
                {
                    product.ClearAddress();
                }
            }
            foreach (KeyValuePair<Guid, List<DeviceAddress>> address in addresses)
            {
                DrawingEntity entity = aProject.GetEntity(address.Key);
                BaseDesignerData drawingData = aProject.GetDrawingData(entity.DrawingID);
                if (!(entity.Ent is ProductInsert productInsert))
                {
                    continue;
                }
                productInsert.SetAddress(address.Value);
                drawingData.EntMgr.AddDeviceAddress(productInsert);
            }
        }
    }
}
