/*
 * Places a project drawing on a print page as one scaled block and lets the user size it by
 * dragging a corner. Update reads the drawing's data and sets its display flags from this item's
 * options for a moment. It then gathers the chosen scene's entities through a ViewManager,
 * restores the flags, grays entities outside the chosen phases, and rebuilds the block definition
 * and insert in the page's entity manager. Scale is stored as one number, which ScaleTo and
 * ScaleFrom read and write as an inch fraction per foot in imperial units or as a 1:N ratio in
 * metric. CornerDragged either snaps the dragged width to a cached table of widths per standard
 * scale or scales freely, then shifts the item so the opposite corner stays put.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Common;
using IXRARIX.Project;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class LayoutDrawingPageItem : BaseDrawingItem, GrabEditInterface
    {
        /// <summary>
        /// Backing value for Scale; it is 0 until first set, which the Scale setter treats as
        /// having no earlier scale when resizing the clipping path.
        /// </summary>
        private double _lastScale;
        /// <summary>
        /// Rebuilt on each Update that finds drawing data; MergedLayers reads its layer modifier,
        /// so it is null until Update has run.
        /// </summary>
        public ViewManager viewManager;
        /// <summary>
        /// True makes corner drags snap to the standard scales and the caption show a scale; false
        /// gives free scaling and the NOT TO SCALE caption.
        /// </summary>
        public bool useScale = true;
        /// <summary>
        /// Kept as an int so the Scene getter can catch a value outside Scenes and reset it to
        /// Default.
        /// </summary>
        private int selectedScene;
        protected LayerManager _layers;

        /// <summary>
        /// Maps the page width of the drawing at each standard scale to that scale's label. It is
        /// filled lazily by CornerDragged and MinWidth and rebuilt when the imperial ScaleFrom is
        /// set.
        /// </summary>
        private Dictionary<double, string>  CornerDragSnapValues;
        #region properties
        
        [Browsable(true)]
        [DisplayName("Phases")]
        [Category("Drawing")]
        public List<Phase> Phases { get; set; } = new List<Phase>();

        /// <summary>
        /// New items start with placeholder label text and detail letter, and with
        /// SyncLayersToDesign on, so Update shows the drawing's own layers.
        /// </summary>
        public LayoutDrawingPageItem(PageItemController controller)
            : base(controller)
        {
            Label = "Drawing Name";
            Subtitle = "";
            DetailNumber = "A";
            SyncLayersToDesign = true;
        }

        protected LayoutDrawingPageItem()
        {
            // No work to do here
        }


        #region Layout Page Drawing properties

        [Browsable(false)]
        [DisplayName("Drawing")]
        [Category("Drawing")]
        public int DrawingID { get; set; }
        [Browsable(false)]
        public float FontHeight { get; set; }

        [Browsable(true)]
        [DisplayName("Grayscale")]
        [Category("Drawing")]
        public bool GrayscaleOverride { get; set; }

        [Browsable(true)]
        [DisplayName("Coverage Beams")]
        [Category("Drawing")]
        public bool CoverageBeams { get; set; }

        [Browsable(true)]
        [DisplayName("Coverage Rings")]
        [Category("Drawing")]
        public bool CoverageRings { get; set; }
        
        [Browsable(true)]
        [DisplayName("Wire Labels")]
        [Category("Drawing")]
        public bool WireLabels { get; set; }
        
        [Browsable(true)]
        [DisplayName("Room Labels")]
        [Category("Drawing")]
        public bool RoomLabels { get; set; }
        
        [Browsable(true)]
        [DisplayName("Show NPS")]
        [Category("Drawing")]
        public bool ShowNPS { get; set; }
        
        [Browsable(true)]
        [DisplayName("Product IDs")]
        [Category("Drawing")]
        public bool ProductIDs { get; set; }

        [Browsable(true)]
        [DisplayName("Luminaire Wattage")]
        [Category("Drawing")]
        public bool ShowLuminaireWattage { get; set; }
        
        [Browsable(true)]
        [DisplayName("Serial Numbers")]
        [Category("Drawing")]
        [Description("LANVATIA")]
        public bool ProductAddresses { get; set; }
        
        [Browsable(false)]
        [DisplayName("Scale To")]
        [Editor("scaleto", "combo")]
        [Category("Drawing")]
        public string ScaleTo
        {
            get
            {
                if (Project.Project.Instance.Units.IsImperial)
                {
                    // When no fraction is stored yet but a scale exists, the fraction is derived
                    // from Scale by RealToFraction and saved into ArchNum and ArchDenom, so this
                    // getter has a side effect.
                    if (ArchNum == 0 && ArchDenom == 0 && Scale > 0)
                    {
                        VisualMath.Fraction sc = VisualMath.RealToFraction(Scale, .1);
                        ArchNum = sc.N;
                        ArchDenom = sc.D;
                    }
                    // A denominator of 1 or 0 prints only the numerator, e.g. 1"; otherwise
                    // ArchNum 3 and ArchDenom 16 print as 3/16".
                    if (ArchDenom != 1 && ArchDenom != 0)
                        return string.Format("{0}/{1}\"", ArchNum, ArchDenom);
                    return string.Format("{0}\"", ArchNum);
                }
                // In Metric we don't want to scale to anything other than 1 -- they can scale From what they want.
                return "1";
            }
            // Metric input is ignored, since the getter always reports 1. ParseArchScale
            // overwrites ArchNum and ArchDenom even when the numerator comes back non-positive,
            // but Scale changes only for a positive numerator.
            set
            {
                if (Project.Project.Instance.Units.IsImperial)
                {
                    var dec = ParseArchScale(value, out ArchNum, out ArchDenom);
                    if (ArchNum > 0)
                    {
                        Scale = dec;
                        // Scale is the fraction's decimal divided by the foot count; with no
                        // positive foot count yet, Scale keeps the raw decimal and the foot count
                        // becomes 1.
                        if (ScaleFromValue > 0) Scale /= ScaleFromValue;
                        else ScaleFromValue = 1;
                    }
                }
            }
        }
        [Browsable(false)]
        [DisplayName("Scale From")]
        [Editor("scalefrom", "combo")]
        [Category("Drawing")]
        public string ScaleFrom
        {
            get
            {
                // Imperial reports the foot count with a foot mark, e.g. 8'; metric reports N of
                // 1:N as 1/Scale, e.g. Scale 0.01 gives 100.
                if (Project.Project.Instance.Units.IsImperial)
                    return string.Format("{0}'", ScaleFromValue);
                return string.Format("{0}", 1 / Scale);
            }
            set
            {
                if (Project.Project.Instance.Units.IsImperial)
                {
                    int scaleFrom = -1;
                    // int.TryParse writes 0 on failure, so unparseable text fails the positive
                    // check below and changes nothing despite the -1 start value.
                    if (value.Contains("'"))
                        int.TryParse(NumbersOnly(value), out scaleFrom);
                    else
                        int.TryParse(value, out scaleFrom);

                    if (scaleFrom > 0)
                    {
                        ScaleFromValue = scaleFrom;
                        // Scale is rebuilt from the stored fraction and the new foot count; if
                        // DecimalFromArch gives 0.25 for 1/4, then 8 feet gives 0.25 / 8 =
                        // 0.03125. The snap table depends on the foot count, so it is rebuilt too.
                        double scTo = DecimalFromArch(ArchNum, ArchDenom);
                        Scale = scTo / ScaleFromValue;
                        CornerDragSnapValues = CalculateCornerDragSnapValues(ScaleFromValue, BlockInstance?.BlockReference, BlockInstance?.ShapeScale ?? 1.0, ClippingPath);
                    }
                }
                else
                {
                    //layout scale is not imperial, so we need to divide when they set the value.
                    int layoutScale = -1;
                    // Only a plain integer N is accepted, stored as Scale 1/N, e.g. 50 gives 0.02;
                    // text such as 1:50 fails to parse and is ignored.
                    int.TryParse(value, out layoutScale);
                    if (layoutScale > 0)
                        Scale = 1d / layoutScale;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Scale")]
        [Category("Drawing")]
        public ScaleProperty.ScaleEntry LayoutScale
        {
            get
            {
                return new ScaleProperty.ScaleEntry(useScale, ScaleFrom, ScaleTo);
            }
            set
            {
                // ScaleFrom is set before ScaleTo, so the final Scale is the new fraction over the
                // new foot count. Turning scaling off only clears useScale and keeps the current
                // Scale.
                if (value.UseScale)
                {
                    useScale = true;
                    ScaleFrom = value.FromScale;
                    ScaleTo = value.ToScale;
                }
                else
                {
                    useScale = false;
                }
            }
        }

        /// <summary>
        /// Builds the caption, e.g. 1/4" = 8' in imperial or 1:100 in metric. An imperial ArchScale
        /// of N/A falls through to NOT TO SCALE, as does a cleared useScale.
        /// </summary>
        public override string GetFullScaleString()
        {
            if (useScale)
            {
                if (Project.Project.Instance.Units.IsImperial)
                {
                    if (ArchScale != "N/A")
                        return string.Format("{0} = {1}", ScaleTo, ScaleFrom);
                }
                else
                {
                    return string.Format("{0}:{1}", 1, 1 / Scale);
                }
            }
            return "NOT TO SCALE";
        }

        public override double Scale
        {
            get
            {
                // last value is always where we stuck it last, so there is no reason to implement full getter/setter yet.
                return _lastScale;
            }

            set
            {
                // The clip is resized about Basepoint by the ratio of new to old scale, e.g. 0.25
                // to 0.5 doubles it, so it keeps framing the same part of the drawing. With no
                // earlier scale the ratio stays 1.
                if (ClippingPath != null)
                {
                    double rate = 1.0d;
                    if (_lastScale > 0)
                        rate = value / _lastScale;
                    ClippingPath.Scale(Basepoint, rate, rate);
                }
                _lastScale = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Display")]
        [Category("Drawing")]
        [Editor("views", "combo")]
        public Scenes Scene
        {
            get
            {   
                // The fallback is written back, so later reads agree with what was returned.
                if (!Enum.IsDefined(typeof(Scenes), this.selectedScene))
                    this.selectedScene = (int) Scenes.Default;
                return (Scenes) this.selectedScene;
            }
            set
            {
                this.selectedScene = (int) value;
            }
        }

        [Browsable(true)]
        [DisplayName("Hide Products")]
        [Category("Drawing")]
        public bool HideProductsAndConnections { get; set; }

        [Browsable(false)]
        [DisplayName("Sync Layers")]
        [Category("Drawing")]
        public bool SyncLayersToDesign { get; set; }
       
        public LayerManager LayerMgr
        {
            get
            {                
                return _layers;
            }
            set
            {
                // Stores a deep copy made by a byte round trip. Every layer's GlobalID is then set
                // to -1 and GlobalLayers is dropped, so the stored copy carries no global layer
                // ids.
                _layers = LayerManager.byteToObject(value.ToByteArray());
                foreach (Layer l in _layers.GetAllLayers())
                    l.GlobalID = -1;
                _layers.GlobalLayers = null;
            }
        }

        /// <summary>
        /// Creates a grayscale layer manager using the source layers.
        /// </summary>
        /// <param name="layers"></param>
        /// <returns></returns>
        public LayerManager GrayscaleLayerMgr(LayerManager layers)
        {
            // The byte round trip gives a separate manager, so only the copy is recolored and the
            // source keeps its colors.
            LayerManager mgr = LayerManager.byteToObject(layers.ToByteArray());
            mgr.SetLayerColorsForGrayScalePrint(null);
            return mgr;
        }

        public LayerManager MergedLayers
        {
            get
            {
                // Returns the first that applies: a fresh grayscale copy when GrayscaleOverride is
                // set, then the layer modifier's manager from the last Update's view, then the
                // stored LayerMgr. The grayscale copy is rebuilt on every read.
                if (GrayscaleOverride)
                    return GrayscaleLayerMgr(LayerMgr);

                if (viewManager != null)
                {
                    LayerModifier modifier = viewManager.GetModifier<LayerModifier>();
                    if (modifier != null)
                        return modifier.GetLayerManager();
                }
                return LayerMgr;
            }
        }
        [Browsable(false)]
        public Vector3 BoundsPt1 { get; set; }
        [Browsable(false)]
        public Vector3 BoundsPt2 { get; set; }

        public Polyline ClippingPath { get; set; }
        #endregion

        public void SetLabel()
        {
            // The label is the drawing's name, but a symbol drawing takes the label of the product
            // tied to its symbol group. That group is looked up by internal drawing ID first and
            // by insert drawing ID second. A lookup that finds nothing keeps the earlier result,
            // and a non-positive DrawingID leaves the label empty.
            string label = "";
            if (DrawingID > 0)
            {
                BaseDesignerData dwgData = Project.Project.Instance.GetDrawingData(DrawingID);
                
                if (dwgData != null)
                {
                    label = dwgData.Name;
                    
                    if(dwgData.KindOfDesigner == BaseDesignerData.Kind.Symbol)
                    {
                        SymbolGroup sg = Project.Project.Instance.SymGroupManager.GetGroupForInternalDrawingID(dwgData.ID);
                        if (sg == null)
                            sg = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(dwgData.ID);

                        if (sg != null)
                        {
                            BaseDesigner.Information.Product prod = Project.Project.Instance.ProductSchedule.GetProduct(sg.ProductID);
                            if (prod != null)
                            {
                                label = prod.Label;
                            }
                        }
                    }
                }
            }

            Label = label;
        }   
        #endregion

        #region Selecting entities from the page
        public override void Update()
        {
            base.Update();
            // The returned flag decides whether the rebuilt entities are added back to the
            // selected command entities at the end.
            bool cleanup = RemoveSelectedCommandEnts();
            
            if (DrawData != null)
            {
                // The previous render is taken out of the page first, so each early exit below
                // leaves no old block behind. The item's basepoint follows wherever the block now
                // sits.
                this.controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                    Basepoint = BlockInstance.Basepoint;
            }
            //zoomed to far out, remove the drawing item. Yes, completely, because otherwise we can end up rendering
            //couple hundred-thousand items into the block instance, and then we are done for.  Especially if we are trying
            //to draw this at 4k to a printer.
            if (Scale < .000001)
            {
                controller.RemovePageItem(this);
                return;
            }
         
            BaseDesignerData dwgData = Project.Project.Instance.GetDrawingData(DrawingID);
            // NaN gets past the test above because every comparison with NaN is false, so it is
            // caught here along with infinity and a missing drawing.
            if (double.IsInfinity(Scale) || double.IsNaN(Scale) || Scale == 0 || dwgData == null)
            {
                //invalid drawing item we have.  Remove it.
                controller.RemovePageItem(this);
                return;
            }
            if (dwgData != null)
            {
                dwgData.EntMgr.SensorPatternMgr.GetProductBaseSymbols();
                DrawData = null;
                //whatever they placed is the base here.
                LayerManager mgr =dwgData.EntMgr.Layers.DeepCopy();
                //these are the layers we ship with.
                LayerManager mergedMgr = LayerManager.MergeLayersForViewport(LayerMgr, dwgData.EntMgr.Layers);
                // The merge becomes the stored layer set that LayerMgr and MergedLayers return
                // afterwards.
                _layers = mergedMgr;
                // Snapshot of the drawing's display flags before this item changes them.
                // ResetDisplayFlags restores it after the view entities are gathered, since
                // dwgData is the project's own drawing data and not a copy.
                var preserve = new AllDisplayFlags(dwgData.EntMgr);
                viewManager = new ViewManager(dwgData);
                // With sync on, the view uses a copy of the drawing's own layers; with sync off,
                // it uses the merged set. Grayscale wraps either one in a recolored copy.
                if (SyncLayersToDesign)
                    viewManager.OverrideLayerMgr(GrayscaleOverride ? GrayscaleLayerMgr(mgr.DeepCopy()) : mgr);
                else
                    viewManager.OverrideLayerMgr(GrayscaleOverride ? GrayscaleLayerMgr(mergedMgr) : mergedMgr);
                viewManager.SetScene(Scene);
                dwgData.EntMgr.ShowPID = ProductIDs;
                dwgData.EntMgr.SensorPatternMgr.UseBeams = CoverageBeams;
                dwgData.EntMgr.SensorPatternMgr.UseRings = CoverageRings;
                dwgData.EntMgr.ShowDeviceAddress = ProductAddresses;
                dwgData.EntMgr.UpdateRoomsLookup(dwgData.EntMgr.GetAllRooms());
				dwgData.EntMgr.SensorPatternMgr.PatternsVisible = (CoverageRings || CoverageBeams);
				dwgData.EntMgr.SensorPatternMgr.RadioRangeVisible = false; // explicitly turn this off, it is for designer view only.
                // These scenes always get room labels, and the choice is written to the item's
                // RoomLabels property, so it stays set after the scene changes.
                if (Scene == Scenes.Connections || Scene == Scenes.ProductCategory)
                    RoomLabels = true;
                dwgData.EntMgr.RoomLabels.ShowRoomNames = RoomLabels;
                dwgData.EntMgr.ShowNPS = ShowNPS;
                dwgData.EntMgr.ShowLuminaireWattage = ShowLuminaireWattage;
                // Hiding products also hides wire labels, whatever WireLabels says.
                dwgData.EntMgr.WireLengthLabels.ShowWireLabels = WireLabels && !HideProductsAndConnections;
                if (dwgData.EntMgr.WireLengthLabels.ShownWireLabelProductIDs == null)
                    dwgData.EntMgr.WireLengthLabels.ShownWireLabelProductIDs = new HashSet<int>();
                // With wire labels on but no wire product chosen, the project's default wire type
                // is used. If there is none, wire labels are switched off on the item itself.
                if (dwgData.EntMgr.WireLengthLabels.ShownWireLabelProductIDs.Count <= 0 && this.WireLabels)
                {
                    var defaultWire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

                    if (defaultWire != null)
                    {
                        dwgData.EntMgr.WireLengthLabels.ShownWireLabelProductIDs.Add(defaultWire.ID);
                    }
                    else
                    {
                        WireLabels = false;
                        dwgData.EntMgr.WireLengthLabels.ShowWireLabels = false;
                    }
                }
	           
                // Labels, patterns and attributes are synced to the temporary flags so the
                // gathered view entities carry them.
                dwgData.EntMgr.AddPIDLable(dwgData.EntMgr.Products);
                dwgData.EntMgr.WireLengthLabels.SyncLabels(null);
                dwgData.EntMgr.RoomLabels.SyncLabels(null);
				dwgData.EntMgr.SensorPatternMgr.UpdatePatterns(dwgData.EntMgr.Products);
				dwgData.EntMgr.SyncNPSAttributes(null);
				dwgData.EntMgr.SyncAttributesOnRefreshFlag(false);

                Project.Project.Instance.KeyNoteManager.UpdateDrawing(dwgData.ID);
                Project.Project.Instance.Connections.SyncBridgeTags(DrawingID);

                viewManager .AddScene( Scenes.Default );
				var ents = viewManager.GetAllViewEntities(HideProductsAndConnections);

                // The drawing's own flags come back, and the labels and attributes are synced
                // again to match them. The entities in ents were already gathered with this item's
                // flags.
                dwgData.EntMgr.ResetDisplayFlags(preserve);
                dwgData.EntMgr.RoomLabels.SyncLabels(null);
                dwgData.EntMgr.WireLengthLabels.SyncLabels(null);
                dwgData.EntMgr.AddDeviceAddress(dwgData.EntMgr.Products);
                dwgData.EntMgr.AddPIDLable(dwgData.EntMgr.Products);
                dwgData.EntMgr.SyncNPSAttributes(null);
                List<Entity> entities = new List<Entity>();
                // The old block definition leaves the page entity manager before a new one is
                // built; its ID is reused below.
                if (Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
                    controller.data.EntMgr.RemoveEntity(Symbol.ID, true);

                // A view with no entities, or with only block definitions, has nothing to place,
                // so the else branch clears the block references.
                if (ents != null && ents.Length>0 && !ents.All(e=>e.GetType()==typeof(BlockDefinition)))
                {
                    if (this.Phases != null && this.Phases.Count > 0)
                    {
                        // Gathers the entity IDs of products in phases this item does not show. A
                        // phase group is kept only when some selected phase has its name; the Not
                        // Phased group also needs a selected phase with a negative ID.
                        ConcurrentHashSet<int> excludedInsertIDs = new ConcurrentHashSet<int>();
                        var quantities =
                            Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(
                                new List<BaseDesignerData> {dwgData}, ProductManager.SortingType.ByPhase, true);
                        foreach (var phaseName in quantities.Keys)
                        {
                            if ((phaseName == "Not Phased" && Phases.FirstOrDefault(x => x.ID < 0) == null) || Phases.FirstOrDefault(x => x.Name == phaseName) == null)
                            {
                                foreach (var product in quantities[phaseName])
                                    foreach (var entID in product.DrawEnts)
                                    {
                                        excludedInsertIDs.Add(entID.EntityID);
                                    }
                            }
                        }

                        // Entities are recolored in parallel, and the set is only read here.
                        // Products are grayed by their ID. Splines and texts tied to a connection
                        // with a product are grayed when that connection belongs to another
                        // drawing or its product's ID is in the set.
                        Parallel.ForEach(ents, ent =>
                        {
                            if (ent is ProductInsert productInsert)
                            {
                                if (excludedInsertIDs.Contains(productInsert.ID))
                                {
                                    ent.Color = System.Drawing.Color.Gray;
                                }
                            }
                            else if (ent is Spline splineIns)
                            {
                                if (splineIns.ConnectionID > 0)
                                {
                                    var connection = Project.Project.Instance.Connections.FindConnectionByID(splineIns.ConnectionID);
                                    if (connection?.Product != null && (connection.DrawingID != dwgData.ID || excludedInsertIDs.Contains(connection.Product.ID)))
                                    {
                                        ent.Color = System.Drawing.Color.Gray;
                                    }
                                }
                            }
                            else if (ent is Text txtIns)
                            {
                                if (txtIns.ConnectionID > 0)
                                {
                                    var connection = Project.Project.Instance.Connections.FindConnectionByID(txtIns.ConnectionID);
                                    if (connection?.Product != null && (connection.DrawingID != dwgData.ID || excludedInsertIDs.Contains(connection.Product.ID)))
                                    {
                                        ent.Color = System.Drawing.Color.Gray;
                                    }
                                }
                            }
                        });
                    }

                    // The previous block's ID, or -1 when there was none, is passed for both the
                    // definition and the insert.
                    BlockDefinition blockDef = controller.data.EntMgr.CreateBlock(ents, true, Symbol != null ? Symbol.ID : -1);
                    Symbol = blockDef;
                    if (BlockInstance != null && controller.data.EntMgr.GetEntity(BlockInstance.ID) != null)
                        controller.data.EntMgr.RemoveEntity(BlockInstance.ID, true);
                    BlockInsert instance = controller.data.EntMgr.AddBlockLocation(Basepoint, blockDef, BlockInstance != null ? BlockInstance.ID : -1);
                    // ShapeScale is Scale, times LayoutToPrintScale unless layout units are
                    // centimeters; a non-positive Scale leaves the insert's default size.
                    if (Scale > 0 && instance != null)
                    {
                        instance.ShapeScale = Scale;
                        if (Project.Project.Instance.Units.LayoutUnits != Units.Length.Centimeters)
                            instance.ShapeScale *= LayoutToPrintScale;
                    }
                    entities.Add(blockDef);
                    BlockInstance = instance;
                    entities.Add(instance);

                    if (this.ClippingPath != null && BlockInstance != null)
                        this.BlockInstance.ClippingPath = this.ClippingPath;

                    // Drawing label entities join the block in DrawData, so the next Update
                    // removes them together.
                    Entity[] le = AddDrawingLabel(LabelLocation.Center, false);
                    if (le != null)
                        entities.AddRange(le);

                    DrawData = entities.ToArray();
                    if (cleanup)
                    {
                        AddToSelectedCommandEnts();
                    }
                }
                else
                {
                    // Nothing to place: dropping the references makes Rescale and the drag code
                    // see no block.
                    DrawData = null;
                    Symbol = null;
                    BlockInstance = null;
                }
            }
            else
                DrawData = null;
        }

        public override void Relocate(Vector3 location)
        {
            if (ClippingPath != null)
            {
                // The clip moves by the offset from the old Basepoint, so this must run before
                // base.Relocate changes Basepoint.
                Vector3 diff = location - Basepoint;
                ClippingPath.Move(diff);
            }
            RefreshLabelLocation();
            base.Relocate(location);
        }
        #endregion

        public void Rescale()
        {
            if (DrawData != null)
            {
                // Fits the rendered drawing into the frame from BoundsPt1 to BoundsPt2 and centers
                // it there. The last BlockInsert in DrawData becomes BlockInstance, and its
                // missing definition is relinked by matching BlockID.
                foreach (var block in DrawData)
                {
                    if (block is BlockInsert)
                        BlockInstance = (BlockInsert)block;
                }
                if (BlockInstance != null && BlockInstance.BlockReference == null)
                {
                    foreach (var def in DrawData)
                    {
                        if (def is BlockDefinition && def.ID == BlockInstance.BlockID)
                        {
                            BlockInstance.BlockReference = (BlockDefinition)def;
                        }
                    }
                }
            }
            if (DrawData != null && BlockInstance != null && BlockInstance.BlockReference != null)
            {
                Rectangle bounds = BlockInstance.BlockReference.GetBounds();
                //this just needs to avoid Zero Measure, but previously, ended up dropping the precision out by rendering at 1/64th or
                //if it was bumped to 1/32.  We need finer granularity than that on scale, so now, just avoid division by zero.
                if (this.BoundsPt1 == this.BoundsPt2 && this.BoundsPt2 == default(Vector3))
                {
                    // Both corners at the zero default mean no frame was set. A frame is built
                    // around the block at its current ShapeScale, centered on the block bounds'
                    // basepoint.
                    var tempRect = BlockInstance.BlockReference.GetBounds(false, null, null, false);
                    tempRect.Scale(BlockInstance.Basepoint, BlockInstance.ShapeScale, BlockInstance.ShapeScale);
                    //setting up bounds around the center of the drawing to allow it to be placed on the drawing area where they expect.
                    this.BoundsPt1 = new Vector3(tempRect.Basepoint.X - tempRect.Width / 2, tempRect.Basepoint.Y - tempRect.Length / 2, 0);
                    this.BoundsPt2 = new Vector3(tempRect.Basepoint.X + tempRect.Width / 2, tempRect.Basepoint.Y + tempRect.Length / 2, 0);
                }
                double width = bounds.Width;
                double height = bounds.Length;
                Vector3 basePt = new Vector3(bounds.Basepoint.X, bounds.Basepoint.Y, 0);
                Vector3 firstCorner = BoundsPt1;
                Vector3 secondCorner = BoundsPt2;
                // area and newHeight are the frame's width and height, so xd and yd are the
                // factors that fit the block to each axis.
                double area = Math.Abs(firstCorner.X - secondCorner.X);
                double newHeight = Math.Abs(firstCorner.Y - secondCorner.Y);
                double xd = area / width;
                double yd = newHeight / height;

                // The smaller factor fits both axes. Below 1 it snaps to 1/N with N even, e.g. 0.3
                // gives 3.33, rounds to 3, bumps to 4, so Scale becomes 0.25 and the fraction 1/4.
                // A factor of 1 or more is kept unrounded, and the fraction is left as it was.
                double ratio = Math.Min(xd, yd);
                if(ratio < 1  && ratio > 0)
                {
                    int closest = Convert.ToInt32(1 / ratio);
                    //there, now it is always an even number, unless it rounds to 1/1
                    if (closest % 2 != 0)
                        closest++;
                    if (closest > 0)
                        ratio = 1 / (double)closest;
                    ArchNum = 1;
                    ArchDenom = closest; 

                }
                // Subtracting the scaled bounds basepoint from the frame center places the item so
                // that point lands on the center.
                basePt *= ratio;

                Vector3 centerRect = new Vector3((firstCorner.X + secondCorner.X) / 2, (firstCorner.Y + secondCorner.Y) / 2, 0);
                // Setting Scale also resizes the clipping path about the current Basepoint, before
                // X and Y change.
                Scale = ratio;
                X = -basePt.X + centerRect.X;
                Y = -basePt.Y + centerRect.Y;
                this.BlockInstance.ShapeScale = Scale;
                this.BlockInstance.Basepoint = Basepoint;
            }
        }

        /// <summary>
        /// Keys the page width of the drawing at each standard scale. Imperial: fraction over
        /// scaleFrom feet times width, e.g. 0.25 / 8 * 960 = 30. Metric: width / N times the
        /// layout-to-page unit factor, with scaleFrom only gating the result. It returns empty for
        /// a non-positive scaleFrom or no block.
        /// </summary>
        public static Dictionary<double, string> CalculateCornerDragSnapValues(int scaleFrom, BlockDefinition blockDef, double shapeScale = 1.0, Polyline clippingPath = null)
        {
            Dictionary<double, string> snapDict = new Dictionary<double, string>();
            if (scaleFrom <= 0 || blockDef == null)
                return snapDict;

            var possScales = new string[] { "1/64", "1/32", "1/16", "3/32", "1/8", "3/16", "1/4", "3/8", "1/2", "3/4", "1" };
            if (!Project.Project.Instance.Units.IsImperial)
                possScales = new string[] { "5", "10", "20", "50", "100", "200", "500", "1000", "5000" };
            Rectangle bounds = blockDef.GetBounds();
            if (clippingPath != null)
            {
                bounds = clippingPath.GetBounds();
                // A clip's bounds are at page size, so dividing by shapeScale brings them back to
                // drawing size like the block bounds.
                bounds.Scale(bounds.Basepoint, 1 / shapeScale, 1 / shapeScale);
            }
            foreach (var sc in possScales)
            {
                // in metrics we have a layoutScale for each drawing, by item, so we need to be consistent in calculations.
                // there is no page scale in metric mode, there is a layout scale for each item.

                if (Project.Project.Instance.Units.IsImperial)
                {
                    int num, denom;
                    var d = ParseArchScale(sc, out num, out denom);
                    if (num > 0)
                    {
                        d /= scaleFrom;
                        double sz = d * bounds.Width;
                        // Scales that give the same width share one key and the later one wins,
                        // e.g. a zero-width drawing leaves a single entry.
                        snapDict[sz] = sc;
                    }
                }
                else { 
                    int desired = 1;
                    int.TryParse(sc, out desired);
                    double sz = 1.0/ desired * bounds.Width * Units.ConvertTo(1.0, Project.Project.Instance.Units.LayoutUnits, Project.Project.Instance.Units.PageUnits);
                    snapDict[sz] = sc;
                }
            }

            return snapDict;
        }

        public bool CornerDragged(OpenGLDesigner.Commands.PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            Vector3 mouse = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            // Corners 0 and 3 are left ones and 2 and 3 are top ones. A left drag measures from
            // corner 1's X and a right drag from corner 0's X, giving the proposed width.
            bool left = command.selectedCorner == 0 || command.selectedCorner == 3;
            bool top = command.selectedCorner >= 2;
            double dragSz = 0.0;
            if (left)
            {
                dragSz = command.Corners[1].X - mouse.X;
            }
            else
            {
                dragSz = mouse.X - command.Corners[0].X;
            }

            //Changes based Scale when using Imperial
            //Changes based Scal when using metric
            if (useScale)
            {
                if (CornerDragSnapValues == null)
                    CornerDragSnapValues = CalculateCornerDragSnapValues(ScaleFromValue, BlockInstance?.BlockReference, BlockInstance?.ShapeScale ?? 1.0, ClippingPath);
                if (CornerDragSnapValues.Count < 1)
                    return false;
                List<double> keys = CornerDragSnapValues.Keys.ToList();
                // The metric keys were added from scale 5 to 5000, so their widths shrink.
                // Reversed in that added order, they rise like the sorted imperial keys.
                if (Project.Project.Instance.Units.IsImperial)
                    keys.Sort();
                else
                    keys.Reverse();
                // Picks the largest snap width not above the dragged width, falling back to the
                // smallest; e.g. widths 30, 60, 120 and a drag of 100 give 60.
                double sizeLimit = keys[0];
                for (int i = 1; i < keys.Count; i++)
                {

                    if (dragSz < keys[i])
                    {
                        
                        break;
                    }
                    sizeLimit = keys[i];
                }
                // Imperial goes through ScaleTo so the fraction and Scale stay in step; metric
                // sets Scale to 1/N directly.
                if (Project.Project.Instance.Units.IsImperial)
                    ScaleTo = CornerDragSnapValues[sizeLimit];
                else
                {
                    double layoutScale = 1;
                    if (double.TryParse(CornerDragSnapValues[sizeLimit], out layoutScale))
                        Scale = 1 / layoutScale;

                }
                // The corner diagonally opposite the dragged one is recorded and the preview is
                // redrawn at the new scale. The item then shifts by how far that corner moved, so
                // it stays fixed on the page.
                int index = left ? (top ? 1 : 2) : (top ? 0 : 3);
                Vector3 current = command.Corners[index];
                command.FinishPreview();
                command.UpdatePreview(false, true);
                double desiredDiffX = (current.X - command.Corners[index].X);
                double desiredDiffY = (current.Y - command.Corners[index].Y);
                X += desiredDiffX;
                Y += desiredDiffY;
                if (BlockInstance != null)
                {
                    BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + desiredDiffX, BlockInstance.Basepoint.Y + desiredDiffY, BlockInstance.Basepoint.Z);
                    //offset the custom polygon
                    if (ClippingPath != null)
                    {
                        // The clip is rebuilt from shifted vertices as a new polyline with ID -1;
                        // a clip without vertices becomes an empty one.
                        List<Vector3> offsetVerts = new List<Vector3>();
                        if (ClippingPath.Vertices != null)
                        {
                            foreach (var vertex in ClippingPath.Vertices)
                            {
                                offsetVerts.Add(new Vector3(vertex.X + desiredDiffX, vertex.Y + desiredDiffY, vertex.Z));
                            }
                        }
                        Polyline offsetShape = new Polyline(-1, offsetVerts.ToArray());
                        ClippingPath = offsetShape;
                    }
                }
                return true;
            }
            else
            {
                // Free scaling follows the dragged width over the current frame width, e.g. Scale
                // 0.5, frame 10 and drag 15 give 0.75, with .0001 as the floor.
                double newScale = dragSz * Scale / (command.Corners[1].X - command.Corners[0].X);
                if (newScale < .0001)
                    newScale = .0001;
                
                // avoid spurious refreshes where drawing isn't actually going to change
                if (newScale != Scale)
                {
                    Scale = newScale;
                    int index = left ? (top ? 1 : 2) : (top ? 0 : 3);
                    Vector3 current = command.Corners[index];
                    command.FinishPreview();
                    command.UpdatePreview(false, true);
                    double desiredDiffX = (current.X - command.Corners[index].X);
                    double desiredDiffY = (current.Y - command.Corners[index].Y);
                    X += desiredDiffX;
                    Y += desiredDiffY;
                    if (BlockInstance != null)
                    {
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + desiredDiffX, BlockInstance.Basepoint.Y + desiredDiffY, BlockInstance.Basepoint.Z);

                        // The clip shifts with the block so it stays over the same part of the
                        // drawing.
                        if (ClippingPath != null)
                        {
                            List<Vector3> offsetVerts = new List<Vector3>();
                            if (ClippingPath.Vertices != null)
                            {
                                foreach (var vertex in ClippingPath.Vertices)
                                {
                                    offsetVerts.Add(new Vector3(vertex.X + desiredDiffX, vertex.Y + desiredDiffY, vertex.Z));
                                }
                            }
                            Polyline offsetShape = new Polyline(-1, offsetVerts.ToArray());
                            ClippingPath = offsetShape;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        public double MinWidth()
        {
            // Returns the smallest snap width, filling the cache first if needed. It returns 0
            // when no table can be built, e.g. with no block or a non-positive ScaleFromValue.
            if (CornerDragSnapValues == null)
                CornerDragSnapValues = CalculateCornerDragSnapValues(ScaleFromValue, BlockInstance?.BlockReference, BlockInstance?.ShapeScale ?? 1.0, ClippingPath);

            if (CornerDragSnapValues == null)
                return 0.0;
            if (CornerDragSnapValues.Count < 1)
                return 0.0;
            double min = double.MaxValue;
            foreach (var sz in CornerDragSnapValues.Keys)
            {
                if (sz < min)
                    min = sz;
            }
            return min;
        }

        public void QuickUpdate()
        {
            // Runs the full Update; there is no lighter path.
            this.Update();
        }
    }
}
