/*
 * Keeps product block definitions and the labels on product inserts in step with the product
 * schedule, and offers helpers for generic blocks and for listing the entity collections.
 * SetRefreshFlag marks inserts. SyncAttributesOnRefreshFlag then only refreshes their attributes,
 * while CheckProductsForRefreshFlag first rebuilds one block definition per product and then
 * refreshes attributes. Both clear the flags they consume and return an EntityChanges listing
 * every insert or block they touched. Block geometry comes from GetProductSymbol, which reads the
 * shared skipWifiArcs field, so that field must be set just around that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Drawing.Drawing2D;
using Microsoft.VisualBasic;
using System.Collections;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;
    public partial class EntityManager
    {
        /// <summary>
        /// Looks up the symbol group by insert drawing ID first and falls back to the internal
        /// drawing ID. Returns false when there is no group manager or neither lookup finds a
        /// group.
        /// </summary>
        public bool IsDCHUB()
        {
            if (Project.Project.Instance.SymGroupManager == null) return false;
            var symGroup = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(ParentDesignerID);
            if (symGroup == null)
            {
                symGroup = Project.Project.Instance.SymGroupManager.GetGroupForInternalDrawingID(ParentDesignerID);
                if (symGroup == null) return false;
            }

            return symGroup.IsDCHUB;
        }

        /// <summary>
        /// With syncAll true every insert is processed; otherwise only flagged ones are. Flags are
        /// cleared as inserts are collected, so a second call without new flags does nothing.
        /// </summary>
        public EntityChanges SyncAttributesOnRefreshFlag(bool syncAll = false)
        {
            var entChanges = new EntityChanges();
            // Keyed by insert ID, so each insert is collected at most once.
            var attribUpdates = new Dictionary<int, ProductInsert>();
            foreach (var p in products.Values)
            {
                if (p.refreshSymbol || syncAll)
                {
                    attribUpdates[p.ID] = p;
                    p.refreshSymbol = false;
                }
            }

            // Evaluated once per call, since it depends only on this manager's ParentDesignerID
            // and not on the insert.
            var isDchub = IsDCHUB();

            // Grouping by ProductID lets the product lookup and both block definitions be fetched
            // once per product rather than once per insert.
            foreach (var value in attribUpdates.Values.GroupBy(x => x.ProductID))
            {
                var prd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(value.Key);

                // b is used to centre the Label attribute; b2 is used for the other attributes
                // once the insert is rotated (see the orientation test below).
                Drawing.BlockDefinition b = SensorPatternMgr.GetProductBlockForCenteringLabel(value.Key);
                Drawing.BlockDefinition b2 = SensorPatternMgr.GetProductBlockDef(value.Key);

                foreach (var prodInsert in value)
                {
                    if (prd != null)
                    {
                        // The label is shown when product labels are turned on, for any luminaire,
                        // or for a symbol group that is not a DC hub. A missing Label is created,
                        // and an existing one is hidden otherwise. When the product is not found
                        // in the schedule, the label is left as it was.
                        if (ShowProductLabels || prd.Type == Product.ObjectType.Luminaire || (prd.IsSymbolGroup && !prd.IsDCHub()))
                        {
                            if (prodInsert.Attributes.ContainsKey("Label"))
                            {
                                prodInsert.Attributes["Label"].Visible = true;
                            }
                            else
                            {
                                AddLabelAttribute(prodInsert, prd);
                            }
                        }
                        else if (prodInsert.Attributes.ContainsKey("Label"))
                        {
                            prodInsert.Attributes["Label"].Visible = false;
                        }
                    }

                    // Tag is removed only when the name is empty and a Tag exists. Any other
                    // insert lacking a Tag gets one at the top, carrying its current name.
                    if (String.IsNullOrEmpty(prodInsert.Name) && prodInsert.Attributes.ContainsKey("Tag"))
                    {
                        prodInsert.Attributes.Remove("Tag");
                    }
                    else if (!prodInsert.Attributes.ContainsKey("Tag"))
                    {
                        prodInsert.AddAttribute("Tag", prodInsert.Name, ProductLabelHeight, BlockAttribute.Position.Top);
                    }

                    // Every attribute is given the current ProductLabelHeight, so a height change
                    // spreads to all labels on the next sync.
                    foreach (var attrib in prodInsert.Attributes.Values)
                    {
                        attrib.TextHeight = ProductLabelHeight;
                        if (attrib.Label == "Label")
                        {
                            // The Label is re-centred against b here even if the user moved it.
                            // When it is not user-moved, it is placed again below with its own
                            // alignment.
                            prodInsert.ResetLableLocation("Label", BlockAttribute.Position.Center, b);
                        }
                        else
                        {
                            // Every attribute other than Label gets a wipeout backing.
                            attrib.Wipeout = true;
                            if (attrib.Label == "Tag")
                            {
                                attrib.Value = prodInsert.Name;
                                // Tags are hidden on DC hub drawings whatever ShowProductTags
                                // says. SwitchZone below follows the same rule.
                                attrib.Visible = (ShowProductTags && !isDchub);
                            }

                            if (attrib.Label == "Zone")
                            {
                                attrib.Visible = ShowProductZoneLabels;
                            }
                            else if (attrib.Label == "SwitchZone")
                            {
                                attrib.Visible = (ShowSwitchLabels && !isDchub);
                            }
                            else if (attrib.Label == "NPS")
                            {
                                attrib.Visible = ShowNPS;
                            }
                            else if (attrib.Label == "Address")
                            {
                                attrib.Visible = ShowDeviceAddress;
                            }
                            else if (attrib.Label == "Wattage")
                            {
                                attrib.Visible = ShowLuminaireWattage;
                            }
                        }

                        // Attributes the user dragged keep their position. For the rest, an
                        // absolute orientation under 1.0 uses b: for example, 0.5 picks b while
                        // -90 picks b2.
                        if (!attrib.UserMoved)
                        {
                            if (attrib.Label == "Label")
                            {
                                prodInsert.ResetLableLocation(attrib.Label, attrib.Alignment, b);
                            }
                            else
                            {
                                prodInsert.ResetLableLocation(attrib.Label, attrib.Alignment, (Math.Abs(prodInsert.Orientation) < 1.0) ? b : b2);
                            }
                        }
                    }

                    if (prodInsert.Attributes.ContainsKey("Catalog"))
                    {
                        // An empty catalog is written when the product is not in the schedule.
                        prodInsert.Attributes["Catalog"].Value = prd != null ? prd.Catalog : "";
                    }
                    if (prodInsert.Attributes.ContainsKey("Address"))
                    {
                        prodInsert.Attributes["Address"].Value = prodInsert.GetAddressDisplayString(false);
                    }

                    // Every processed insert is reported as modified, whether or not any value
                    // changed.
                    entChanges.ModifiedEnt(prodInsert);
                }
            }

            return entChanges;
        }
        /// <summary>
        /// Flags are handled per block: if any insert sharing a BlockID is flagged, the whole group
        /// is collected and unflagged, and the scan breaks to the next group.
        /// </summary>
        public EntityChanges CheckProductsForRefreshFlag()
        {
            var entChanges = new EntityChanges();
            var subList = new Dictionary<int, ProductInsert>();
            foreach (var value in products.Values.GroupBy(x => x.BlockID))
            {
                foreach (var insert in value)
                {
                    if (insert.refreshSymbol)
                    {
                        foreach (var p in value)
                        {
                            subList[p.ID] = p;
                            p.refreshSymbol = false;
                        }
                        break;
                    }
                }
            }

            var isDchub = IsDCHUB();

            // Caches the rebuilt block per product ID, so each product's block is regenerated at
            // most once per call.
            var productBlockIDs = new Dictionary<int, Entity>();
            foreach (var value in subList.Values.GroupBy(x => x.ProductID))
            {
                var prd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(value.Key);

                // Inserts whose product is missing are skipped, but their flags were already
                // cleared above.
                if (prd == null) continue;
                foreach (var prodInsert in value)
                {
                    if (!productBlockIDs.ContainsKey(prd.ID))
                    {
                        // -1 makes RefreshExistingProductBlock take a fresh ID. Otherwise the
                        // existing block ID is reused, so the new definition replaces the old one
                        // at the same key in productBlocks.
                        int oldID = -1;
                        if (prodInsert.BlockReference != null) oldID = prodInsert.BlockReference.ID;
                        prodInsert.BlockReference = RefreshExistingProductBlock(prd, oldID);
                        // Later inserts of the same product in this pass reuse this block.
                        productBlockIDs[prodInsert.ProductID] = prodInsert.BlockReference;
                        entChanges.ModifiedEnt(prodInsert.BlockReference);
                    }
                    else
                    {
                        prodInsert.BlockReference = (Drawing.BlockDefinition)productBlockIDs[prd.ID];
                    }

                    // Unlike the attribute sync, ShowProductLabels counts here only when the
                    // drawing is not a DC hub. Luminaires and non-DC-hub symbol groups always get
                    // the label.
                    if (prd != null && (ShowProductLabels && !isDchub || prd.Type == Product.ObjectType.Luminaire || (prd.IsSymbolGroup && !prd.IsDCHub())))
                    {
                        AddLabelAttribute(prodInsert, prd);
                    }

                    // Looked up per insert, using the product ID of the current group.
                    var b = SensorPatternMgr.GetProductBlockForCenteringLabel(value.Key);
                    var b2 = SensorPatternMgr.GetProductBlockDef(value.Key);

                    if (String.IsNullOrEmpty(prodInsert.Name) && prodInsert.Attributes.ContainsKey("Tag"))
                    {
                        prodInsert.Attributes.Remove("Tag");
                    }
                    else if (!prodInsert.Attributes.ContainsKey("Tag"))
                    {
                        prodInsert.AddAttribute("Tag", prodInsert.Name, ProductLabelHeight, BlockAttribute.Position.Top);
                    }

                    foreach (var attrib in prodInsert.Attributes.Values)
                    {
                        if (attrib.Label == "Label")
                        {
                            // Label visibility follows ShowProductLabels on non-DC-hub drawings
                            // and is then forced on for luminaires and non-DC-hub symbol groups.
                            attrib.Visible = ShowProductLabels && !isDchub;
                            if (prd != null && (prd.Type == Product.ObjectType.Luminaire || (prd.IsSymbolGroup && !prd.IsDCHub())))
                            {
                                attrib.Visible = true;
                            }
                        }
                        else
                        {
                            attrib.Wipeout = true;
                        }
                        // In this pass only Tag, Zone, Address and Wattage have their visibility
                        // set. Other non-Label attributes keep their visibility and just get a
                        // wipeout.
                        if (attrib.Label == "Tag")
                        {
                            attrib.Value = prodInsert.Name;
                            attrib.Visible = (ShowProductTags && !isDchub);
                        }
                        else if (attrib.Label == "Zone")
                        {
                            attrib.Visible = ShowProductZoneLabels;
                        }
                        else if (attrib.Label == "Address")
                        {
                            attrib.Visible = ShowDeviceAddress;
                        }
                        else if (attrib.Label == "Wattage")
                        {
                            attrib.Visible = ShowLuminaireWattage;
                        }

                        attrib.TextHeight = ProductLabelHeight;
                        if (!attrib.UserMoved)
                        {
                            if (attrib.Label == "Label")
                            {
                                prodInsert.ResetLableLocation(attrib.Label, attrib.Alignment, b);
                            }
                            else
                            {
                                prodInsert.ResetLableLocation(attrib.Label, attrib.Alignment, (Math.Abs(prodInsert.Orientation) < 1.0) ? b : b2);
                            }
                        }
                    }

                    if (prodInsert.Attributes.ContainsKey("Catalog"))
                    {
                        // prd is non-null here because of the continue above.
                        prodInsert.Attributes["Catalog"].Value = prd.Catalog;
                    }
                    if (prodInsert.Attributes.ContainsKey("Address"))
                    {
                        prodInsert.Attributes["Address"].Value = prodInsert.GetAddressDisplayString(false);
                    }
                    if (prodInsert.Attributes.ContainsKey("Wattage"))
                    {
                        // For example, a wattage of 40 is written as "40W".
                        prodInsert.Attributes["Wattage"].Value = String.Format("{0}W", prd.Wattage);
                    }

                    entChanges.ModifiedEnt(prodInsert);
                }
            }

            return entChanges;
        }
        /// <summary>
        /// A null product flags every insert; otherwise only inserts of that product ID are
        /// flagged.
        /// </summary>
        public void SetRefreshFlag(IXRARIX.BaseDesigner.Information.Product prd)
        {
            foreach (var p in products.Values)
            {
                if (prd == null || p.ProductID == prd.ID) p.refreshSymbol = true;
            }
        }

        /// <summary>Creates the product block.</summary>
        /// <param name="product">The product.</param>
        /// <returns></returns>
        public Drawing.BlockDefinition CreateAndStoreProductBlock(Product product, bool includeWifiArcs = true)
        {
            // -1 asks for a new ID. The block is stored in productBlocks, tracked as added and
            // registered with the sensor pattern manager as the product's base symbol.
            var b = GetProductBlockDefinition(product, -1, includeWifiArcs);
            productBlocks[b.ID] = b;
            TrackAdd(b);
            SensorPatternMgr.AddBaseSymbol(product.ID, b);
            return b;
        }
        /// <summary>Creates the product block.</summary>
        /// <param name="product">The product.</param>
        /// <returns></returns>
        public Drawing.BlockDefinition RefreshExistingProductBlock(Product product, int id)
        {
            // Same steps as CreateAndStoreProductBlock, but keeps the given ID when it is 0 or
            // more and always asks for wifi arcs.
            var b = GetProductBlockDefinition(product, id);
            productBlocks[b.ID] = b;
            TrackAdd(b);
            SensorPatternMgr.AddBaseSymbol(product.ID, b);
            return b;
        }

        /// <summary>
        /// skipWifiArcs is set only for the GetProductSymbol call and reset right after, because
        /// that method reads the field rather than a parameter. The layer is chosen by product type
        /// and stays unset when the matching system layer is missing.
        /// </summary>
        public Drawing.BlockDefinition GetProductBlockDefinition(Product prd, int id = -1, bool includeWifiArcs = true)
        {
            var attributes = GetProductAttributes(prd);
            skipWifiArcs = !includeWifiArcs;
            var symbol = GetProductSymbol(prd);
            skipWifiArcs = false;
            var bd = new Drawing.BlockDefinition((id < 0) ? IdentityManager.GetNewID() : id, symbol, attributes);
            if (SymbolType == ProductManager.SymbolVariation.Layout)
            {
                bd.IsLayoutSymbol = true;
            }
            if (prd.Type == Product.ObjectType.Control)
            {
                var l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Controls);
                if (l != null) bd.Layer = l.ID;
            }
            else if (prd.Type == Product.ObjectType.Luminaire)
            {
                var l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Luminaires);
                if (l != null) bd.Layer = l.ID;
            }
            else
            {
                var l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products);
                if (l != null) bd.Layer = l.ID;
            }

            return bd;
        }

        /// <summary>
        /// Read only by GetProductSymbol; GetProductBlockDefinition sets it before the call and
        /// resets it after.
        /// </summary>
        private bool skipWifiArcs;

        /// <summary>
        /// Returns the schedule symbol's attributes for the current SymbolType, or null when the
        /// schedule has no symbol for it.
        /// </summary>
        private Dictionary<string, BlockAttribute> GetProductAttributes(Product prd)
        {
            var prodDef = Project.Project.Instance.ProductSchedule.GetProductSymbol(prd.ID, SymbolType);
            if (prodDef != null)
            {
                return prodDef.Attributes;
            }
            return null;
        }
        /// <summary>
        /// Builds the block's entity list in this order: the schedule symbol or a fallback, then a
        /// wipeout, then scaling, then wifi arcs. The result is null only when prd is null.
        /// </summary>
        private Drawing.Entity[] GetProductSymbol(Product prd)
        {
            Drawing.Entity[] symbol = null;
            if (prd != null)
            {
                var prodDef = Project.Project.Instance.ProductSchedule.GetProductSymbol(prd.ID, SymbolType);
                // A missing or empty schedule symbol is replaced by a 2 by 2 rectangle with a
                // width-2 solid line.
                if (prodDef == null || prodDef.Symbol == null || prodDef.Symbol.Length == 0)
                {
                    // use a 2x2 rectangle to represent the product.
                    // if the symbol is nothing...
                    var rect = new Drawing.Rectangle(1, new Drawing.Vector3(), 2, 2);
                    if (SymbolType == ProductManager.SymbolVariation.Schematic)
                    {
                        rect.Basepoint = new Vector3(1, 0, 0);  //only time we offset the rectangle is for schematic view
                    }
                    rect.Style = new Drawing.LineStyle(2, Drawing.LineStyle.openGLStyles.SOLID);
                    List<Drawing.Entity> symbolList = new List<Drawing.Entity>();
                    symbolList.Add(rect);
                    symbol = symbolList.ToArray();
                }
                else
                {
                    symbol = prodDef.Symbol;
                }
            }
            // The wipeout is added only to layout symbols of products that ask for it, and before
            // scaling, so it is scaled along with the symbol.
            if (SymbolType == ProductManager.SymbolVariation.Layout && prd.UseWipeoutPlan)
            {
                symbol = AddWipeOut(symbol, prd.PlanWipeoutStyle);
            }
            // Control symbols are scaled about the origin by BaseBlkDefScale. Scale is applied to
            // DeepCopy results gathered into a new array, not to the array returned by the
            // schedule.
            if (symbol != null && prd.Type == Product.ObjectType.Control && SensorPatternMgr.BaseBlkDefScale != 1)
            {
                var scaledSymbols = new List<Drawing.Entity>();
                foreach (var smb in symbol)
                {
                    var ent = smb.DeepCopy();
                    ent.Scale(new Drawing.Vector3(), SensorPatternMgr.BaseBlkDefScale, SensorPatternMgr.BaseBlkDefScale);
                    scaledSymbols.Add(ent);
                }
                symbol = scaledSymbols.ToArray();
            }
            // Wifi arcs are appended only for layout symbols, when the user setting is on and the
            // caller did not ask to skip them. They are fetched at the same BaseBlkDefScale.
            if (symbol != null && !skipWifiArcs && SymbolType == ProductManager.SymbolVariation.Layout && Project.Project.Instance.settings.User.ShowWifiArcs)
            {
                var arcs = Project.Project.Instance.ProductSchedule.GetWirelessArcs(prd.ID, 1, SensorPatternMgr.BaseBlkDefScale);
                if (arcs != null)
                {
                    symbol = SensorPatternManager2.CombineSymbols(symbol, arcs);
                }
            }
            return symbol;
        }

        /// <summary>
        /// Replaces bd.Symbol with the symbol plus a wipeout. The block is left unchanged when it
        /// has no symbol or no wipeout can be built.
        /// </summary>
        public static void AddWipeOut(BlockDefinition bd, FillStyle fill)
        {
            if (bd.Symbol != null)
            {
                var wipeout = GetWipeOutEntity(bd.Symbol, fill);
                if (wipeout != null)
                {
                    bd.Symbol = SensorPatternManager2.CombineSymbols(bd.Symbol, new Entity[] { wipeout });
                }
            }
        }

        /// <summary>
        /// Returns the input array unchanged when it is null or no wipeout can be built.
        /// </summary>
        public static Entity[] AddWipeOut(Entity[] symbol, FillStyle fill)
        {
            if (symbol != null)
            {
                var wipeout = GetWipeOutEntity(symbol, fill);
                if (wipeout != null)
                {
                    return SensorPatternManager2.CombineSymbols(symbol, new Entity[] { wipeout });
                }
            }
            return symbol;
        }
        /// <summary>
        /// Shapes whose solid fill has alpha 0 have their fill switched off in place, on the passed
        /// entities. The largest full-circle arc (end minus start equal to 360) sets the wipeout
        /// shape.
        /// </summary>
        public static Entity GetWipeOutEntity(Entity[] ents, FillStyle fill)
        {
            if (ents != null)
            {
                // Puts the wipeout 0.001 below the symbol in Z so it draws behind it.
                var z = new Vector3(0, 0, -0.001);
                double gR = -1;
                Vector3 gC = new Vector3();
                foreach (var e in ents)
                {
                    if (e is Shape)
                    {
                        var p = (Shape)e;
                        if (p.Fill.hasFill && p.Fill.Solid.A == 0) p.Fill = new FillStyle(false);
                    }
                    if (e is Arc)
                    {
                        var ar = (Arc)e;
                        if (((ar.EndAngle - ar.StartAngle) == 360) && ar.Radius > gR)
                        {
                            gR = ar.Radius;
                            gC = ar.Basepoint + z;
                        }
                    }
                }
                // For example, full circles of radius 0.5 and 1.2 give a filled circle of radius
                // 1.2 at the second circle's centre.
                if (gR > 0)
                {
                    var ar = new Arc(1, gC, gR, 0, 360)
                    {
                        Fill = fill,
                    };
                    // Outline colour matches the fill's solid colour, so the wipeout shows no
                    // visible border.
                    ar.Color = ar.Fill.Solid;
                    return ar;
                }
                else
                {
                    // With no full circle, the symbol's bounds from a temporary block with ID -1
                    // give a filled rectangle. Zero width or length yields null.
                    var bd = new BlockDefinition(-1, ents);
                    var bounds = bd.GetBounds();
                    if (bounds != null && bounds.Width > 0 && bounds.Length > 0)
                    {
                        var ar = new Rectangle(1, bounds.Basepoint + z, bounds.Width, bounds.Length)
                        {
                            Fill = fill,
                        };
                        ar.Color = ar.Fill.Solid;
                        return ar;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns White when R+G+B is under 200, for example (50,60,70) sums to 180. Otherwise it
        /// returns Black, for example (100,100,100) sums to 300.
        /// </summary>
        public static System.Drawing.Color GetContrastColor(System.Drawing.Color background)
        {
            if (background.R + background.G + background.B < 200)
            {
                return System.Drawing.Color.White;
            }
            else
                return System.Drawing.Color.Black;
        }

        /// <summary>Adds the block to the module's collection.</summary>
        /// <param name="ents">The entities of the block.</param>
        /// <returns></returns>
        public Drawing.BlockDefinition CreateBlock(Drawing.Entity[] ents, bool addToBlockList = true, int id = -1)
        {
            // Null or empty entity arrays return null. The duplicate-ID check applies only when
            // adding to the block list with an explicit ID.
            if (ents != null && ents.Length > 0)
            {
                if (addToBlockList && id >= 0 && GetEntity(id) != null)
                {
                    throw new Exception("Cannot add block definition with duplicate ID.");
                }

                var b = new Drawing.BlockDefinition((id < 0) ? IdentityManager.GetNewID() : id, ents);

                // Layer fallback order: the Background system layer, then any layer named
                // "background" in any case, then the first layer. If there are no layers at all, a
                // new "Background" layer is added.
                var l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l == null)
                {
                    l = Layers.GetAllLayers().FirstOrDefault(x => x.Name.ToLowerInvariant() == "background");
                }

                if (l == null)
                {
                    var layers = Layers.GetAllLayers();
                    if (layers.Count > 0) l = layers.First();
                    else
                        l = Layers.AddLayer("Background", System.Drawing.Color.DarkGray, Drawing.Layer.ColorModes.ByEntity, Drawing.Layer.Modes.ByLayer, null);
                }

                b.Layer = l.ID;

                // TrackAdd still runs when the block is not kept in the blocks dictionary.
                if (addToBlockList)
                {
                    blocks[b.ID] = b;
                }
                TrackAdd(b);

                return b;
            }
            return null;
        }

        public Drawing.BlockInsert AddBlockLocation(Drawing.Vector3 location, Drawing.BlockDefinition blockDef, int id = -1)
        {
            // A definition without a symbol returns null. Any explicit ID already in use throws.
            if (blockDef != null && blockDef.Symbol != null)
            {
                if (id >= 0 && GetEntity(id) != null)
                {
                    throw new Exception("Cannot add block instance with duplicate ID.");
                }

                var b = new Drawing.BlockInsert((id < 0) ? IdentityManager.GetNewID() : id, location, blockDef);

                var l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l == null)
                {
                    l = Layers.GetAllLayers().FirstOrDefault(x => x.Name.ToLowerInvariant() == "background");
                }

                if (l == null)
                {
                    var layers = Layers.GetAllLayers();
                    if (layers?.Count > 0) l = layers.First();
                    else
                        l = Layers.AddLayer("Background", System.Drawing.Color.DarkGray, Drawing.Layer.ColorModes.ByEntity, Drawing.Layer.Modes.ByLayer, null);
                }

                // The insert goes into the Background bucket on the layer picked by the same
                // fallback as CreateBlock.
                AddToManager(l.ID, b, Bucket.Background, true);

                return b;
            }
            return null;
        }
        /// <summary>
        /// The grouping is deferred, so it reflects the products dictionary at the time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<IGrouping<int, ProductInsert>> GetProductsGroupedByID()
        {
            return products.Values.GroupBy(x => x.ProductID);
        }
        public ProductInsert[] GetProductsByProductID(int id)
        {
            return products.Values.Where(x => x.ProductID == id).ToArray();
        }
        /// <summary>
        /// Order: background, wires, rooms, products, blocks, then product blocks.
        /// </summary>
        public Entity[] GetAllEntities()
        {
            var list = new List<Entity>();
            list.AddRange(background.Values);
            list.AddRange(wires.Values);
            list.AddRange(rooms.Values);
            list.AddRange(products.Values);
            list.AddRange(blocks.Values);
            list.AddRange(productBlocks.Values);
            return list.ToArray();
        }
        /// <summary>
        /// Filters each collection by type T and the condition, keeping the same collection order
        /// as GetAllEntities.
        /// </summary>
        public T[] GetEntities<T>(System.Func<T, bool> condition) where T : Entity
        {
            var list = new List<T>();
            list.AddRange(background.Values.OfType<T>().Where(condition));
            list.AddRange(wires.Values.OfType<T>().Where(condition));
            list.AddRange(rooms.Values.OfType<T>().Where(condition));
            list.AddRange(products.Values.OfType<T>().Where(condition));
            list.AddRange(blocks.Values.OfType<T>().Where(condition));
            list.AddRange(productBlocks.Values.OfType<T>().Where(condition));
            return list.ToArray();
        }
        /// <summary>
        /// Same order as GetAllEntities, except products are sorted by ascending base-point Z, so
        /// higher inserts come later.
        /// </summary>
        public Entity[] GetAllEntitiesZOrderProducts()
        {
            var list = new List<Entity>();
            list.AddRange(background.Values);
            list.AddRange(wires.Values);
            list.AddRange(rooms.Values);
            list.AddRange(products.Values.OrderBy(x => x.Basepoint.Z));
            list.AddRange(blocks.Values);
            list.AddRange(productBlocks.Values);
            return list.ToArray();
        }
        /// <summary>
        /// Leaves out wires, products and product blocks.
        /// </summary>
        public Entity[] GetNonProductEntities()
        {
            var list = new List<Entity>();
            list.AddRange(background.Values);
            list.AddRange(rooms.Values);
            list.AddRange(blocks.Values);
            return list.ToArray();
        }
        /// <summary>
        /// Returns null when the rooms dictionary is null; otherwise an array snapshot of its
        /// values.
        /// </summary>
        public Room[] GetAllRooms()
        {
            if (rooms == null) return null;
            var r = rooms.Values.ToArray();
            return r;
        }
        
    }
}
