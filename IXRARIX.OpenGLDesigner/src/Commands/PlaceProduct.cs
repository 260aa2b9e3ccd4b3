/*
 * Runs an interactive command that places copies of one schedule product in the designer's OpenGL
 * view, one per left-click, until a right-click or cancel ends it. Start resolves the product
 * against the project schedule, sizes its symbol block and begins the basepoint step. Each mouse
 * move redraws a cached preview block at the snapped cursor point. Each click goes through
 * StepCompleted into CommitStep, which may fork a new schedule item when the label was edited.
 * CommitStep then creates the real inserts, names them, updates sensor patterns, and records undo
 * and redo. The fields blockDef, baseBlock and previewEntities are shared caches that property
 * setters clear so the next move or step rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using IXRARIX.Project;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;


namespace IXRARIX.OpenGLDesigner.Commands
{
    using ViewModifier = IXRARIX.BaseDesigner.ViewModifier;
    [DisplayName("Place Product")]
    public partial class PlaceProduct : baseSideBySideSnapCmd
    {
        /// <summary>
        /// Second step, which loops back to the basepoint step so the user can keep clicking
        /// further placements.
        /// </summary>
        RepeatStep repeat;

        /// <summary>
        /// Inserts waiting to be committed; CommitStep empties it after every click, so it is
        /// normally empty between clicks.
        /// </summary>
        protected List<ProductInsert> Placed = null;

        /// <summary>
        /// Product block definition shared by the preview and new inserts; null means it must be
        /// rebuilt at the current mounting height.
        /// </summary>
        protected BlockDefinition blockDef = null;

        protected ProductInsert preview = null;
        /// <summary>
        /// Preview id of the moving block instance; -1 means none is on screen yet, so there is
        /// nothing to delete.
        /// </summary>
        protected int blockInstanceId = -1;
        /// <summary>
        /// Display-side block built once from previewEntities and reused by every mouse-move
        /// instance until a setter or ResetPreview nulls it.
        /// </summary>
        protected Display.Entities.Block baseBlock = null;

        internal BasepointStep basepoint;

        /// <summary>
        /// Set by DetermineProduct when the product had to be added to the schedule, which lets the
        /// first commit rename it in place instead of forking a copy.
        /// </summary>
        bool isNewProduct = false;

        /// <summary>
        /// Counts CommitStep calls, not individual inserts, and drives the completion status
        /// message in Execute.
        /// </summary>
        int placedCount = 0;

        /// <summary>
        /// Every committed basepoint, passed to side-by-side snapping so new products can line up
        /// with earlier ones.
        /// </summary>
        protected List<Vector3> previousLocations = new List<Vector3>();
        Dictionary<int, BaseDesigner.Drawing.Rectangle> boundsLookup = new Dictionary<int, BaseDesigner.Drawing.Rectangle>();

        public PlaceProduct(OpenGLDesigner designer) : base(designer)
        {
            _id = 6;
            _name = "Place";
            _shortcutKey = "p";

            StatusBarName = "PLACE";

            showEndButton = true;

            DefineSteps();

            // Default height until Start replaces it with the product's own calculated mounting
            // height.
            MountingHeight = Project.Project.Instance.Properties.ProjectCeilingHeight;
            Label = "";

            Placed = new List<ProductInsert>();

            isNewProduct = false;
        }

        /// <summary>
        /// True while any placement is still pending commit.
        /// </summary>
        bool firstPlaced => Placed.Count() > 0;

        #region Properties
        protected string intialLabel;

        [Browsable(true)]
        [DisplayName("Label")]
        [Description("Product Label")]
        public string Label
        {
            get { return intialLabel; }
            set
            {
                // Null or empty values are ignored, so the label can't be cleared. A real change
                // drops the cached display block and preview entities so the next mouse move
                // redraws the new label text.
                if (!String.IsNullOrEmpty(value))
                {
                    intialLabel = value;
                    baseBlock = null;
                    previewEntities = null;
                }
            }
        }

        double mountingHeight;
        [Browsable(true)]
        [DisplayName("Mounting Height")]
        [Description("Height of product")]
        public double MountingHeight
        {
            get { return mountingHeight; }
            set
            {
                // Clearing blockDef forces the symbol to be regenerated at the new height before
                // the next preview or placement.
                mountingHeight = value;

                blockDef = null;
                previewEntities = null;
            }
        }

        protected double orientation;      
        [Browsable(true)]
        [DisplayName("Orientation")]
        [Description("Orientation of product")]
        [Category("SavedIxnotia")]
        public double Orientation
        {
            get { return orientation; }
            set {
                orientation = value;
                // Only exactly 360 wraps to 0; for example 720 or -90 are stored unchanged.
                if (orientation == 360)
                {
                    orientation = 0;
                }
            }
        }

        bool _doOrient = false;
        [Browsable(true)]
        [DisplayName("Rotate on placement")]
        public bool DoOrient
        {
            get { return _doOrient; }
            set {
                // Orientation is zeroed only on a true-to-false change, so switching rotation off
                // also discards any angle already set.
                if (_doOrient && !value)
                {
                    orientation = 0;
                }
                _doOrient = value;
            }
        }

        bool showSensorPattern = false;
        [Browsable(true)]
        [DisplayName("Show Sensor Pattern")]
        [Description("Force Display of sensor pattern")]
        public bool ShowSensorPattern
        {
            get { return showSensorPattern; }
            set
            {
                // The sensor pattern is baked into the block, so both the block definition and its
                // display copy must be rebuilt.
                baseBlock = null;
                blockDef = null;
                previewEntities = null;
                showSensorPattern = value;
            }
        }
        #endregion

        #region Internal Properties
        [Browsable(false)]
        public Product product { get; set; }

        [Browsable(false)]
        [DisplayName("ProductID")]
        [Category("SavedIxnotia")]
        public int productID
        {
            get
            {
                // Reports -1 when no product is attached.
                if (product != null)
                    return product.ID;
                return -1;
            }
            set
            {
                // Only fills an empty product slot; an id the schedule can't resolve leaves
                // product null.
                if (product == null & designer != null)
                {
                    Product productTMP = Project.Project.Instance.ProductSchedule.GetProduct(value);
                    if (productTMP != null)
                        product = productTMP;
                }
            }
        }
        #endregion

        private void DefineSteps()
        {           
            // The step names the handler used to collect the placement point.
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.Input, string.Format("{0} - Left-click to place Product", StatusBarName), "GetBasepoint");

            repeat = new RepeatStep(basepoint, this, BaseCommand.StatusTypes.Input, string.Format("{0} - Left-click to place additional Products or right-click to complete", StatusBarName), "GetBasepoint", 1);
                       
            steps = new List<OperationStep>() { basepoint, repeat };
        }

        /// <summary>
        /// Builds the placement for the point just clicked and commits it immediately, so each
        /// click becomes real entities right away.
        /// </summary>
        protected override void StepCompleted()
        {
            // Lazily builds the block by asking the sensor pattern manager for a symbol around a
            // throwaway insert at (0,0,MountingHeight).
            if (blockDef == null)
            {
                bool createdLabel = false;
                ProductInsert dummyProd = new ProductInsert(-1, product.ID, new Vector3(0,0,MountingHeight), new BlockDefinition(-1));
                blockDef = designer.EntManager.SensorPatternMgr.GetBlock(product, dummyProd, out createdLabel, this.ShowSensorPattern);
            }

            // The insert takes X and Y from the click and Z from MountingHeight; a click at
            // (10,5,0) with height 3 becomes (10,5,3).
            preview = new ProductInsert(OGdesigner.PreviewId(), product.ID, new Vector3(basepoint.Location.X, basepoint.Location.Y, this.MountingHeight), blockDef);
            preview.Color = previewColor;
            Placed.Add(preview);
            previousLocations.Add(preview.Basepoint);
            // Adding the point as a reference lets later picks snap to products already placed in
            // this run.
            basepoint.ReferencePoints.Add(basepoint.Location);

            CommitStep();
        }

        /// <summary>
        /// Drops the last pending insert and redraws the remaining pending ones as previews. When
        /// nothing pending is left, the command ends through Cancel.
        /// </summary>
        public override void UndoStep()
        {
            if (Placed != null && Placed.Count() > 0)
            {
                Placed.RemoveAt(Placed.Count() - 1);
                OGdesigner.PreviewEnd();
                // The preview is restarted with the block definition so the re-added inserts below
                // have a block to reference.
                OGdesigner.PreviewAdd(blockDef);

                preview.BlockID = blockDef.ID;
                preview.Color = previewColor;

                if (Placed.Count > 0)
                {
                    foreach (ProductInsert p in Placed)
                    {
                        preview = new ProductInsert(OGdesigner.PreviewId(), product.ID, p.Basepoint, blockDef);
                        preview.Color = previewColor;
                        OGdesigner.PreviewAdd(preview);
                    }
                }
                OGdesigner.Draw();
            }

            if (Placed != null && Placed.Count() > 0)
                HasUndoableSteps = true;
            else
            {
                HasUndoableSteps = false;
                Cancel();
            }
        }

        /// <summary>
        /// Turns every pending insert into a real product location inside one undo/redo record. Any
        /// failure reports the error, discards pending placements and ends the command.
        /// </summary>
        private void CommitStep()
        {
            try
            {
                // The undo snapshot is opened before anything changes so all edits below fall into
                // one undoable action.
                undoRedo.CreateUndo(null);

                List<Entity> created = new List<Entity>();

                //Check to see if the label changed
                if (this.product.Label != intialLabel)
                {
                    //Label differs from base label and is a new product
                    if (isNewProduct && placedCount == 0)
                    {
                        // A product that was new to the schedule and has not been placed yet can
                        // simply take the edited label.
                        this.product.Label = intialLabel;
                    }
                    //An existing product is being changed then add a new product so any changes will not effect all products of this type 
                    else
                    {
                        //if the label conflicts with an existing label add in the product that already exists and 
                        //use the label for setting the block to the type
                        if (Project.Project.Instance.ProductSchedule.GetProductByCatalogAndLabel(this.product.Catalog, intialLabel) != null)
                        {
                            // A catalog and label pair that already exists is reused rather than
                            // duplicated, and that product's label becomes the current label.
                            this.product = Project.Project.Instance.ProductSchedule.GetProductByCatalogAndLabel(this.product.Catalog, intialLabel);
                            this.intialLabel = this.product.Label;
                        }
                        //if the label/catalog combination is unique create a new product with the different label
                        else
                        {
                            // The edited label gets its own schedule copy with a freshly generated
                            // block, so earlier inserts of the original product keep their label.
                            Project.Project.Instance.ProductSchedule.LoadRiserInCurrentThread(this.product);
                            this.product = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(this.product);
                            this.product.Label = intialLabel;

                            blockDef = designer.EntManager.CreateAndStoreProductBlock(this.product, true);
                            OGdesigner.SceneAdd(new List<Entity>() { blockDef });
                            this.intialLabel = this.product.Label;
                        }

                    }
                }

                //Create Product Instance
                foreach (ProductInsert p in Placed)
                {
                    // Symbol counts before and after the add show whether AddProductLocation
                    // created a new block definition.
                    int previousBlockIds = designer.EntManager.GetProductSymbols().Count();
                    ProductInsert i = designer.EntManager.AddProductLocation(p.Basepoint, this.product, this.Orientation);
                    Vector3 pnt = i.Basepoint;
                    // Any height other than the project ceiling height counts as a user choice; at
                    // ceiling height the insert takes its height from the smallest containing
                    // room.
                    if (pnt.Z != Project.Project.Instance.Properties.ProjectCeilingHeight)
                    {
                        i.UserChangedHeight = true;
                    }
                    else
                    {
                        //update this products height if a special freestanding hasn't shown up before now
                        i.UpdateHeight(designer.EntManager.GetSmallestContainingRoom(i));
                    }
                    if (previousBlockIds != designer.EntManager.GetProductSymbols().Count())
                    {
                        // A newly created block joins the created list so it is added to the scene
                        // and covered by the same undo record.
                        created.Add(i.BlockReference);
                        blockDef = i.BlockReference;
                    }

                    //Verify unique names for distinct device types
                    if (this.product.IsBridge())
                    {
                        // Bridges, radios and gateways whose catalog starts with the given prefix
                        // (any case) get the next sequential tag. Shown tags are refreshed so the
                        // new name appears.
                        i.Name = Project.Project.Instance.ProductSchedule.GetNextBridgeTag();
                        if (designer.EntManager.ShowProductTags)
                        {
                            i.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }
                    else if (this.product.IsGateway() && this.product.Catalog != null)
                    {
                        if (this.product.Catalog.ToLower().StartsWith("necy"))
                        {
                            i.Name = Project.Project.Instance.ProductSchedule.GetNextGatewayTag();
                            if (designer.EntManager.ShowProductTags)
                            {
                                i.refreshSymbol = true;
                                designer.EntManager.CheckProductsForRefreshFlag();
                            }
                        }
                    }
                    else if (this.product.IsRadio())
                    {
                        i.Name = Project.Project.Instance.ProductSchedule.GetNexRadioTag();
                        if (designer.EntManager.ShowProductTags)
                        {
                            i.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }

                    created.Add(i);
                }

                // The sensor pattern manager may add or replace pattern entities for the new
                // inserts; its lists are merged into created.
                var updates = designer.EntManager.SensorPatternMgr.UpdatePatterns(created);

                //Add new entites to created list
                foreach (Entity e in updates.Added)
                {
                    created.Add(e);
                }

                //remove entities from created list
                foreach (Entity e in updates.Removed)
                {
                    created.Remove(e);
                }

                //Add to drawing
                selectedEntities = created.ToHashSet();
                OGdesigner.SceneAdd(created);

                //Undo/Redo set starting values
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);

                //Accel items to check
                NearybyProducts(Placed.Last().Basepoint);

                Placed.Clear();

                designer.EntManager.RaiseProductsUpdated(created.OfType<ProductInsert>().ToList());

                if (designer.ViewManager != null && designer.ViewManager.ActiveView == ViewModifier.Scenes.ProposedResults)
                {
                    HashSet<Entity> chaengedRooms = new HashSet<Entity>();
                    // In the proposed results view, rooms holding new products are removed and
                    // re-added so their displayed results redraw.
                    foreach (ProductInsert i in created.OfType<ProductInsert>())
                    {
                        Room r = designer.EntManager.GetSmallestContainingRoom(i);
                        if (r != null)
                        {
                            chaengedRooms.Add(r);
                        }
                    }
                    OGdesigner.SceneRemove(chaengedRooms);
                    OGdesigner.SceneAdd(chaengedRooms);
                }

                // A user setting chooses between a full designer refresh over all products and a
                // plain redraw.
                if (Project.Project.Instance.settings.User.GoogleStyleUIds)
                {
                    OGdesigner.RefreshDesigner(null, designer.EntManager.Products, null);
                }
                else
                {
                    OGdesigner.Draw();
                }
                


                designer.UI.RaiseDesignerPropsChanged(designer);

                placedCount++;
            }
            catch (Exception err)
            {
                designer.UI.HandleError("Unable to commit place step", err, "Commit Step");
                // Clearing pending inserts first means the Execute reached through Cancel has
                // nothing left to commit.
                Placed.Clear();
                Cancel();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click finishes the command instead of placing another product.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Redraws the moving preview at the snapped cursor point. The display block is built once;
        /// each move only swaps the block instance referencing it.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData pt = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints, null, SnapOnlyPoints);
        
            PickPointDisplay(pt);

            if (previewEntities == null)
            {
                CreatePreviewEntities();
                // Nearby products are refreshed only when the preview was rebuilt, not on every
                // move.
                NearybyProducts(pt.Point);
            }
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> realTime = new List<Display.Entities.Entity>();
                for (int i = 0; i < previewEntities.Length; i++)
                {
                    realTime.AddRange(OpenGLDesigner.EntityConvert.toDispEntity(previewEntities[i], previewEntities[i].Color, OGdesigner.showAttributePoints));
                }
                baseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), realTime);
                OGdesigner.PreviewAdd(baseBlock);
            }
            if (baseBlock != null)
            {
                // The previous instance is deleted first so only one preview copy follows the
                // cursor.
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }
                Vector3 cPT = pt.Point;
                Display.Math.Vector3 nPT = new Display.Math.Vector3(cPT.X, cPT.Y, cPT.Z);
                blockInstanceId = OGdesigner.PreviewId();

                Display.Entities.BlockInstance bi = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(nPT), baseBlock.AppId);
                OGdesigner.PreviewAdd(bi);
            }
            lastLocation = pt.Point;

            OGdesigner.Draw();
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {             
                // Backspace is consumed here so the base command never acts on it.
                case Keys.Back:
                    return true;
                default:
                    return base.HandleKeyDown(e);
            }
        }

        /// <summary>
        /// Fills previewEntities with the block definition followed by an insert of it at the
        /// origin. Without a product it stores an empty array rather than null, which stops
        /// HandleMouseMove from rebuilding it on every move.
        /// </summary>
        public override void CreatePreviewEntities()
        {
            List<Entity> ents = new List<Entity>();

            if (product != null)
            {
                if (blockDef == null)
                {
                    bool createdLabel = false;
                    baseBlock = null;
                    ProductInsert dummyProd = new ProductInsert(-1, product.ID, new Vector3(0,0,MountingHeight), new BlockDefinition(-1));
                    BlockDefinition previewP = OGdesigner.EntManager.SensorPatternMgr.GetBlock(product, dummyProd, out createdLabel, this.ShowSensorPattern);
                    if (previewP == null)
                    {
                        // A product whose preview block can't be generated ends the command.
                        designer.UI.ShowNotificationBar("Unable to draw product preview", AppUIController.NotificationType.Error);
                        this.Cancel();
                    }
                    
                    if (previewP != null)
                    {
                        BaseDesigner.Drawing.Rectangle bounds = previewP.GetBounds(false);
                        symbolWidth = bounds.Width;
                        symbolHeight = bounds.Length;
                        previewP.Color = this.previewColor;
                        //Clone the block and set the pattern to the 0 plane if we are showing the preview block for a sensor pattern
                        if (showSensorPattern)
                        {
                            BlockDefinition test = (BlockDefinition)previewP.DeepCopy();
                            foreach (Entity p in test.Symbol)
                            {
                                Polyline item = p as Polyline;
                                if (item != null)
                                {
                                    for (int i = 0; i < item.Vertices.Length; i++)
                                    {
                                        item.Vertices[i].Z = 0;
                                    }
                                }
                                else
                                {
                                    //this shouldn't hide any items that we want to keep, but this will
                                    //remove any circle areas to change the blocks highlight when living below a sensor
                                    Arc arcItem = p as Arc;
                                    if (arcItem != null)
                                    {
                                        if (arcItem.Fill.hasFill == false)
                                        {
                                            arcItem.Basepoint = new Vector3(arcItem.Basepoint.X, arcItem.Basepoint.Y, 0);
                                        }
                                    }
                                }
                            }
                            blockDef = test;
                        }
                        else
                        {
                            blockDef = previewP;
                        }
                    }
                }
                if (blockDef != null)
                {
                    BaseDesigner.Drawing.Rectangle bounds = blockDef.GetBounds(false);
                    symbolWidth = bounds.Width;
                    symbolHeight = bounds.Length;
                    ProductInsert previewProd = new ProductInsert(OGdesigner.PreviewId(), product.ID, new Vector3(), blockDef);

                    //Generate a fake label if appropriate
                    if (designer.EntManager.ShowProductLabels && product.Type != Product.ObjectType.SymbolGroup && product.Type != Product.ObjectType.Accessories ||
                        product.Type == Product.ObjectType.Luminaire || product.IsSymbolGroup 
                       )
                    {
                        designer.EntManager.AddLabelAttribute(previewProd, product);
                        // The fake label shows the current Label property, which may already
                        // differ from the product's stored label.
                        previewProd.Attributes["Label"].Value = Label;
                    }
                    previewProd.Color = previewColor;                               
                    ents.Add(blockDef);
                    ents.Add(previewProd);
                }
            }
            previewEntities = ents.ToArray();
        }

        /// <summary>
        /// Resolves the product in order: an existing schedule entry with a positive ID, then one
        /// with the same catalog, otherwise a new schedule item, which also sets isNewProduct.
        /// </summary>
        protected Product DetermineProduct(Product prod)
        {
            //check to see if the product (device) already exists in the database (e.g. opening saved file)
            Product existingProduct = null;
            existingProduct = Project.Project.Instance.ProductSchedule.GetProduct(prod.ID);
            if (existingProduct != null && prod.ID > 0)
                return existingProduct;

            //check to see if product catalog already exists in schedule, if so return the existing product
            Product scheduleProduct = Project.Project.Instance.ProductSchedule.GetProductByCatalog(prod.Catalog);
            if (scheduleProduct != null)
                return scheduleProduct;

            //add product as new schedule item (not existing in schedule, may or may not exist in database though)
            isNewProduct = true;
            return Project.Project.Instance.ProductSchedule.AddNewScheduleItem(prod);
        }

        /// <summary>
        /// Fires when command is activated
        /// </summary>
        public override void Start()
        {
            // stepID chooses which defined step runs first.
            currentStep = steps[stepID];
            OGdesigner.Focus();

            designer.UI.ShowUIBusy(true, true);
            
            //If product attached then determine if new to schedule
            if (product != null)
            {
                designer.UseWaitCursor = true;
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Input, string.Format("{0} - Loading Symbol...", StatusBarName));
                // Replacing the product with its schedule entry means later edits and inserts
                // refer to the scheduled product.
                product = DetermineProduct(product);
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Input, string.Format("{0} - Generating preview...", StatusBarName));
                
                // Setting MountingHeight also clears blockDef, so the preview below is built at
                // the product's own height.
                MountingHeight = product.CalcMountingHeight();
                // Writing the field directly sets the baseline label that CommitStep compares
                // against, without clearing the caches.
                intialLabel = product.Label;
                designer.UseWaitCursor = false;
                designer.PropertyPanel.SetCommandProperties(this);
                currentStep.Begin();
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Complete, String.Format("{0} - No Product selected", StatusBarName));
            }

            if (product == null)
            {
                // Cancel runs Execute, which reports that nothing was placed.
                Cancel(); //No product then cancel
            }

            designer.UI.ShowUIBusy(false, false);
            CreatePreviewEntities();

            // Earlier placements are offered as side-by-side snap targets.
            TurnOnSideBySide(basepoint, previousLocations);
        }

        protected override void TurnOnSideBySide(BasepointStep step, List<Vector3> otherPts)
        {
            if (product != null) //If product attached then determine if new to schedule
            {
                base.TurnOnSideBySide(step, otherPts);

                if (product.Model2D != null)
                {
                    BaseDesigner.Drawing.Rectangle rect = product.Model2D.GetBounds(false);
                    // Adjacent product picking is switched on only for products with a 2D model.
                    // Execute switches it back off.
                    OGdesigner.PointPickAdjacentProduct = true;
                }
                // Runs the snap timer handler once right away so snapping is ready before its
                // first tick.
                ProductSnapTimer_Tick(null, null);
            }
        }

        public override void Cancel()
        {
            // Cancelling finishes exactly like Execute, so pending placements are still committed
            // rather than discarded.
            Execute();
        }

        /// <summary>
        /// Commit Command
        /// </summary>
        public override bool Execute()
        {        
            base.Execute();
            OGdesigner.PointPickAdjacentProduct = false;
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            //If there are products waiting to be placed then do so.
            if (Placed != null && Placed.Count > 0 && product != null)
            {
                CommitStep();
            }

            //Change Status
            if (placedCount > 0)
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Complete, String.Format("{2} - {0} {1} placed", placedCount, product.Label, StatusBarName));
            else
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Cancelled, String.Format("{0} - No Products placed", StatusBarName));

            if (product != null)
                designer.UI.RaiseDesignerPropsChanged(designer);

            //Finish drawing
            OGdesigner.Draw();

            IXRARIX.Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();
            // Flags the riser and product group lookups for regeneration since products were
            // added.
            IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
            IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;

            return true;
        }

        public override void ResetPreview()
        {
            base.ResetPreview();

            // Clearing the cached blocks makes the next mouse move rebuild the preview. Resetting
            // the instance id keeps HandleMouseMove from deleting an id that PreviewEnd has
            // already discarded.
            blockDef = null;
            baseBlock = null;
            blockInstanceId = -1;
            OGdesigner.PreviewEnd();
        }
    }
}
