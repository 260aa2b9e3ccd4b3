using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace IXRARIX.BaseDesigner.EntityManager {
    using Project = IXRARIX.Project;
    public class SensorPatternManager2 {
        private EntityManager EntMgr = null;
        private int fillAlpha = 50;
        private double baseBlkDefScale = 1;

        //store the picture blocks with combined control patterns
        private ConcurrentDictionary<int, ConcurrentDictionary<int, BlockDefinition>> PatternDefinitions;
        //this contains the most recently created control block for each product
        private ConcurrentDictionary<int, BlockDefinition> BaseSymbols;
        //this contains the instances which have patterns applied (instance IDs) if drawing not currently generating all patterns
        private ConcurrentDictionary<int, BlockDefinition> InstancePatterns = new ConcurrentDictionary<int, BlockDefinition>( );
        //this contains the patterns which need to be turned on (if only a selected few need to be turned on)
        private HashSet<int> OnBySelection = new HashSet<int>( );

        /// <summary>
        /// a global flag to allow for the turning on or off all control patterns on screen
        /// </summary>
        public bool PatternsVisible { get; set; }
        /// <summary>
        /// a global flag to allow for the turning on of all radio range circles
        /// </summary>
        public bool RadioRangeVisible { get; set; }

        /// <summary>
        /// checks if either the global toggle for sensor patterns has been turned on, or if there are any
        /// individually toggled patterns which should remain on.
        /// </summary>
        public bool SomePatternsVisible
        {
            get
            {
                if (PatternsVisible)
                {
                    return true;
                }
                else if (SelectedPatternsVisible && OnBySelection.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        private bool userings = false;
        /// <summary>
        /// if the lense type is none, this enables just displaying the rings for sensors
        /// </summary>
        public bool UseRings
        {
            get { return userings; }
            set
            {
                userings = value;
                ResetPatterns();
            }
        }
        private bool usebeams = false;
        /// <summary>
        /// if the lense type is none, this enables just displaying the beams for sensors
        /// </summary>
        public bool UseBeams
        {
            get { return usebeams; }
            set
            {
                usebeams = value;
                ResetPatterns();
            }
        }
        private bool fillRings = false;
        /// <summary>
        /// enables ring filling for display and print
        /// </summary>
        public bool FillRings
        {
            get { return fillRings; }
            set
            {
                fillRings = value;
                ResetPatterns();
            }
        }

        /// <summary>
        /// the standard sensor color, used if not using the color of the symbol to make the rings
        /// </summary>
        private Color SensorColor
        {
            get { return Project.Project.Instance.settings.User.SensorColor; }
        }
        /// <summary>
        /// whether or not we are using the color from the symbol for coverage pattern color
        /// </summary>
        private bool UseSymbolColorForSensors
        {
            get { return Project.Project.Instance.settings.User.SensorColorFromSymbol; }
        }

        /// <summary>
        /// the fill color for filled sensor rings, taken from the sensor color and the transparency set
        /// </summary>
        private Color FillColor
        {
            get { return Color.FromArgb(fillAlpha, SensorColor); }
        }
        private Color GetRingFillColor(Entity ent)
        {
            if (UseSymbolColorForSensors == false)
            {
                return FillColor;
            }
            else
            {
                return Color.FromArgb(fillAlpha, ent.Color);
            }
        }

        /// <summary>
        /// the base scale when creating product base symbols
        /// </summary>
        public double BaseBlkDefScale { get => baseBlkDefScale; set { baseBlkDefScale = value; BaseSymbols.Clear( ); CreateAllLayoutProductBlocks( ); } }

        /// <summary>
        /// a global flag to allow for the turning off of all control patterns on certain selected instances
        /// only matters if no other instances are turned individually on
        /// </summary>
        public bool SelectedPatternsVisible { get; set; }
        /// <summary>
        /// turns on all the class level control sensor patterns for instances in selected group
        /// for now, as long as on instance is was selected, that pattern stays on whenever any is selected
        /// together.
        /// </summary>
        /// <param name="selected"></param>
        public void TurnOnIndividualPattern(List<ProductInsert> selected) {
            if (selected != null) {
                foreach (var s in selected) {
                    if (s != null) {
                        OnBySelection.Add(s.ID);
                    }
                }
            }
        }
        /// <summary>
        /// turns off the class level control sensor patterns for were in the selected group
        /// for now, as long as on instance is was selected, that pattern stays on whenever any is selected
        /// together.
        /// </summary>
        /// <param name="selected"></param>
        public void TurnOffIndividualPattern(List<ProductInsert> selected) {
            if (OnBySelection.Count > 0 && selected != null) {
                foreach (var s in selected) {
                    if (s != null) {
                        OnBySelection.Remove(s.ID);
                    }
                }
            }
        }

        public SensorPatternManager2(EntityManager EntMgr) {
            this.EntMgr = EntMgr;
            //switched to concurrent dictionaries because of parallel modifications.
            PatternDefinitions = new ConcurrentDictionary<int, ConcurrentDictionary<int, BlockDefinition>>( );
            BaseSymbols = new ConcurrentDictionary<int, BlockDefinition>( );
        }
        private SensorPatternManager2( ) {
            PatternDefinitions = new ConcurrentDictionary<int, ConcurrentDictionary<int, BlockDefinition>>( );
            BaseSymbols = new ConcurrentDictionary<int, BlockDefinition>( );
        }
        public void SetEntMgrAndProdMgr(EntityManager EntMgr) {
            this.EntMgr = EntMgr;
        }
        /// <summary>
        /// erases all block class stored blocks, so they must be made anew based on current settings
        /// </summary>
        public void ResetPatterns( ) {
            PatternDefinitions.Clear( );
        }
        public void ClearBaseSymbols( ) {
            if (BaseSymbols != null) {
                BaseSymbols.Clear( );
            } else {
                BaseSymbols = new ConcurrentDictionary<int, BlockDefinition>( );
            }
        }
        /// <summary>
        /// erase the saved symbol blocks for a certain productID
        /// </summary>
        /// <param name="productID"></param>
        public void ClearSavedProductSymbol(int productID) {
            if (PatternDefinitions.ContainsKey(productID)) {
                ConcurrentDictionary<int, BlockDefinition> prev = new ConcurrentDictionary<int, BlockDefinition>( );
                PatternDefinitions.TryRemove(productID, out prev);
            }
            if (BaseSymbols.ContainsKey(productID)) {
                BlockDefinition prev = new BlockDefinition(-1);
                BaseSymbols.TryRemove(productID, out prev);
            }
        }
        /// <summary>
        /// adds a new block definition to the BaseSymbols dictionary for that productID, so
        /// that oculpancy for control patterns can be generated when that productID is loaded into
        /// an instance list
        /// </summary>
        /// <param name="blockDefinition"></param>
        public void AddBaseSymbol(int productID, BlockDefinition symbol) {
            // Clearing first drops the cached patterns for this product, so they are rebuilt from
            // the new symbol.
            ClearSavedProductSymbol(productID);
            BaseSymbols[productID] = symbol;
        }
        /// <summary>
        /// gets the best block symbol to utilize for a certain instance. Checks for any previously made control patterns,
        /// then for newly created control patterns (reasons to make them anew include changing product definition), and
        /// if no pattern is available, it simply returns the original block symbol. Must be called for all saved blocks which
        /// may be displayed in instances, because instances are interpreted as their block definition with the position added,
        /// not as having object variables to store change (in this case, the patterned block).
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="instance"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        public BlockDefinition GetSymbolPattern(BlockDefinition symbol, ProductInsert instance, Product product) {
            EntityChanges changes = new EntityChanges( );
            // The given symbol always replaces the cached base symbol for this product, even when
            // no pattern is drawn.
            BaseSymbols[product.ID] = symbol;
            if (PatternsVisible) {
                if (!product.HasCoveragePattern()) {
                    return symbol;
                } else {
                    bool created = false;
                    return GetBlock(instance, product, out created);
                }
            } else {
                return symbol;
            }
        }
        /// <summary>
        /// the base symbols are needed for any block instance (should not display product blocks themselves)
        /// </summary>
        public void CreateAllLayoutProductBlocks( ) {
            EntMgr.SymbolType = ProductManager.SymbolVariation.Plan;
            List<Product> products = Project.Project.Instance.ProductSchedule.GetSchedule( ).ToList();
            foreach (Product product in products) {
                if (product.Type == Product.ObjectType.Control || product.Type == Product.ObjectType.Luminaire) {
                    EntMgr.CreateAndStoreProductBlock(product, true);
                }
            }
        }
        /// <summary>
        /// used in actually is displaying the control patterns. Calls all the function which
        /// return only parts of the process. Checks for stored BlockDefinitions for each sensor instance.
        /// Blockdefinitions unique to sensor type, sensor height, and sensor position in instance stored in 
        /// an array of dictionaries. These take the form:
        /// 
        /// ProductID (key 1) => BlockDefinition
        /// 
        /// Height (key 2) => BlockDefinition
        /// 
        /// that way, if we have a "current" block with a pattern merged with the original
        /// block for a certain product ID and height, and an instance needs that block
        /// it calls upon the stored one rather than generating it anew.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public BlockDefinition GetBlock(Product product, ProductInsert instance, out bool created, bool forcePatternsOn = false, bool ignoreSensor=false) {
            BlockDefinition answer = null;
            //position of instance, used to identify if sensor at certain height already has control pattern
            int height = (int)Project.Project.Instance.Units.ConvertToFeet(instance.Basepoint.Z);
            created = false;
            if (product != null) {
                //is there already saved a block symbol for the product
                if (!BaseSymbols.TryGetValue(product.ID, out answer)) {
                    //otherwise create, and set it so
                    BlockDefinition blk = EntMgr.CreateAndStoreProductBlock(product, true);
                    if (product.Type == Product.ObjectType.Control) {
                        blk.Layer = EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Controls).ID;
                    }
                    else if (product.Type == Product.ObjectType.Luminaire) {
                        blk.Layer = EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Luminaires).ID;
                    }
                    else {
                        blk.Layer = EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products).ID;
                    }

                    if (EntMgr.SymbolType == ProductManager.SymbolVariation.Plan) blk.IsLayoutSymbol = true;
                    BaseSymbols[product.ID] = blk;
                    created = true;
                    answer = blk;
                }
                //if we are ignoring the sensor complement, only the base symbol is needed
                if (ignoreSensor) {
                    return answer;
                }
                //if we are making patterns show at all, get the blocks
                if (PatternsVisible || forcePatternsOn) {
                    //does a dictionary for that product ID exist at all?
                    if (PatternDefinitions.ContainsKey(product.ID) && PatternDefinitions[product.ID].ContainsKey(height)) {
                        answer = PatternDefinitions[product.ID][height];
                    } else {
                        Color ringColor = SensorColor;
                        bool turnUseRingsAndBeamsBackOff = false;
                        // Forcing patterns on for one selected instance while rings and beams are
                        // both off turns both on just long enough to build the pattern. Each
                        // setter clears PatternDefinitions, so the whole pattern cache is emptied
                        // twice here.
                        if (forcePatternsOn && (!UseRings && !UseBeams)) {
                            UseRings = true; UseBeams = true; turnUseRingsAndBeamsBackOff = true;
                        }
                        var ring = DetermineRing(this.UseRings && (PatternsVisible || SelectedPatternsVisible || forcePatternsOn), this.UseBeams && (PatternsVisible || SelectedPatternsVisible || forcePatternsOn), instance.Basepoint.Z, product);
                        if (UseSymbolColorForSensors) {
                            // The ring color comes from the base symbol's most common color, not
                            // from the ring entities.
                            ringColor = answer.MostCommonBlockColor(true);
                        }
                        if (turnUseRingsAndBeamsBackOff) {
                            UseRings = false; UseBeams = false;
                        }
                        if (ring != null) {
                            foreach (var r in ring) {
                                r.Color = ringColor;
                                // Only entities that already carry a fill get the fill color
                                // again; unfilled rings stay outline-only.
                                if (r is IFillStylable && ((IFillStylable)r).Fill.hasFill) {
                                    ((IFillStylable)r).Fill = new FillStyle(true, GetRingFillColor(r));
                                }
                            }
                            answer = EntMgr.CreateBlock(CombineSymbols(answer.Symbol, ring), false);
                            answer.Layer = EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Controls).ID;
                            if (!PatternDefinitions.ContainsKey(product.ID)) {
                                PatternDefinitions[product.ID] = new ConcurrentDictionary<int, BlockDefinition>( );
                                // A new block is cached only when a ring or beam was produced;
                                // otherwise the base symbol is returned and rebuilt on each call.
                                PatternDefinitions[product.ID][height] = answer;
                            } else
                                PatternDefinitions[product.ID][height] = answer;
                            created = true;
                        }
                        if (EntMgr.SymbolType == ProductManager.SymbolVariation.Plan) answer.IsLayoutSymbol = true;
                        // Any block returned here is registered in productBlocks under its ID,
                        // including the base symbol when no pattern was made.
                        EntMgr.productBlocks[answer.ID] = answer;
                    }
                }
                if (this.RadioRangeVisible) {
                    var property = product.GetProperty<RadioProperties>();
                    if (property != null) {
                        double radius = property.Radius;
                        if (instance.Attributes != null) {
                            //this assures that even if instance radio properties weren't set, they are set here.
                            if (!instance.Attributes.ContainsKey("RadioRange")) {
                                try {
                                    int id = Project.Project.Instance.DisplayIDManager.GetID(EntMgr.ParentDesignerID, instance.ID);
                                    RadioInstanceInfo instInfo = new RadioInstanceInfo(EntMgr.ParentDesignerID, instance, id);
                                } catch (Exception) {
                                }
                            }

                            if (instance.Attributes.ContainsKey("RadioRange")) {
                                // A missing, unparseable, zero or negative attribute value falls
                                // back to the product's radio radius.
                                Double.TryParse(instance.Attributes["RadioRange"].Value, out radius);
                                if (radius <= 0) radius = property.Radius;
                            }
                        }
                        // The radio circle is not cached; every call with radio range visible
                        // builds a new block.
                        Arc circle = new Arc(answer.Symbol.Length, new Vector3(), Project.Project.Instance.Units.ConvertFeetTo(radius), 0, 360);
                        circle.Color = Color.Orange;
                        answer = EntMgr.CreateBlock(CombineSymbols(answer.Symbol, new Entity[] { circle }), false);
                        created = true;
                    }
                }
            }
            return answer;
        }
        private BlockDefinition GetBlock(ProductInsert instance, Product product, out bool Created) {
            // forcePatternsOn is true only when selection patterns are shown and this instance was
            // turned on by selection.
            return GetBlock(product, instance, out Created, (SelectedPatternsVisible ? OnBySelection.Contains(instance.ID) : false));
        }

        /// <summary>
        /// Gets the control patterns for all the blocks in the drawing. Should be called any time the pattern 
        /// manager gets out of sync with the drawing, to force a recalculation.
        /// </summary>
        /// <param name="selected"></param>
        public EntityChanges UpdatePatterns(ICollection<Entity> selected, bool generateClippedEdges = false) {
            HashSet<ProductInsert> instances = new HashSet<ProductInsert>();
            if (selected != null) {
                foreach (Entity ent in selected) {
                    if (ent is ProductInsert) {
                        instances.Add((ProductInsert)ent);
                    } else if(ent is InstanceInfo) {
                        instances.Add(EntMgr.GetProductInstance(ent.ID));
                    } else if (ent is Room || ent is Wall) {
                        // Rooms and walls are taken as polylines; their bounds, grown by 60 in
                        // each direction, pick up the products whose patterns they may clip.
                        Rectangle area = ((Polyline)ent).GetBounds();
                        area.Buffer(60, 60);

                        List<ProductInsert> insts = EntMgr.GetProductsInRegion( area.GetVertices() );
                        if (insts != null) {
                            foreach (ProductInsert pi in insts) {
                                instances.Add(pi);
                            }
                        }
                    }
                }
            }
            bool erasePatterns = false;
            // When the set does not match every product in the drawing, per-instance changes are
            // left out of the returned change set, and the new block references are set on the
            // instances directly.
            if (instances.Count( ) != EntMgr.Products.Length) {
                erasePatterns = true;
            }

            EntityChanges changes = new EntityChanges();
            changes.ShiftRepeatsToModified = false;
            HashSet<int> usedBlockIDs = new HashSet<int>( );

            List<ParallelPatternObject> newPatterns = new List<ParallelPatternObject>();
            foreach (var instance in instances) {
                ParallelPatternObject pO = new ParallelPatternObject();
                pO.instance = instance;
                pO.valid = false;
                var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(instance.ProductID);
                if (product != null) {
                    bool created = false;
                    //The product block is the SensorPatternManager2 clone of the original block definition,
                    //the attributes needed to create (and clip) the control rings.
                    pO.productBlock = GetBlock(instance, product, out created);
                    pO.prodDef = product;
                    pO.baseBlock = BaseSymbols[product.ID];
                    //test our creation assumptions, and add the created product to the list
                    pO.valid = (product.HasCoveragePattern() && this.PatternsVisible) || (product.HasCoveragePattern() && this.SelectedPatternsVisible && OnBySelection.Contains(instance.ID));
                    newPatterns.Add(pO);
                    if (!erasePatterns) {
                        // With every product refreshed, each instance is first reset to the shared
                        // base symbol, and each distinct block ID is reported as modified once.
                        instance.BlockReference = GetProductBlockDef(product.ID);
                        //if this product block hasen't been used, add it to used pdb ids, and note the change
                        if (!usedBlockIDs.Contains(instance.BlockID)) {
                            usedBlockIDs.Add(instance.BlockID);
                            changes.ModifiedEnt(instance.BlockReference);
                        }
                        changes.ModifiedEnt(instance);
                    }
                }
            }

            ConcurrentBag<ParallelPatternObject> finalPatternList = new ConcurrentBag<ParallelPatternObject>();

             // Clipping runs in parallel per instance; each ParallelPatternObject is touched by
             // one iteration only, and results are gathered in a ConcurrentBag so the later
             // sequential pass can read them.
             Parallel.ForEach(newPatterns, (aPattern) => {
                // Instances carrying a RadioRange attribute skip clipping and keep their unclipped
                // productBlock, so the radio circle is not cut by walls.
                if (aPattern.valid && !aPattern.instance.Attributes.ContainsKey("RadioRange")) {
                    Vector3 symbolCenter = aPattern.instance.Basepoint;
                    aPattern.instance.BlockReference = aPattern.productBlock;
                    var block = aPattern.instance.GetBounds(true);
                    // When the instance has no bounds, a 50 by 50 area around the basepoint is
                    // used to find nearby rooms and walls.
                    double width = 50, length = 50;
                    Vector3 center = symbolCenter;
                    if (block != null) {
                        width = block.Width; length = block.Length; center = block.Basepoint;
                    }
                    List<Room> rooms = EntMgr.GetNearbyRooms(new Rectangle(-1, center, width, length));
                    List<Wall> walls = EntMgr.GetNearbyWalls(new Rectangle(-1, center, width, length));
                    List<Polyline> polylines = new List<Polyline>();
                    polylines.AddRange(rooms);
                    polylines.AddRange(walls);

                    if (polylines.Count > 0) {
                        // The boundary is built in drawing space around the instance basepoint,
                        // then moved and unrotated into block space, because the trimmed entities
                        // belong to the block definition, not to the placed instance.
                        Polyline clippingPattern = GenerateOccludedClipBoundary(symbolCenter, polylines);
                        clippingPattern.Move(-aPattern.instance.Basepoint);

                        // v3 refers to the same polyline as clippingPattern, so it is rotated too
                        // by the next step; dashed edges are built in block space.
                        Polyline v3 = clippingPattern;
                        //if the orientation > a really small bump
                        if (Math.Abs(aPattern.instance.Orientation) > .1) {
                            clippingPattern.Rotate(new Vector3(), -aPattern.instance.Orientation);
                        }

                        BlockDefinition newSymbol = aPattern.GetWithOutBase();
                        if (newSymbol != null){
                            Entity[] symbol = EntityTrimmer.DoTrimBlockEnts(clippingPattern, newSymbol.Symbol.ToList());
                            
                            if (symbol != null) {
                                List<Entity> sym = symbol.ToList();

                                //0ms currently GenerateDashedClippedEdges not really needed in product, will be added as attribute to symbol generation
                                if (generateClippedEdges) {
                                    GenerateDashedClippedEdges(v3, symbolCenter, ref sym);
                                }

                                aPattern.layer = aPattern.productBlock.Layer;
                                //When a new has base symbol, apply merge with new sensor symbols creating a clipped symbol.
                                if (aPattern.baseBlock != null && aPattern.baseBlock.Symbol != null) {
                                    // The base symbol is added back after trimming so the product
                                    // symbol itself is never cut by walls, only the pattern around
                                    // it.
                                    sym.AddRange(aPattern.baseBlock.Symbol);
                                }

                                aPattern.trimmedProductBlock = sym.ToArray();
                            }
                        }
                    } else {
                        // With no rooms or walls nearby, the full pattern is kept as it is.
                        aPattern.trimmedProductBlock = aPattern.productBlock.Symbol;
                    }
                 }
                finalPatternList.Add(aPattern);
            });

            //this is a parallel move, but it must be separated, given that creating a block inside the PFE didn't always return
            //the actual ID it generated
            foreach (ParallelPatternObject pO in finalPatternList) {
                if(pO != null) {
                    if (pO.valid && pO.trimmedProductBlock != null) {
                        pO.productBlock = EntMgr.CreateBlock(pO.trimmedProductBlock, false);
                    }
                    // pO.productBlock is used here before the null check below, so it must be set
                    // for every entry in the list.
                    if (EntMgr.SymbolType == ProductManager.SymbolVariation.Plan) pO.productBlock.IsLayoutSymbol = true;
                    if (pO.productBlock != null && pO.productBlock.ID == pO.instance.BlockID) {
                        pO.instance.BlockReference = pO.productBlock;
                        if (!erasePatterns) {
                            changes.ModifiedEnt(pO.instance.BlockReference);
                            changes.ModifiedEnt(pO.instance);
                        }
                    } else if (pO.productBlock != null) {
                        // The old block is reported as removed only when it is a per-instance
                        // block; a shared base symbol must stay, because other instances still use
                        // it.
                        if (!(BaseSymbols.Values.Contains(pO.instance.BlockReference))) {
                            if (!erasePatterns)
                                changes.RemovedEnt(pO.instance.BlockReference);
                        }
                        pO.instance.BlockReference = pO.productBlock;
                        pO.instance.refreshSymbol = false;
                        changes.ModifiedEnt(pO.instance);
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Generates dashed clipped edges that merge back into the original clipping boundary.
        /// Largely redundant now that DashedLineRenderer has been completed.
        /// </summary>
        /// <param name="clipPattern"></param>
        /// <param name="trimmedEnts"></param>
        private void GenerateDashedClippedEdges(Polyline clipPattern, Vector3 symbolCenter, ref List<Entity> trimmedEnts) {
            List<Vector3> trimmedLineVertices = new List<Vector3>( );
            foreach (var ent in trimmedEnts) {
                if (ent is Polyline polyline) {
                    Vector3 start = polyline.Vertices.FirstOrDefault( );
                    trimmedLineVertices.Add(start);
                    Vector3 end = polyline.Vertices.LastOrDefault( );
                    trimmedLineVertices.Add(end);
                }
            }
            List<Polyline> additional = new List<Polyline>( );
            for (int i = 0; i < clipPattern.Vertices.Count( ); i++) {
                // Edges wrap from the last vertex back to the first.
                int index = (i + 1) % clipPattern.Vertices.Count( );
                bool skipNext = false;
                foreach (var vert in trimmedLineVertices) {
                    Vector3 TLv = new Vector3(vert.X, vert.Y, 0);
                    Vector3 CPi = new Vector3(clipPattern.Vertices[i].X, clipPattern.Vertices[i].Y, 0);
                    Vector3 CPn = new Vector3(clipPattern.Vertices[index].X, clipPattern.Vertices[index].Y, 0);
                    if (VisualMath.IsPointOnLine(TLv, CPi, CPn, 1E-9)) {
                        // A dashed edge is added only where a trimmed end lies on a boundary edge
                        // and also on the line from the sensor to one end of that edge, which is
                        // where a wall cut the pattern.
                        if (VisualMath.IsPointOnLine(TLv, symbolCenter, CPi, 1E-9) || VisualMath.IsPointOnLine(TLv, symbolCenter, CPn, 1E-9)) {
                            Vector3 finalVertex = new Vector3( );
                            var possibleTrimmed = trimmedLineVertices.Select(pp => new Vector3(pp.X, pp.Y, 0)).Where(pp => VisualMath.IsPointOnLine(pp, CPi, CPn, 1E-9) && !pp.Equals(TLv));
                            if (possibleTrimmed != null && possibleTrimmed.Count( ) > 0) {
                                finalVertex = possibleTrimmed.First( );
                                // Skips the next boundary edge, since this pair of trimmed ends
                                // already covers it.
                                skipNext = true;
                            } else {
                                // With no second trimmed end on the edge, the dash runs to
                                // whichever edge end is nearer the block origin.
                                double distI = Vector3.Distance(clipPattern.Vertices[i], new Vector3( ));
                                double distN = Vector3.Distance(clipPattern.Vertices[index], new Vector3( ));
                                if (distI < distN) {
                                    finalVertex = clipPattern.Vertices[i];
                                } else {
                                    finalVertex = clipPattern.Vertices[index];
                                }
                            }
                            List<Vector3> tempCoords = new List<Vector3>( );
                            tempCoords.Add(vert);
                            tempCoords.Add(finalVertex);
                            additional.Add(new Polyline(-1, tempCoords.ToArray( )));
                        }
                    }
                }
                if (skipNext) {
                    i++;
                }
            }
            var laste = trimmedEnts.LastOrDefault( );
            if (laste != null) {
                foreach (var a in additional) {
                    // Each added edge gets an ID one above the current maximum, and since it is
                    // added right after, the next one goes higher, keeping IDs unique.
                    a.ID = trimmedEnts.Select(e => e.ID).Max( ) + 1;
                    a.Layer = laste.Layer;
                    a.Color = laste.Color;
                    a.Style = new LineStyle(1, LineStyle.openGLStyles.DASHED);

                    trimmedEnts.Add(a);
                }
            }
        }
        private Polyline GenerateOccludedClipBoundary(Vector3 basepoint, List<Polyline> walls) {
            const int ShootPoints = 12;
            List<Vector3> finalPoints = new List<Vector3>();
            List<double> angles = new List<double>( );
            foreach (Vector3 point in walls.SelectMany(room => room.Vertices)) {
                var vectorAB = point - basepoint;
                vectorAB = new Vector3(vectorAB.X, vectorAB.Y, 0);
                Vector3 root = new Vector3(0, 1, 0);
                // Every wall vertex's direction gives a candidate ray angle in the range [0, 2π).
                double angle = Math.Atan2(root.Y, root.X) - Math.Atan2(vectorAB.Y, vectorAB.X);
                if (angle < 0) {
                    angle += 2 * Math.PI;
                }
                // Two rays just either side of every wall vertex let the boundary slip past a
                // corner instead of snapping across it; a single ray at the exact vertex angle
                // would hit the corner and hide whatever lies behind it.
                angles.Add(angle + .000001);
                angles.Add(angle - .000001);
            }
            // Twelve evenly spaced rays (every 30°) give the boundary some shape even when the
            // nearby walls have few vertices or all lie to one side.
            for (double j = 0; j < (2 * Math.PI); j += ((2 * Math.PI) / ShootPoints)) {
                angles.Add(j);
            }
            // Rays are sorted by angle so the intersection points join up in order around the
            // sensor into one polygon that does not cross itself.
            angles = angles.OrderBy(a => a).ToList( );
            // Rays are 1000 units long; where nothing is hit, the boundary point sits at that
            // distance, so coverage beyond 1000 units from the sensor is never clipped by walls.
            const int length = 1000;
            foreach (var angle in angles) {
                double currentLengthY = length * Math.Cos(angle); //Y
                double currentLengthX = length * Math.Sin(angle); //X
                Vector3 a = new Vector3(basepoint.X, basepoint.Y, 0);
                Vector3 b = new Vector3(currentLengthX, currentLengthY, 0) + basepoint;
                Vector3 closestIntersection = new Vector3( );
                bool intersected = false; double closest = Double.MaxValue;
                foreach (Polyline wall in walls) {
                    Polyline temppoly = new Polyline(-1, wall.Vertices.ToArray( ));
                    for (int j = 0; j < wall.Vertices.Count( ); j++) {
                        // Open polylines have no segment from the last vertex back to the first;
                        // closed ones wrap around through the modulo below.
                        if ((j == wall.Vertices.Count( ) - 1) && wall.Closed == false) {
                            break;
                        }
                        int index = (j + 1) % wall.Vertices.Count( );
                        Vector3 lineStart = new Vector3(wall.Vertices[j].X, wall.Vertices[j].Y, 0);
                        Vector3 lineEnd = new Vector3(wall.Vertices[index].X, wall.Vertices[index].Y, 0);
                        // Only the nearest hit along each ray counts, so the first wall a ray
                        // meets stops it.
                        if (VisualMath.CalculateLineLineIntersection2D(a, b, lineStart, lineEnd, out Vector3 intersection)) {
                            double dist = Vector3.Distance(basepoint, intersection);
                            if (dist < closest) {
                                closest = dist;
                                closestIntersection = intersection; intersected = true;
                            }
                        }
                    }
                }
                if (intersected) {
                    finalPoints.Add(closestIntersection);
                } else {
                    finalPoints.Add(new Vector3(b.X, b.Y, 0));
                }
            }
            // The first point is repeated at the end so the boundary closes on itself; if there
            // are no points, an empty polyline is returned.
            if (finalPoints.Count > 0) {
                finalPoints.Add(finalPoints[0]);
            }
            return new Polyline(-1, finalPoints.ToArray( ));
        }

        private void TrackInstanceBlock(ProductInsert insert, BlockDefinition block) {
            EntMgr.RemoveEntity(block, true);
        }
        /// <summary>
        /// public method for this class to be used for autocad adding of block defs
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public BlockDefinition GetProductBlockDef(int productID) {
            // A missing symbol is created but not put in BaseSymbols here.
            if (BaseSymbols != null) {
                if (BaseSymbols.TryGetValue(productID, out BlockDefinition blockDef)) {
                    return blockDef;
                }
                Product product = Project.Project.Instance.ProductSchedule.GetProduct(productID);
                return EntMgr.CreateAndStoreProductBlock(product, true);
            }
            return null;
        }

        public BlockDefinition GetProductBlockForCenteringLabel(int productID) {
            Product product = Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (product != null && product.Model2D != null) {
                // A deep copy is taken so scaling the symbol for label centering leaves the
                // product's own model unchanged.
                BlockDefinition temp = (BlockDefinition)product.Model2D.DeepCopy( );
                //ignore luminaires because their greatly variable placement and extreme size scenarios still require their whole bounding
                //box be used
                if (product.Type != Product.ObjectType.Luminaire && temp.Symbol != null) {
                    Rectangle originalBounds = temp.GetBounds(false);
                    List<Entity> newsymbol = new List<Entity>( );
                    foreach (Entity ent in temp.Symbol) {
                        Entity copy = ent.DeepCopy( );
                        copy.Scale(originalBounds.Basepoint, baseBlkDefScale, baseBlkDefScale);
                        newsymbol.Add(copy);
                    }
                    temp.Symbol = newsymbol.ToArray( );
                }
                return temp;
            }
            return null;
        }

        public static Entity[] CombineSymbols(IList<Entity> one, IList<Entity> two) {
            Dictionary<int, Entity> ents = new Dictionary<int, Entity>( );
            List<Entity> overlappingIDents = new List<Entity>( );
            foreach (Entity e in one) {
                if (ents.ContainsKey(e.ID)) {
                    overlappingIDents.Add(e);
                } else {
                    ents.Add(e.ID, e);
                }
            }
            foreach (Entity e in two) {
                if (ents.ContainsKey(e.ID)) {
                    overlappingIDents.Add(e);
                } else {
                    ents.Add(e.ID, e);
                }
            }
            //generate possible unique IDs above the current max ID
            int currentMax = ents.Keys.Max( ) + 1;
            foreach (var e in overlappingIDents) {
                e.ID = currentMax;
                currentMax++;
                ents[e.ID] = e;
            }
            return ents.Values.ToArray( );
        }

        public Entity[] DetermineRing(bool ring, bool beam, double height, Product aProduct) {
            OccupancySensorProperties property = null;
            //if the produc part of a group with sensor point properties
            if (aProduct.Model2D != null && aProduct.Model2D.Symbol != null) {
                var sensors = new List<SensorPoint>();
                foreach (var ent in aProduct.Model2D.Symbol) {
                    if (ent is SensorPoint sensor) {
                        sensors.Add(sensor);
                    }
                }
                if (sensors.Count >= 1) {
                    foreach (var sens in sensors) {
                        OccupancySensorProperties temp = null;
                        if (sens.LensType == "Custom") {
                            temp = new OccupancySensorProperties( );
                            temp.RingSymbols = sens.CustomCoverageRing;
                            temp.FieldOfViewSymbols = sens.CustomCoverageFOV;
                        } else if (SensorPoint.coveragePatterns.ContainsKey(sens.LensType)) {
                            temp = SensorPoint.coveragePatterns[sens.LensType];
                        }
                        if (temp != null) {
                            property = OccupancySensorProperties.Merge(property, temp, null, new Vector3(sens.Basepoint.X, sens.Basepoint.Y, 0), 0, sens.Orientation);
                        }
                    }
                }
            }
            if (property == null) {
                property = aProduct.GetProperty<OccupancySensorProperties>();
            }
            List<Entity> result = new List<Entity>();
            if (property != null) {
                if (ring && property.RingSymbols != null) {
                    // Ring symbols are keyed by whole feet; the key nearest the mount height in
                    // feet is used, and on a tie the first key found wins.
                    int closest = NearestKey(Project.Project.Instance.Units.ConvertToFeet(height), property.RingSymbols.Keys.ToArray());
                    if (closest > -1) {
                        Entity[] entities = AddRingLable(closest, property.RingSymbols[closest], height);
                        if (entities != null) {
                            result.AddRange(entities);
                        }
                    }
                }
                if (beam && property.FieldOfViewSymbols != null) {
                    List<Entity> fov = new List<Entity>();
                    if (property.FieldOfViewSymbols.ContainsKey(0) && property.FieldOfViewSymbols[0] != null) {
                        fov.AddRange((property.FieldOfViewSymbols[0]));
                    }
                    if (property.FieldOfViewSymbols.ContainsKey(1) && property.FieldOfViewSymbols[1] != null) {
                        fov.AddRange(property.FieldOfViewSymbols[1]);
                    }
                    foreach (Entity ent in fov) {
                        Entity temp = ent.DeepCopy();
                        if (temp is Shape shape) {
                            // Beam geometry is pushed to Z = -1 so it draws below the product
                            // symbol.
                            shape.Basepoint = new Vector3(shape.Basepoint.X, shape.Basepoint.Y, -1);
                        } else if (temp is Arrow arrow) {
                            arrow.Location = new Vector3(arrow.Location.X, arrow.Location.Y, -1);
                        } else if (temp is Polyline poly) {
                            for (int i = 0; i < poly.Vertices.Count( ); i++) {
                                poly.Vertices[i] = new Vector3( poly.Vertices[i].X, poly.Vertices[i].Y, -1 );
                            }
                        }
                        result.Add(temp);
                    }
                }
            }
            if (result.Count == 0) {
                return null;
            }
            return result.ToArray();
        }
        private Entity[] AddRingLable(int height, Entity[] ring, double actualHeight) {
            if (ring != null) {
                double radiusCheck = 0;
                int maxUsedID = 1;
                List<Entity> result = new List<Entity>();
                List<Vector3> textPlace = new List<Vector3>();
                foreach (var entity in ring) {
                    if (entity != null) {
                        if (entity is Arc arc) {
                            Arc temp = (Arc)arc.DeepCopy();
                            if (FillRings) {
                                temp.Fill = new FillStyle( ) {
                                    hasFill = true,
                                    Pickable = false,
                                    Solid = FillColor,
                                };
                            }
                            radiusCheck = arc.Radius;
                            result.Add(temp);
                            // Scale is applied to the source arc after its copy is already taken,
                            // so the copy keeps its own scale.
                            if (arc.ShapeScale != 1)
                                arc.Scale(arc.Basepoint, 1, 1);
                            if (radiusCheck > 0) {
                                textPlace.AddRange(new Vector3[4] { new Vector3( radiusCheck + arc.Basepoint.X, arc.Basepoint.Y, actualHeight ), new Vector3( -radiusCheck + arc.Basepoint.X, arc.Basepoint.Y, actualHeight ), new Vector3( arc.Basepoint.X, radiusCheck + arc.Basepoint.Y, actualHeight ), new Vector3( arc.Basepoint.X, -radiusCheck + arc.Basepoint.Y, actualHeight ), });
                            }
                        }else if(entity is Polyline poly) {
                            Polyline temp = (Polyline)poly.DeepCopy();
                            // Open ring outlines are closed through the sensor origin into a
                            // wedge, so they can be filled.
                            if (!object.Equals(temp.Vertices.First(), temp.Vertices.Last())) {
                                List<Vector3> converted = temp.Vertices.ToList();
                                converted.Add(new Vector3());
                                converted.Add(converted.First());
                                temp.Vertices = converted.ToArray();
                            }
                            if (FillRings) {
                                temp.Closed = true;
                                temp.Fill = new FillStyle( ) {
                                    hasFill = true,
                                    Pickable = false,
                                    Solid = FillColor,
                                };
                            }
                            result.Add(temp);
                            // Labels go a third and two thirds along the outline.
                            int little = poly.Vertices.Count() / 3;
                            int big = poly.Vertices.Count() * 2 / 3;
                            textPlace.Add(poly.Vertices[little]);
                            textPlace.Add(poly.Vertices[big]);
                        }
                        if (entity.ID > maxUsedID) {
                            maxUsedID = entity.ID;
                        }
                    }
                }
                if (textPlace.Count > 0) {
                    // All height labels share a single ID, one above the highest ring entity ID.
                    maxUsedID++;
                    foreach (var p in textPlace) {
                        Text lab = new Text(maxUsedID, String.Format("{0:0.##}", actualHeight)) {
                            Basepoint = p,
                            Font = new Font("Arial", EntMgr.ProductLabelHeight),
                            HorizontalAlignment = Text.HAlign.Center,
                            VerticalAlignment = Text.VAlign.Center,
                            HasWipeout = true,
                        };
                        result.Add(lab);
                    }
                }
                foreach (Entity ent in result) {
                    // The ring and its labels are moved down 11 in Z so they draw under the
                    // product symbol.
                    ent.Move( new Vector3( 0, 0, -11 ) );
                }
                return result.ToArray( );
            } else {
                return ring;
            }
        }
        /// <summary>
        /// Returns -1 when there are no keys.
        /// </summary>
        private static int NearestKey(double height, IList<int> keys) {
            double min = Double.MaxValue;
            int result = -1;
            foreach (var key in keys) {
                if (Math.Abs(key - height) < min) {
                    min = Math.Abs(key - height);
                    result = key;
                }
            }
            return result;
        }
        public Dictionary<int, BlockDefinition> GetProductBaseSymbols( ) {
            if (BaseSymbols.Count == 0) {
                CreateAllLayoutProductBlocks( );
            }
            return BaseSymbols.ToDictionary(entry => entry.Key, entry => entry.Value);
        }
    }
}
