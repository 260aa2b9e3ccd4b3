using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System.Text.RegularExpressions;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Drops a single product onto an existing wire, either as a preview of the split or by
    /// replacing the wire with two connections, one from the source to the product and one from the
    /// product to the destination.
    /// </summary>
    class PlaceProductOnWire : baseOpenGLCommand
    {
        private List<int> JoinPreview = null;
        private Spline RemovedForJoin = null;
        private System.Drawing.Color RemovedForJoinColor;

        public PlaceProductOnWire(OpenGLDesigner designer) : base(designer)
        {
            _id = 72;
            _name = "PlaceProductOnWire";
            _shortcutKey = "ar";

            //Convenience Properties. Nontrivial/not necessary
            this.StatusBarName = "PlaceProductOnWire";
        }


        /// <summary>
        /// Determines if its executing from the Copy Command
        /// </summary>
        public bool IsCopyOperation { get; set; }

        /// <summary>
        /// Returns false unless exactly one entity is selected and, when it is a product, the base
        /// point lies inside the product's bounds. In preview mode it returns true once a split
        /// preview is shown.
        /// </summary>
        public bool JoinToWire(ICollection<Entity> selection, Vector3 basepoint, Vector3 coordinate, System.Drawing.Point location, bool isPreview)
        {
            //if its a single product
            bool foundJoin = false;
            ProductInsert selectedProduct = null;
            if (selection.Count == 1)
            {
                var prod = selection.ToArray()[0] as ProductInsert;

                if (prod != null)
                {
                    var bounds = prod.GetBounds();

                    if (bounds == null || !bounds.PointInRectangle(basepoint))
                    {
                        return false;
                    }

                    selectedProduct = prod;
                }

            }
            else
            {
                return false;
            }

            //and its on top of a wire
            if (selectedProduct != null)
            {
                // Split preview ids from the last call are deleted first so only one preview
                // exists at a time.
                if (JoinPreview != null)
                {
                    foreach (var id in JoinPreview)
                    {
                        this.OGdesigner.PreviewDelete((uint)id);
                    }

                    JoinPreview = null;
                }

                var aperture = OGdesigner.ApertureSize / 2;
                // Hits are gathered in an aperture square around the cursor; only the top entity
                // is guaranteed to be found.
                var ids = OGdesigner.PickGetEntityIds(new Vector3(location.X - aperture, location.Y - aperture), new Vector3(location.X + aperture, location.Y + aperture), 1); //only guaranteed to get the primary on top
                if (ids != null)
                {
                    var distinctIds = ids.Distinct();

                    foreach (var id in distinctIds)
                    {
                        var ent = designer.EntManager.GetEntity((int)id);

                        if (ent != null)
                        {
                            var spline = ent as Spline;
                            if (spline != null)
                            {
                                if (isPreview == true) //preview
                                {
                                    //create a copy of the prod so it doesnt move the original while paused
                                    var prodCopy = (ProductInsert)selectedProduct.DeepCopy();
                                    prodCopy.Basepoint = coordinate;
                                    // Moving onto a different wire restores the colour of the wire
                                    // that was greyed before.
                                    if (RemovedForJoin != null && spline.ID != RemovedForJoin.ID)
                                    {
                                        ResetRemoved();
                                    }

                                    var justAddedEnts = GetPreview(prodCopy, spline);
                                    if (justAddedEnts == null)
                                    {
                                        break;
                                    }

                                    // The copy keeps the wire as it was, so ResetRemoved can put
                                    // it back; the scene wire itself is greyed to show it will be
                                    // replaced.
                                    RemovedForJoin = (Spline)spline.DeepCopy();
                                    spline.Color = System.Drawing.Color.Gray;


                                    JoinPreview = justAddedEnts.Select(x => x.ID).ToList();

                                    OGdesigner.SceneRemove(spline.ID);

                                    OGdesigner.SceneAdd(new Entity[] { spline });

                                    OGdesigner.PreviewAdd(justAddedEnts);

                                    return true;
                                }
                                else
                                {
                                    foundJoin = QuickPlaceOnWire(selectedProduct, spline);
                                    if (foundJoin == false)
                                    {
                                        break;
                                    }

                                    RemovedForJoin = null;
                                    break;

                                }

                            }
                        }
                    }
                }

                // Reached in preview when no wire accepted the product, so any wire still greyed
                // is restored.
                if (RemovedForJoin != null && isPreview == true)
                {
                    ResetRemoved();
                }
                if (!isPreview)
                {
                    IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
                    IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                }
            }



            return foundJoin;
        }

        /// <summary>
        /// Restores the greyed wire to the colour taken from the wire product's symbol. The wire is
        /// re-added only if it still exists, which it may not after a real join erased it.
        /// </summary>
        private void ResetRemoved()
        {
            if (RemovedForJoin != null)
            {
                RemovedForJoin.Color = RemovedForJoinColor;
                var ent = designer.EntManager.GetEntity(RemovedForJoin.ID);
                if (ent != null)
                {
                    ent.Color = RemovedForJoinColor;
                    OGdesigner.SceneRemove(RemovedForJoin.ID);
                    OGdesigner.SceneAdd(new Entity[] { RemovedForJoin });
                    OGdesigner.Draw();
                }
                RemovedForJoin = null;
            }
        }

        public override void Cancel()
        {
            this.ResetRemoved();
        }


        /// <summary>
        /// Determines if a product can be dragged onto a wire
        /// </summary>
        /// <param name="prod">Product that is on top of the wire</param>
        /// <param name="wire">Wire to place product on to</param>
        /// <returns>Boolean</returns>
        public bool CanBreakAndInsert(ProductInsert prod, Spline wire, bool isPreview)
        {
            // Verify inputs
            if (prod == null || wire == null || designer == null) return false;

            // Get Connection Node for wire
            var connToWire = IXRARIX.Project.Project.Instance.Connections.FindConnectionByID(wire.ConnectionID);

            // Verify Connection Node
            if (connToWire == null || connToWire.Parent == null || connToWire.Parent.DrawingID != connToWire.DrawingID || connToWire.WireID <= 0) return false;

            // Self-connection checks run only on commit; in preview the product may be a copy with
            // the same ID as the product on the wire.
            if (isPreview == false)
            {
                // Make sure connection isn't to product dropping on top of it
                if (connToWire.Product != null && connToWire.Product.ID == prod.ID) return false;

                // Make sure prod's parent product isn't the same as prod dropping on top
                if (connToWire.Parent != null && connToWire.Parent.Product != null && connToWire.Parent.Product.ID == prod.ID) return false;
            }


            // Get Product for wire ID
            var wireP = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(connToWire.WireTypeID);
            // Verify valid product and connectivity/rules exist
            if (wireP == null) return false;

            // The wire colour is recorded here so ResetRemoved can undo the grey preview colour.
            if (wireP.Model2D != null && wireP.Model2D.Symbol != null && wireP.Model2D.Symbol.Length > 0)
            {
                RemovedForJoinColor = wireP.Model2D.Symbol[0].Color;
            }

            var wprops = wireP.GetProperty<IXRARIX.BaseDesigner.Products.ConnectivityProperties>();
            // Only the first rule key of the wire product is compared; the product must have a
            // non-empty rule list for that same key.
            if (wprops == null || wprops.WireConnectionRules == null || wprops.WireConnectionRules.Keys.Count == 0) return false;

            // Get Product
            var prodP = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
            // Verify valid product and connectivity/rules exist
            if (prodP == null) return false;

            DrawingEntity subEntity;
            //get the correct product - starter kit might be a symbol group, need to join to a connector instead
            bool isSymbolGroup = false;
            // For a symbol group, the connectable sub-insert is found and its product's rules are
            // checked in place of the group's own.
            if (prodP.IsSymbolGroup)
            {
                isSymbolGroup = true;
                var entInInstance = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, prod, new List<Product>() { wireP });

                if (entInInstance == null)
                {
                    return false;
                }

                subEntity = entInInstance.Value;

                var subProdP = subEntity.Ent as ProductInsert;
                if (subProdP != null)
                {
                    prodP = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(subProdP.ProductID);
                    
                    if (prodP == null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                subEntity = new DrawingEntity(designer.DesignerID, prod);
            }

            var props = prodP.GetProperty<IXRARIX.BaseDesigner.Products.ConnectivityProperties>();
            if (props == null || props.WireConnectionRules == null) return false;


            ////// Match with the wire connection rule of the wPos
            if (props.WireConnectionRules.ContainsKey(wprops.WireConnectionRules.Keys.First()))
            {
               //has a filled out rule that matches selection wire tag - so it auto connects
                if (props.WireConnectionRules[wprops.WireConnectionRules.Keys.First()].Count < 1)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            //elements are not already connected
            if (!this.IsCopyOperation)
            {
                // A product that already has connections is refused so the normal join is used;
                // symbol groups are exempt from this check, as are copy operations.
                var connectionNodes = IXRARIX.Project.Project.Instance.Connections.FindAllProductConnections(subEntity.EntityID, subEntity.DrawingID);

                //make sure the product isnt already connected to a wire. If it is, we'll use the normal join method instead
                if (connectionNodes != null && connectionNodes.Count > 0 && isSymbolGroup == false)
                {
                    return false;
                }
            }

            //make sure the wire has a parent 
            if (connToWire.Parent == null
                || connToWire.Parent.Product == null
                || connToWire.Product == null)
            {
                return false;
            }

            return true;
        }

        public Entity[] GetPreview(ProductInsert prod, Spline wire)
        {
            if (CanBreakAndInsert(prod, wire, true))
            {
                var prodToWireNode = IXRARIX.Project.Project.Instance.Connections.FindConnectionByID(wire.ConnectionID);

                // Get Source and Destination Products
                var srcProdInsert = prodToWireNode.Parent.Product;
                var destProdInsert = prodToWireNode.Product;

                // Verify the product inserts are valid
                if (srcProdInsert == null || destProdInsert == null) return null;

                var sConnect = new ConnectProduct2((OpenGLDesigner)this.designer);
                // The preview covers the full chain, source to product to destination, using the
                // wire's type.
                var previewEnts = sConnect.QuickConnectPreview(new List<ProductInsert>() { srcProdInsert, prod, destProdInsert }, prodToWireNode.WireTypeID);
                return previewEnts;
            }
            return null;
        }
        /// <summary>
        /// Firstly checks if the product can be dragged onto the wire, if it can, connects it up
        /// Otherwise, the wire will be ignored
        /// </summary>
        /// <param name="prod">Product that is on top of the wire</param>
        /// <param name="wire">Wire to place product on to</param>
        /// <returns>Did the product get put on the wire</returns>
        public bool QuickPlaceOnWire(ProductInsert prod, Spline wire)
        {
            if (CanBreakAndInsert(prod, wire, false))
            {

                var prodToWireNode = IXRARIX.Project.Project.Instance.Connections.FindConnectionByID(wire.ConnectionID);

                // Get Source and Destination Products
                var srcProdInsert = prodToWireNode.Parent.Product;
                var destProdInsert = prodToWireNode.Product;

                // Get Product for wire from schedule
                var wireP = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(prodToWireNode.WireTypeID);

                // Verify the product inserts are valid
                if (srcProdInsert == null || destProdInsert == null || wireP == null) return false;

                // Erase connection between source and destination (ignores connection to X element)
                Erase erase = new Erase((OpenGLDesigner)this.designer);
                // The wire is erased before reconnecting, and the second link is made only if the
                // first one succeeded. When a link fails, the links made and the erase are undone,
                // so the wire is back, the redo list is as it was and false is returned.
                var redos = OGdesigner.UndoRedo.BackupRedos(designer.DesignerID);
                erase.QuickErase(new List<Entity>() { wire });

                // Recreate two connections - (source to X element) - (X element to destination)
                SmartConnect sConnect = new SmartConnect((OpenGLDesigner)this.designer);
                if (sConnect.QuickConnect(srcProdInsert, prod, wireP, true, true))
                {
                    if (sConnect.QuickConnect(prod, destProdInsert, wireP, true, true))
                        return true;
                    OGdesigner.UndoRedo.ApplyUndo();
                }
                OGdesigner.UndoRedo.ApplyUndo();
                OGdesigner.UndoRedo.RestoreRedoBackup(designer.DesignerID, redos);
                return false;
            }
            return false;
        }
    }
}
