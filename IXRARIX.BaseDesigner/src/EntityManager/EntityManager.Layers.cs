/*
 * Handles block explosion, layer removal and regrouping, revision and correction layer lookup,
 * change tracking, product block rebuilding, room clipping and room-name guessing for one entity
 * manager. All of it works on the manager's entity stores (background, products, wires, blocks,
 * productBlocks, rooms) and on its LayerManager, which the revision and correction lookups tie to
 * the project-wide global layers. Revision and correction layers are created in the global layers
 * first and then resolved to the local copy through FindLayerFromGlobal. Additions are recorded in
 * Added only while tracking is on. GetChanges rebuilds product blocks before it takes and clears
 * the Added and Removed lists. RefreshNonProductBlocks depends on blocks already being current.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;

    public partial class EntityManager
    {
        #region behavior
		
        /// <summary>	
        /// method for the background entities	
        /// </summary>	
        public Entity[] ExplodeBlockDefinition(BlockDefinition blockDef, BlockInsert insert, Vector3 offset, bool ExplodeAll = false, int newLayer = -1, double scale = 1)
        {
            // A null definition returns an empty array before anything is removed, so the insert
            // stays in the manager.
            if (blockDef == null)
                return new Entity[0];
            // When the stored definition under this ID has the same runtime type, it is taken out
            // of blocks, so the exploded definition stops being a stored block.
            if (blocks.ContainsKey(blockDef.ID))
            {
                var def = blocks[blockDef.ID];
                if (def.GetType() == blockDef.GetType()) 
                {
                    blocks.TryRemove(blockDef.ID, out def);
                }

            }
            // entities holds members to copy as they are, responseEntities gathers everything
            // returned, nestedDefinition maps each nested definition to the inserts that use it,
            // addedNested holds definitions that appear directly as members, and productInserts
            // holds product inserts when ExplodeAll is false.
            var entities = new List<Entity>();
            var responseEntities = new List<Entity>();
            var nestedDefinition = new Dictionary<BlockDefinition, HashSet<BlockInsert>>();
            var addedNested = new HashSet<BlockDefinition>();
            var productInserts = new List<ProductInsert>();
            foreach (var item in blockDef.Symbol)
            {
                bool symbolIsNested = false; 
				// With ExplodeAll, nested definitions and block inserts are held back for
				// recursion and all other members are copied. Without it, only ProductInserts are
				// split out, and plain block inserts and definitions are copied unchanged.
				if (ExplodeAll)
				{
					// A definition found directly among the members gets an empty insert set, so
					// the recursion below never visits it, but it is still removed from the
					// manager after the recursion.
					if (item is BlockDefinition)
					{
						var definition = (item as BlockDefinition);
                        if (!nestedDefinition.ContainsKey(definition))
                        {
                            nestedDefinition.Add(definition, new HashSet<BlockInsert>());
                            addedNested.Add(definition);
                        }
                        symbolIsNested = true;
					}
                    else if (item is BlockInsert)
					{
						// Inserts are grouped by the definition they reference, and the HashSet
						// drops the same insert if it is listed twice.
						var bref =(item as BlockInsert);
                        if (!nestedDefinition.ContainsKey(bref.BlockReference))
                        {
                            nestedDefinition.Add(bref.BlockReference, new HashSet<BlockInsert>());
                        }
                        nestedDefinition[bref.BlockReference].Add(bref);
                        symbolIsNested = true;
                    }
                    if (!symbolIsNested)
                    {
                        entities.Add(item);
                    }
				}
				else
				{
					var product = item as ProductInsert;
					if(product != null)
					{
						productInserts.Add(product);
					}
					else
					{
						entities.Add(item);
					}
				}
            }
            // Each product insert becomes a new block made of its referenced symbol plus its
            // visible attributes. The block is placed at the product's basepoint plus the outer
            // insert's basepoint. Both the block and its placement go into the result.
            foreach (var p in productInserts)
            {
                var symbolEntities = new List<Entity>();
				if (p.BlockReference != null)
				{
					symbolEntities.AddRange(p.BlockReference.Symbol);
				}
                if (p.Attributes != null)
                {
                    foreach(var key in p.Attributes.Keys)
                    {
                        var a = p.Attributes[key];
                        if (a != null
							&& a.Visible )
						{
							// Each converted attribute gets a fresh ID from IdentityManager, and a
							// null conversion is skipped.
							var t = BlockAttribute.ConvertAttribute(this.IdentityManager.GetNewID(), a);
							if (t != null)
								symbolEntities.Add(t);

						}
                    }
                }
                var dcb = this.CreateBlock(symbolEntities.ToArray());

                var added = this.AddBlockLocation(p.Basepoint + insert.Basepoint, dcb);
                // The placement keeps the product's ShapeScale so the new block draws at the same
                // size.
                added.ShapeScale = p.ShapeScale;
                responseEntities.Add(dcb);
                responseEntities.Add(added);
            }
            // When the insert being exploded is itself a product, its visible attributes are
            // converted with the offset applied. They are added straight to the manager on the
            // insert's layer in the Background bucket, which the copied members are not.
            if (insert != null)
			{
				var product = insert as ProductInsert;

				if (product != null)
				{
					if (product.Attributes != null)
					{
						foreach(var key in product.Attributes.Keys)
						{
							var a = product.Attributes[key];
							if (a != null
								&& a.Visible)
							{
								var t = BlockAttribute.ConvertAttribute(this.IdentityManager.GetNewID(), a, offset);
								if (t != null)
								{
									AddToManager(insert.Layer, t, Bucket.Background);
									responseEntities.Add(t);
								}
							}
						}
					}
				}
			}
			// Plain members are copied and moved by the accumulated offset.
			responseEntities.AddRange(CopyEnts(ref entities, offset));
            foreach (var nestedBlock in nestedDefinition.Keys)
            {
                foreach (var nestedInsert in nestedDefinition[nestedBlock])
                {
                    // The offset adds up through each level of nesting, so an offset of (10,0,0)
                    // and a nested basepoint of (2,3,0) give (12,3,0). Recursive calls keep the
                    // default layer and scale, but their results land in responseEntities, so the
                    // layer and scale steps below still apply to them.
                    responseEntities.AddRange(ExplodeBlockDefinition(nestedBlock, nestedInsert,
                        new Vector3(offset.X + nestedInsert.Basepoint.X, offset.Y + nestedInsert.Basepoint.Y, offset.Z + nestedInsert.Basepoint.Z), ExplodeAll));
                }
            }
            // Runs only after every nested insert has been exploded, so each definition is still
            // available while the recursion reads it.
            foreach (var nestedBlock in addedNested)
            {
                RemoveEntity(nestedBlock, true);
            }
            // The default of -1 leaves every result on the layer it already had.
            if (newLayer >= 0)
            {
                foreach (var entity in responseEntities)
                {
                    entity.Layer = newLayer; 
                }
            }

            if (scale != 1)
            {
                foreach (var entity in responseEntities)
                {
                    // Each result is scaled evenly in X and Y about the exploded insert's
                    // basepoint, the same point for every level of nesting.
                    entity.Scale(insert.Basepoint, scale, scale);
                }
            }

            // The exploded insert is removed last, after everything it produced has been built.
            RemoveEntity(insert, true);
            return responseEntities.ToArray();
        }

        /// <summary>
        /// Returns null when the layer ID is unknown. Otherwise it either moves the layer's
        /// entities to the Background system layer or removes them. It then recurses into each
        /// child with isChild set, so only the outermost call asks the layer manager to remove the
        /// layer. The array returned includes the entities from every child.
        /// </summary>
        public Entity[] RemoveLayer(int layerID, bool RemoveLayerEntities, bool isChild = false)
        {
            var layer = this.Layers.GetLayer(layerID);
            if (layer != null)
            {
                
                // ToList takes a snapshot, so the loops below can change layers or remove entities
                // without enumerating a live query.
                List<Entity> removedEntities = GetEntitiesByLayer(layerID, false).ToList();
				if (RemoveLayerEntities==false)
				{
					foreach (var e in removedEntities)
					{
						// The Background system layer is looked up again for each entity. The
						// target is the same every time.
						e.Layer = this.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background).ID;
					}
				}
                else
                {
                    this.RemoveEntities(removedEntities);
                }
                //!? remove children
                foreach (var child in layer.GetChildren)
                {
                    var eraseChildren = this.RemoveLayer(child.ID, RemoveLayerEntities, true);
                    if (eraseChildren != null)
                    {
                        removedEntities.AddRange(eraseChildren);
                    }
                }
                if (!isChild)
                {
                    this.Layers.RemoveLayer(layer, /*force root*/true, false);
                }
                return removedEntities.ToArray();
            }
            return null;
        }

        //!? empty out wires from manager
        public void ClearAllWires()
        {
            // Only the wires store is emptied. The other stores are left as they are.
            this.wires.Clear();
        }

        public LayerManager ResetLayerManager()
        {
            // After the sample layers are rebuilt, every background entity is put on the
            // Background system layer, so none keeps a layer ID from before the reset. Products
            // are not reassigned.
            this.Layers.CreateSampleLayers();
            foreach (var entity in background.Values)
            {
                entity.Layer = this.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background).ID;
            }
            return this.Layers;
        }

        //uses the presence of imagelayers in the background layers to determine if we should move all background layers into the pdfimg layer
        public void MoveBackgroundLayersToPdfImg()
        {
            var PdfImgLayer = Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFimg);
            // Regrouping runs when there is no PDFimg system layer or it has fewer than two
            // children, for example zero or one.
            if (PdfImgLayer == null || PdfImgLayer.GetChildren.Count < 2)
            {
                BringOldLayersIntoBackgroundGroup();
            }
        }

		public void BringOldLayersIntoBackgroundGroup()
        {
            // Every layer that holds an ImageFrame and is not already directly under PDFimg is
            // replaced by a new PDF image layer. The new layer has the same name and settings, the
            // entities move onto it, and the old layer is removed.
            var PdfImgLayer = this.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFimg);
            var dLayersToMove = new Dictionary<int, Layer>();
            var images = this.GetAllType<ImageFrame>();
            if (images != null)
            {
                foreach (var image in images)
                {
                    var dlayer = this.Layers.GetLayer(image.Layer);
                    // Keying the dictionary by layer ID means a layer holding several images is
                    // moved only once.
                    if (!dLayersToMove.ContainsKey(image.Layer) && dlayer != null)
                    {
                        if (PdfImgLayer == null || dlayer.Parent != PdfImgLayer)
                        {
                            dLayersToMove.Add(image.Layer, dlayer);
                        }
                    }
                }
                if (dLayersToMove.Count > 0)
                {
                    foreach (var l in dLayersToMove.Keys)
                    {
                        var newLayer = this.Layers.AddPdfImageLayer(dLayersToMove[l].Name);
                        newLayer.MatchLayerSettings(dLayersToMove[l], true);
                        //move entities, delete old layer

                        var moveEnts = GetEntitiesByLayer(l);
                        // The single-argument GetEntitiesByLayer can return null here, so the loop
                        // is guarded.
                        if (moveEnts != null)
                        {
                            foreach (var e in moveEnts)
                            {
                                e.Layer = newLayer.ID;
                            }
                        }
                        this.Layers.RemoveLayer(dLayersToMove[l], true, false);
                    }
                }
            }
        }

        #region Revisions

        public Layer GetSystemLayer()
        {
            return this.Layers.GetSystemLayer();
        }

        /// <summary>
        /// Returns the local "Revisions" child of the system layer, but only one that is a system
        /// layer and linked to a global layer. Otherwise, when allowed and the system layer is
        /// itself global, it finds or adds "Revisions" under the global system layer and returns
        /// the local layer that matches it. It returns null when the local match fails or when
        /// creation is not allowed.
        /// </summary>
        public Layer GetRevisionGroupLayer(bool createIfMissing = true)
        {
            var sl = this.GetSystemLayer();

            if (sl != null)
            {
                foreach (var layer in sl.GetChildren)
                {
                    if (layer.Name == "Revisions" 
                    && layer.IsSystemLayer
                    && layer.GlobalID > 0)
                    {
                        return layer;
                    }
                }
                if (!createIfMissing)
                {
                    return null;
                }

                if (sl.GlobalID > 0)
                {
                    //get global layer
                    var gSlayer = Project.Project.Instance.GlobalLayers.GetSystemLayer();
                    Layer addLayer = null;
                    if (gSlayer != null)
                    {
                        // gSlayer can be null. In that case no existing child is searched and the
                        // layer is added with a null parent.
                        addLayer = gSlayer.GetChildren.FirstOrDefault(x => x.Name == "Revisions" && x.IsSystemLayer);
                    }
                    if (addLayer == null)
                    {
                        // The new global layer is red and a system layer, with ByEntity color mode
                        // and ByLayer mode.
                        addLayer = Project.Project.Instance.GlobalLayers.AddLayer("Revisions", System.Drawing.Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, gSlayer, true);
                    }
                    if (addLayer != null)
                    {
                        return this.Layers.FindLayerFromGlobal(addLayer.ID);
                    }
                }
            }
            return null;
        }
        public Layer GetCurrentRevisionLayer()
        {
            // The group lookup creates the group when needed, so null here means the system layer
            // is absent or not global.
            var group = this.GetRevisionGroupLayer();
            if (group == null)
            {
                return null;
            }

            // "Original" is used unless the history has a current item with a non-blank Rev, in
            // which case RevisionHistory supplies the name.
            var layerName = "Original";

            //!Abort2 -- it happens there were missing revisions but the drawing said there was a current one.
            if (Project.Project.Instance.History != null)
            {
                var currentRevisionName = Project.Project.Instance.History.GetCurrentRevisionItem();
                if (currentRevisionName != null && !string.IsNullOrWhiteSpace(currentRevisionName.Rev))
                {
                    layerName = Project.RevisionHistory.GetRevisionLayerName(currentRevisionName); 
                    
                }
            }
            // Local children are checked first. Only if none has the name is the global tree
            // searched, with a child added when it is absent.
            if (group.HasChildren)
            {
                foreach (var child in group.GetChildren)
                {
                    if (child.Name == layerName)
                    {
                        return child;
                    }
                }
            }
            var gLayer = Project.Project.Instance.GlobalLayers.FindLayer(group.GlobalID);
            var addLayer = gLayer.GetChildren.FirstOrDefault(x => x.Name == layerName && x.IsSystemLayer);
            if (addLayer == null)
            {
                // Revision layers are created as Editable, unlike the group, which is created as
                // ByLayer.
                addLayer = Project.Project.Instance.GlobalLayers.AddLayer(layerName, System.Drawing.Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.Editable, gLayer, true);
            }
          
            if (addLayer != null)
            {
                return this.Layers.FindLayerFromGlobal(addLayer.ID);
            }

            return null;
        }
        #endregion

        #region Corrections

        /// <summary>
        /// Works like GetRevisionGroupLayer, except the global parent is the layer whose ID matches
        /// the system layer's GlobalID. The method returns null when that global layer is not
        /// found. A new layer takes its color from the user's CorrectionRevCloudColor setting.
        /// </summary>
        public Layer GetCorrectionGroupLayer(bool createIfMissing = true)
        {
            var sl = this.GetSystemLayer();

            if (sl != null)
            {
                foreach (var layer in sl.GetChildren)
                {
                    if (layer.Name == "Corrections"
                    && layer.IsSystemLayer
                    && layer.GlobalID > 0)
                    {
                        return layer;
                    }
                }
                if (!createIfMissing)
                {
                    return null;
                }

                var gLayer = Project.Project.Instance.GlobalLayers.FindLayer(sl.GlobalID);
                if (gLayer == null)
                    return null;

                var addLayer = gLayer.GetChildren.FirstOrDefault(x => x.Name == "Corrections" && x.IsSystemLayer);
                if (addLayer == null)
                {
                    addLayer = Project.Project.Instance.GlobalLayers.AddLayer("Corrections", Project.Project.Instance.settings.User.CorrectionRevCloudColor, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, gLayer, true);
                }
                if (addLayer != null)
                {
                    return this.Layers.FindLayerFromGlobal(addLayer.ID);
                }
            }
            return null;
        }
        /// <summary>
        /// Correction layers under the corrections group use the same naming as revision layers:
        /// "Original" or the current revision's layer name.
        /// </summary>
        public Layer GetCurrentCorrectionLayer()
        {
            var group = this.GetCorrectionGroupLayer();
            if (group == null)
            {
                return null;
            }

            var layerName = "Original";

            //!Abort2 -- it happens there were missing revisions but the drawing said there was a current one.
            if (Project.Project.Instance.History != null)
            {
                var currentRevisionName = Project.Project.Instance.History.GetCurrentRevisionItem();
                if (currentRevisionName != null && !string.IsNullOrWhiteSpace(currentRevisionName.Rev))
                {
                    layerName = layerName = Project.RevisionHistory.GetRevisionLayerName(currentRevisionName);
                }
            }
            if (group.HasChildren)
            {
                foreach (var child in group.GetChildren)
                {
                    if (child.Name == layerName)
                    {
                        return child;
                    }
                }
            }
           
            var gLayer = Project.Project.Instance.GlobalLayers.FindLayer(group.GlobalID);
            var addLayer = gLayer.GetChildren.FirstOrDefault(x => x.Name == layerName && x.IsSystemLayer);
            if (addLayer == null)
            {
                // The color is fixed at red, not the user's correction color that the group uses.
                addLayer = Project.Project.Instance.GlobalLayers.AddLayer(layerName, System.Drawing.Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.Editable, gLayer, true);
            }

            if (addLayer != null)
            {
                return this.Layers.FindLayerFromGlobal(addLayer.ID);
            }

            return null;
        }
        #endregion
        /// <summary>
        /// Copies the label flags and sensor-pattern display settings from another manager.
        /// </summary>
        public void SyncViewProperties(EntityManager other)
        {
            ShowProductLabels = other.ShowProductLabels;
            ShowProductCatalog = other.ShowProductCatalog;
            ShowDeviceAddress = other.ShowDeviceAddress;
            ShowLoadLabels = other.ShowLoadLabels;
            ShowNPS = other.ShowNPS;
            ShowPID = other.ShowPID;
            ShowProductTags = other.ShowProductTags;
            ShowProductZoneLabels = other.ShowProductZoneLabels;
            ShowLuminaireWattage = other.ShowLuminaireWattage;
            
            SensorPatternMgr.UseBeams = other.SensorPatternMgr.UseBeams;
            SensorPatternMgr.UseRings = other.SensorPatternMgr.UseRings;
            SensorPatternMgr.FillRings = other.SensorPatternMgr.FillRings;
            SensorPatternMgr.PatternsVisible = other.SensorPatternMgr.PatternsVisible;
            SensorPatternMgr.RadioRangeVisible = other.SensorPatternMgr.RadioRangeVisible;
            SensorPatternMgr.SelectedPatternsVisible = other.SensorPatternMgr.SelectedPatternsVisible;
            SensorPatternMgr.BaseBlkDefScale = other.SensorPatternMgr.BaseBlkDefScale;

            WireLengthLabels.ShowWireLabels = other.WireLengthLabels.ShowWireLabels;

            // Product IDs are added to this manager's collection, not swapped in, so IDs already
            // shown here stay shown.
            if (other.WireLengthLabels.ShownWireLabelProductIDs != null)
            {
                foreach (var productID in other.WireLengthLabels.ShownWireLabelProductIDs)
                {
                    this.WireLengthLabels.ShownWireLabelProductIDs.Add(productID);
                }
            }

        }

		/// <summary>
		/// Returns the largest key across the six stores, or 0 when all are null or empty. For
		/// example, background keys up to 40 and product keys up to 57 give 57. The count checks
		/// keep Max from running on an empty sequence, which would throw.
		/// </summary>
		internal int GetHighestID()
        {
            var ids = new List<int>();
			if (this.background != null && this.background.Count > 0)
				ids.Add(this.background.Keys.Max());
			if (this.products != null && this.products.Count > 0)
				ids.Add(this.products.Keys.Max());
			if (this.wires != null && this.wires.Count > 0)
				ids.Add(this.wires.Keys.Max());
			if (this.blocks != null && this.blocks.Count > 0)
				ids.Add(this.blocks.Keys.Max());
			if (this.productBlocks != null && this.productBlocks.Count > 0)
				ids.Add(this.productBlocks.Keys.Max());
			if (this.rooms != null && this.rooms.Count > 0)
				ids.Add(this.rooms.Keys.Max());
			if (ids.Count > 0)
				return ids.Max();
			else
				return 0;
		}
		#endregion

		#region tracking

		public bool ChangeTracking
		{
			get
			{
				return this.updateTracking;
			}
			set
			{
				this.updateTracking = value;
			}
		}

		/// <summary>
		/// Records the entity in Added and raises updateAvailable only while ChangeTracking is on.
		/// Otherwise the call does nothing.
		/// </summary>
		public void TrackAdd(Entity add)
		{
            if (this.updateTracking)
            {
                this.updateAvailable = true;
                Added.Add(add);
            }
		}

		/// <summary>
		/// Clears updateAvailable and rebuilds product blocks so the reported entities point at
		/// current blocks. It then takes both lists and empties them, so each change is reported
		/// once.
		/// </summary>
		public void GetChanges(out Entity[] added, out Entity[] removed)
		{
			this.updateAvailable = false;
			RefreshProductBlocks();

			added = this.Added.ToArray();
			removed = this.Removed.ToArray();

			this.Added.Clear();
			this.Removed.Clear();
		}

		/// <summary>
		/// Clears productBlocks and resets sensor patterns, then groups product inserts by
		/// ProductID. Groups with no schedule record are skipped, and their inserts keep their old
		/// BlockReference. The array returned is whatever productBlocks holds after the rebuild.
		/// </summary>
		public BlockDefinition[] RefreshProductBlocks()
		{
			productBlocks.Clear();
            SensorPatternMgr.ResetPatterns();
			
			foreach (var g in products.Values.GroupBy(x => x.ProductID))
			{
                var productRec = Project.Project.Instance.ProductSchedule.GetProduct(g.Key);
				if (productRec != null)
				{
					// One product block is built per product record and shared by every insert in
					// the group.
					var prodBlock = this.CreateAndStoreProductBlock(productRec);

                    foreach(var p in g)
                    {
                        // Labels are added when product labels are shown, and always for
                        // luminaires and for symbol groups that are not DC hubs.
                        if (ShowProductLabels || productRec.Type ==Information.Product.ObjectType.Luminaire || (productRec.IsSymbolGroup && !productRec.IsDCHub()) ) //we need labels to attach device windows to luminaires
						{
							AddLabelAttribute(p, productRec);
						}

                        // A sensor pattern, when there is one, replaces the plain product block as
                        // the insert's reference. It is stored in productBlocks under its own ID,
                        // once per ID.
                        var pattern = SensorPatternMgr.GetSymbolPattern(prodBlock, p, productRec);
                        if (pattern != null)
                        {
                            if (!productBlocks.ContainsKey(pattern.ID))
                            {
                                productBlocks.TryAdd(pattern.ID, pattern);
                            }
                        }

                        if (pattern != null)
                        {
                            p.BlockReference = pattern;
                        }
                        else
                        {
                            p.BlockReference = prodBlock;
                        }
                        // Clears refreshSymbol after the reference is set.
                        p.refreshSymbol = false;
                    }
				}
			}
			return productBlocks.Values.ToArray();
		}
		/// <summary>
		/// requires BlockDefinitions to be accurate
		/// requires Product Blocks to be accurate
		/// </summary>
		public void RefreshNonProductBlocks()
		{
			//repoint internal block references
			var refs = background.Values.Where(x => x is BlockInsert).ToList();
			// Each background BlockInsert is pointed at the blocks entry for its BlockID. An
			// insert whose BlockID is not in blocks is removed.
			foreach (var r in refs)
			{
				BlockInsert b = (BlockInsert)r;
				if (blocks.ContainsKey(b.BlockID))
				{
					b.BlockReference = blocks[b.BlockID];
				}
				else
				{
					RemoveEntity(b.ID, true);
				}
			}
		}

        public Entity[] SyncProductBlocks()
        {
            // Returns only the entities reported as added by the pattern update over all products.
            return SensorPatternMgr.UpdatePatterns(this.Products, false).Added;
        }

		/// <summary>
		/// Gives each product in a room that does not cross itself a clipping polyline built from
		/// that room's vertices. Products left in no such room lose their clipping path. The
		/// returned set holds each insert whose path was set, replaced or cleared under the
		/// conditions below, with duplicates dropped by the HashSet.
		/// </summary>
		public Entity[] SyncProductRoomOutlines(List<Room> editedRooms)
        {
			HashSet<Entity> syncedInserts = new HashSet<Entity>();

			List<ProductInsert> expandedList = Products.ToList();
			if (rooms.Count > 0)
			{
				var productsByRoom = GetProductsGroupedByRoom();
				foreach (var r in productsByRoom.Keys)
				{
					if (!r.IsSelfCrossing())
					{
						foreach (var p in productsByRoom[r])
						{
							// An insert counts as changed when it had no path, when the room's
							// Vertices differ from the path's by the != comparison, or when its
							// room is in editedRooms.
							if (p.ClippingPath == null || r.Vertices != p.ClippingPath.Vertices || (editedRooms != null && editedRooms.Contains(r)))
							{
								syncedInserts.Add(p);
							}

							// A new polyline with ID -1 is assigned every time, even when the
							// insert is not reported as changed.
							var clippath = new Polyline(-1, r.Vertices);

							p.ClippingPath = clippath;

							// Whatever stays in expandedList afterwards is in no usable room,
							// including products inside rooms that cross themselves.
							expandedList.Remove(p);
						}
					}
				}
				foreach (var remainder in expandedList)
				{
					if (remainder.ClippingPath != null)
					{
						syncedInserts.Add(remainder);
					}
					remainder.ClippingPath = null;
				}
			}
			else
			{
				// With no rooms at all, every clipping path is cleared, and only inserts that had
				// one are reported.
				foreach (var p in Products)
				{
					if (p.ClippingPath != null)
					{
						syncedInserts.Add(p);
					}
					p.ClippingPath = null;
				}
			}
			return syncedInserts.ToArray();
		}

        public Entity[] SyncProductRoomOutlines()
        {
            // With no edited rooms, only the path comparisons decide which inserts are reported.
            return SyncProductRoomOutlines(null);
        }

        public string DetectRoomName(string currentName, Vector3[] pts)
        {
            // Only a room still carrying the project's next default name is renamed. Any other
            // name, or any ImageFrame in the drawing, returns the name unchanged.
            if (currentName == IXRARIX.Project.Project.Instance.GetNextDefaultRoomName())
            {
                var existingImages = this.GetAllType<ImageFrame>();
				if (existingImages.Count > 0)
					return currentName;
				var lables = WireLengthLabels.GetAllLengthLabels();
				var labelids = new List<int>();
				if (lables.Length > 0)
					labelids.AddRange(lables.Select(x => x.ID));
                var foundStrings = new List<string>();

                foreach (Text t in this.GetAllType<Text>())
                {
                    // Candidate text is visible and at least two characters long, has ConnectionID
                    // of 0 or less, is not a wire length label, and has its basepoint inside the
                    // room polygon.
                    if (t != null && !string.IsNullOrWhiteSpace(t.Content) && t.Content.Length > 1 && t.Visible && t.ConnectionID <= 0 && !labelids.Contains(t.ID) 
						&& GeometryUtilities.IsPointInPolygon(pts, t.Basepoint))
                    {
                        foundStrings.Add(t.Content);
                    }
                }

				//!Abort2 attempting to prioritize larger text after locating a room so formatting "word 1" sets word as main name
                if (foundStrings.Count > 0)
                {
                    // Sorting longest first makes the longest text the fallback, and the
                    // dictionary test below picks the longest dictionary word.
                    foundStrings = foundStrings.OrderByDescending(x => x.Length).ToList();
                    string strongResult = foundStrings.First();

                    int tempInt = -1;
                    int maxInt = -1;

                    bool foundDict = false;
                    foreach (var s in foundStrings)
                    {
                        // maxInt stays -1 when no candidate parses as an integer, and a number of
                        // zero or less never becomes a prefix.
                        if (s.Length > 1 && int.TryParse(s, out tempInt))
                        {
                            if (tempInt > maxInt)
                            {
                                maxInt = tempInt;
                            }
                        }
                    }
                    foreach (var s in foundStrings)
                    {
						// A text containing "room" in any case always wins. A later, shorter match
						// overrides an earlier one, because this test does not check foundDict.
						if (s.ToLower().Contains("room"))
						{
							strongResult = s;
							foundDict = true;
                        }
						if (!foundDict && s.Length > 2 && Project.Project.Instance.SpellChecker.InDictionary(s))
						{
							strongResult = s;
							foundDict = true;
                        }
                    }
                    
                    // The largest number is put in front only when IntFromDirtyString finds no
                    // number in the chosen name. For texts "OFFICE" and "105", where "OFFICE"
                    // passes that test, the result is "105 OFFICE".
                    if (maxInt > 0 && IXRARIX.Common.StringHelper.IntFromDirtyString(strongResult)<1)
                    {
                        return maxInt + " " + strongResult;
                    }
                    else
                    {
                        return strongResult;
                    }
                }
                else
                {
                    return currentName;
                }
            }
            else
            {
                return currentName;
            }
        }

        public void AddLabelAttribute(ProductInsert itm, Information.Product product)
		{
            // A null product label becomes an empty string. When GoogleStyleUIds is on, the
            // display ID from DisplayIDManager replaces the text.
            string content = product.Label ?? string.Empty;
            if (IXRARIX.Project.Project.Instance.settings.User.GoogleStyleUIds)
            { //replaces with fields on the template layer for now.
                content = IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDGoogle(itm);
            }

            // The height comes from ProductLabelHeight, which SetProductScale sets.
            float height = this.ProductLabelHeight;

            itm.AddAttribute("Label", content, height,
							 BlockAttribute.Position.Center, null, Text.HAlign.Center, Text.VAlign.Center);
			itm.Attributes["Label"].Width = 0;
		}

		public void SetProductScale(double scale)
		{
			// A scale of zero or less is ignored. Otherwise the base sizes of 0.25 in for symbols
			// and 0.125 in for labels are converted to project units and multiplied by scale.
			if (scale > 0)
			{
				double symbolScale = IXRARIX.Project.Project.Instance.Units.ConvertInchesTo(0.25);
				double labelScale = IXRARIX.Project.Project.Instance.Units.ConvertInchesTo(0.125);

                symbolScale *= scale;
                labelScale *= scale;
                // For scale 2 with conversions giving 0.25 and 0.125, labelScale is 0.25, so the
                // label height is 0.125. BaseBlkDefScale is 0.25 in imperial units and 0.5
                // otherwise.
                ProductLabelHeight = (float)(labelScale / 2);
                SensorPatternMgr.BaseBlkDefScale = IXRARIX.Project.Project.Instance.Units.IsImperial ? symbolScale / 2 : symbolScale;
                foreach (var e in this.BackgroundEntities)
                {
                    PanelLoc p = e as PanelLoc;
                    if (p != null)
                    {
                        // Every PanelLoc among the background entities takes the new pattern base
                        // scale as its ShapeScale.
                        p.ShapeScale = SensorPatternMgr.BaseBlkDefScale;
                    }

                }
            }
		}

        #endregion
    }
}
