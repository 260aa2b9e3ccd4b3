/*
 * Places a pathway assembly: each click drops rows of products taken from a PathwayController,
 * framed by a border and titled with the assembly catalog name. One routine, CreateBlock, builds
 * both the mouse-following preview (loose entities in the preview color) and the committed
 * entities (created through the entity manager). Start enters the first step and wraps the preview
 * in a block definition. HandleMouseMove shows an instance of that definition at the cursor, and
 * each completed basepoint step commits one assembly with undo and redo. Right-click, Cancel and
 * Execute all end the command and report how many assemblies were placed.
 */
using IXRARIX.OpenGLDesigner;
using BaseDisplayEntity = IXRARIX.BaseDesigner.BaseDesigner;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common = IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using System.Drawing.Drawing2D;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using IXRARIX.OpenGLDesigner.Commands;
using Information = IXRARIX.BaseDesigner.Information;
using BaseDesigner = IXRARIX.BaseDesigner.BaseDesigner;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner.Commands
{
    [DisplayName("Place Pathway")]
    public class PlacePathway : baseOpenGLCommand
    {
        public PlacePathway(IXRARIX.OpenGLDesigner.OpenGLDesigner designer)
            : base(designer)
        {
            _id = 1;
            _name = "PlacePathway";
            _shortcutKey = "";
            StatusBarName = "Place Pathway";

            // An End button is shown; right-click finishes the command through HandleMouseUp
            // instead of restarting it.
            this.showEndButton = true;
            this.CanBeRepeatedWithRightClick = false;

            // Defaults for committed labels and border: aColor applies only to committed entities,
            // while aLineStyle is used for the border in both preview and placement.
            this.aColor = Color.Magenta;
            this.aLineStyle = new LineStyle(2, LineStyle.openGLStyles.DASHED | LineStyle.openGLStyles.DOT);

            DefineSteps();
        }

        /// <summary>
        /// Supplies the enclosure, faceplate and product lists; CreateBlock dereferences it on
        /// every preview and placement, so it must be set before Start.
        /// </summary>
        [Browsable(false)]
        public PathwayController pathwayController { get; set; }

        [Browsable(true), DisplayName("Color"), Description("Color")]
        public Color aColor { get; set; }

        [Browsable(true), DisplayName("Line Style")]
        public LineStyle aLineStyle { get; set; }

        /// <summary>
        /// The repeat step loops back to the basepoint step, so several assemblies can be placed in
        /// one run.
        /// </summary>
        RepeatStep repeat;
        BasepointStep basepoint;

        /// <summary>
        /// Preview block definition built in Start from previewEntities; HandleMouseMove shows
        /// instances of it by its ID.
        /// </summary>
        protected BlockDefinition blockDef;
        /// <summary>
        /// Counts the assemblies committed in this run; Execute uses it to choose between a
        /// finished and a canceled status.
        /// </summary>
        protected int placedCount;
        /// <summary>
        /// Set by AddBlockRow when a product block cannot be made during a real placement, and
        /// cleared before each placement in StepCompleted.
        /// </summary>
        private bool placementFailed;

        private void DefineSteps()
        {
            //define all steps
            basepoint = new BasepointStep(this, StatusTypes.InProcess, String.Format("{0} - Left-click to place Product", this.StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, StatusTypes.InProcess, String.Format("{0} - Left-click to place additional Products or right-click to complete", this.StatusBarName), "GetBasepoint", 1);


            //add them to the command
            steps = new List<OperationStep> { basepoint, repeat };
        }

        protected override void StepCompleted()
        {
            try
            {

                // The undo snapshot is taken before any entity is created, so undo returns the
                // drawing to its state before this placement.
                undoRedo.CreateUndo(null);

                placementFailed = false;
                // The committed assembly is built 10 units above the picked base point in Z.
                List<Entity> ents = CreateBlock(basepoint.Location + new Vector3(0, 0, 10), false);
                if (placementFailed)
                {
                    // The rows made before the failure are taken out again, so no part of the
                    // assembly stays in the drawing.
                    designer.EntManager.RemoveEntities(ents);
                    return;
                }


                // The new entities become the selection, which is what CreateRedo records.
                selectedEntities.Clear();
                foreach (Entity ent in ents)
                {
                    selectedEntities.Add(ent);
                }

                OGdesigner.SceneAdd(ents, true);

                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);

                OGdesigner.Draw();
                designer.UI.RaiseDesignerPropsChanged(designer);

                // Reached only when the placement did not fail, so the count covers committed
                // assemblies only.
                placedCount++;
            }
            catch (Exception ex)
            {
                // Any exception during the commit is reported, and the command ends through
                // Cancel, which calls Execute.
                designer.UI.HandleError("Unable to commit place step", ex, "Commit Step");
                Cancel();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes the command at once instead of being passed on to the step
            // handling.
            if (e.Button == MouseButtons.Right)
                return Execute();
            else
                return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Display block built from previewEntities. CreateBlock sets it back to null each time it
        /// builds an assembly, so the next mouse move rebuilds it and adds it to the preview again.
        /// </summary>
        protected Display.Entities.Block baseBlock;

        protected BlockInsert preview;
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Each move starts a new preview frame and places the assembly at the picked point
            // again.
            OGdesigner.PreviewStartFrame();

            //get the point data
            IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData data = OGdesigner.PickGetPointData(e.X, e.Y);

            base.PickPointDisplay(data);

            // Preview entities are normally built in Start; this builds them if a move arrives
            // first.
            if (previewEntities == null)
                CreatePreviewEntities();

            if ((baseBlock == null))
            {
                List<Display.Entities.Entity> entities = IXRARIX.OpenGLDesigner.OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = entities.FirstOrDefault() as Display.Entities.Block;
                this.OGdesigner.PreviewAdd(baseBlock);
            }

            if ((blockDef != null) && (baseBlock != null))
            {
                // The previous instance is deleted by blockDef.ID, and a BlockInstance referring
                // to that ID is then added at the picked point.
                OGdesigner.PreviewDelete(blockDef.ID);
                Vector3 basept = data.Point;
                Display.Math.Vector3 p = new Display.Math.Vector3(basept.X, basept.Y, basept.Z);
                Display.Entities.BlockInstance preview = new Display.Entities.BlockInstance(blockDef.ID, new Display.Entities.Data.Plane(p), this.baseBlock.AppId);
                this.OGdesigner.PreviewAdd(preview);

            }

            OGdesigner.Draw();

            // The status shows the displacement from the last basepoint location to the cursor.
            RaiseCommandStatusChanged(StatusTypes.InProcess, String.Format("{1} - Left-click end point for array - Displacement: {0}", (OGdesigner.ConvertPixelLocTo3D(e.X, e.Y) - basepoint.Location), this.StatusBarName));

            return true;
        }


        /// <summary>
        /// Builds the assembly as a list of entities at location. Rows are stacked downward by
        /// AddBlockRow through the shared yOffset, and a border and title are then framed around
        /// their combined bounds. If Enclosure and Faceplate are both null, the list stays empty.
        /// If a real placement fails, the rows made so far are returned without a border or title,
        /// so the caller can remove them.
        /// </summary>
        private List<Entity> CreateBlock(Vector3 location, bool isPreview)
        {
            List<Entity> ents = new List<Entity>();

            // create master rectangle with products and labels
            if ((pathwayController.Enclosure != null) || (pathwayController.Faceplate != null))
            {
                // Create enclosure, power supplies and rails
                double yOffset = 0;
                baseBlock = null;

                // Enclosure rows come in a fixed order: enclosure, power supplies, three rails,
                // top of door, bottom of door. An empty list adds no row.
                if (pathwayController.Enclosure != null)
                {
                    // create enclosure row
                    AddBlockRow(location, pathwayController.Enclosure, ents, isPreview, "Enclosure:", ref yOffset);
                    
                    //create power supply row
                    AddBlockRow(location, pathwayController.PowerSupplies, ents, isPreview, "Power Supplies:", ref yOffset);

                    //create patchpanel rail rows
                    AddBlockRow(location, pathwayController.Rail1Prods, ents, isPreview, "Rail 1:", ref yOffset);
                    AddBlockRow(location, pathwayController.Rail2Prods, ents, isPreview, "Rail 2:", ref yOffset);
                    AddBlockRow(location, pathwayController.Rail3Prods, ents, isPreview, "Rail 3:", ref yOffset);

                    //create door rows
                    AddBlockRow(location, pathwayController.DoorTopProds, ents, isPreview, "Door, Top:", ref yOffset);
                    AddBlockRow(location, pathwayController.DoorBottomProds, ents, isPreview, "Door, Bottom:", ref yOffset);
                }

                //create faceplate inserts rows
                if (pathwayController.Faceplate != null)
                {
                    
                    // create faceplate rows
                    string fpHeading = String.IsNullOrEmpty(pathwayController.FaceplateColor) ? "Faceplate:" : pathwayController.FaceplateColor + " Faceplate:";
                    // The single faceplate is wrapped in a list, so it is laid out as a
                    // one-product row.
                    AddBlockRow(location, new List<IXRARIX.BaseDesigner.Information.Product>() { pathwayController.Faceplate }, ents, isPreview, fpHeading, ref yOffset);
 
                    AddBlockRow(location, pathwayController.StationInserts, ents, isPreview, "Inserts:", ref yOffset);

                }


                if (placementFailed)
                    return ents;

                // Create Rectangle around everything
                BlockDefinition blockDef2 = new BlockDefinition(OGdesigner.PreviewId() + 1, ents.ToArray());
                Rectangle boxBounds = blockDef2.GetBounds(false);
                IXRARIX.BaseDesigner.Drawing.Text txt = new IXRARIX.BaseDesigner.Drawing.Text(OGdesigner.PreviewId(), pathwayController.AssemblyCatalog);
                txt.Font = new Font(txt.Font.FontFamily, designer.EntManager.ProductLabelHeight);

                Rectangle textBounds = new BlockDefinition(-1, new Entity[] { txt }).GetBounds(false);

                // The title is offset from the box basepoint by minus half the text width in X and
                // by half the box length plus the text length plus 1 in Y. For example, a box 20
                // long and a title 8 wide and 2 long give an offset of (-4, 13).
                Vector3 txtLoc = boxBounds.Basepoint + new Vector3(-textBounds.Width / 2, ((boxBounds.Length / 2) + textBounds.Length + 1), 0);

                if (isPreview)
                {
                    // The border is 1 unit larger than the content bounds in both width and
                    // length.
                    Rectangle border = new Rectangle(this.OGdesigner.PreviewId(), boxBounds.Basepoint, boxBounds.Width + 1, boxBounds.Length + 1);

                    border.Color = previewColor;
                    border.Style = aLineStyle;
                    ents.Add(border);

                    txt.Basepoint = txtLoc; 
                    ents.Add(txt);

                }
                else
                {
                    Rectangle border = designer.EntManager.CreateRectangle(boxBounds.Basepoint, boxBounds.Width + 1, boxBounds.Length + 1, aColor, aLineStyle);
                    ents.Add(border);


                    IXRARIX.BaseDesigner.Drawing.Text txtEnt = designer.EntManager.CreateText(txtLoc, txt.Content, aColor, null);
                    txtEnt.Font = new Font(txtEnt.Font.FontFamily, designer.EntManager.ProductLabelHeight);
                    ents.Add(txtEnt);

                    // The committed border and title are registered as a product group boundary
                    // under the catalog text, and the group lookup is flagged for refresh.
                    Project.Project.Instance.ProdGroupManager.AddNewBoundary(border, txtEnt, txt.Content, designer.DesignerID);
                    Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                }
            }

            return ents;
        }

        /// <summary>
        /// Lays out one labeled row of products from left to right and moves yOffset down past it.
        /// Each product's block comes from the sensor pattern manager. A null block shows a
        /// warning, sets placementFailed for real placements and calls Cancel, which ends the
        /// command. A row with no usable block adds nothing and leaves yOffset unchanged.
        /// </summary>
        private void AddBlockRow(Vector3 location, List<Information.Product> products, List<Entity> ents, bool isPreview, string labelTxt, ref double yOffset)
        {

            bool canCombine = false;
            List<BlockDefinition> rowProds = new List<BlockDefinition>();
            // Maps each block back to its product, so the committed insert uses the matching
            // product.
            Dictionary<BlockDefinition, IXRARIX.BaseDesigner.Information.Product> rowProds2Prods = new Dictionary<BlockDefinition, IXRARIX.BaseDesigner.Information.Product>();
            foreach (Information.Product product in products)
            {
                ProductInsert pathwayProduct = new ProductInsert(-1, product.ID, location, new BlockDefinition(-1));
                BlockDefinition block = this.OGdesigner.EntManager.SensorPatternMgr.GetBlock(product, pathwayProduct, out canCombine, false,false);

                if (block == null)
                {
                    this.designer.UI.ShowNotificationBar("Unable to draw product preview", IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning);
                    if (!isPreview)
                        placementFailed = true;
                    this.Cancel();
                }
                else
                {
                    rowProds2Prods[block] = product;
                    rowProds.Add(block);
                }
            }

            if (rowProds.Count() > 0)
            {

                // Moving down half the tallest block puts yOffset on the row's center line; the
                // other half is subtracted after the row, so the next row starts below this one.
                yOffset -= rowProds.Max(x => x.GetBounds(false).Length) / 2;  // start with hight offset so the next offset gets it to basline

                // A gap is then added: 1 when yOffset is exactly 1, otherwise 0.5. In a first row
                // whose tallest block is 4, yOffset goes 0 to -2, to -2.5 for the row, and to -4.5
                // after it.
                if (yOffset == 1 )
                    yOffset -= 1;
                else
                    yOffset -= .5; // add a little more offset for each new row.

                // xStart begins at the first block's left side: minus half its width plus its
                // basepoint X.
                double xStart = -(rowProds.First().GetBounds(false).Width / 2) + rowProds.First().GetBounds(false).Basepoint.X;

                // Create the row header labels

                Text txt = new Text(this.OGdesigner.PreviewId(), labelTxt);
                txt.Font = new System.Drawing.Font(txt.Font.FontFamily, designer.EntManager.ProductLabelHeight / 2);

                Rectangle txtBounds = new BlockDefinition(-1, new Entity[] { txt }).GetBounds(false);

                // The label sits left of xStart by its width plus 0.25, raised by half its length,
                // at half the product label height.
                Vector3 txtLoc = location + new Vector3(xStart - (txtBounds.Width + .25), yOffset + txtBounds.Length / 2, 0);
                if (isPreview)
                {
                    txt.Basepoint = txtLoc;
                    ents.Add(txt);
                }
                else
                {
                    IXRARIX.BaseDesigner.Drawing.Text txtEnt = designer.EntManager.CreateText(txtLoc, labelTxt, aColor, null);
                    txtEnt.Font = new Font(txtEnt.Font.FontFamily, designer.EntManager.ProductLabelHeight / 2);
                    ents.Add(txtEnt);
                }

                //create row products going down
                foreach (BlockDefinition block in rowProds)
                {
                    // Each block moves xStart by half its width minus its basepoint X before
                    // placement, and by half its width plus its basepoint X plus 1 after. This
                    // leaves a gap of 1 between blocks. For widths 4 and 6 with basepoint X 0,
                    // xStart goes -2, 0 (placed), 3, 6 (placed), 10.
                    xStart += (block.GetBounds(false).Width / 2) - block.GetBounds(false).Basepoint.X;

                    if (isPreview)
                    {
                        
                        // Preview inserts leave out location, since CreatePreviewEntities always
                        // builds the preview at the origin.
                        BlockInsert blockIns = new BlockInsert(this.OGdesigner.PreviewId() + 1, new Vector3(xStart, yOffset, 0), block);
                        blockIns.Color = previewColor;
                        ents.Add(blockIns);

                        txt.Basepoint = txtLoc;
                        ents.Add(txt);

                    }
                    else
                    {
                        Vector3 placementLoc = location + new Vector3(xStart, yOffset, 0);
                        // A product that cannot be added is reported as a warning and skipped;
                        // xStart still advances, so its slot in the row stays empty.
                        try
                        {
                            IXRARIX.BaseDesigner.Drawing.ProductInsert piEnt = this.OGdesigner.EntManager.AddProductLocation(placementLoc, rowProds2Prods[block], null, true);

                            ents.Add(piEnt);
                        }
                        catch (Exception)
                        {
                            this.designer.UI.ShowNotificationBar("Unable add product", IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning);
                        }
                    }
                    xStart += (block.GetBounds(false).Width / 2) + block.GetBounds(false).Basepoint.X + 1;
                }

                yOffset -= rowProds.Max(x => x.GetBounds(false).Length) / 2;
            }
        }

        public override void CreatePreviewEntities()
        {
            // The preview is always built at the origin; HandleMouseMove moves it by placing an
            // instance at the cursor.
            previewEntities = CreateBlock(new Vector3(), true).ToArray();
        }

        /// <summary>
        /// Order matters: the first step begins, and then the preview entities are built and
        /// wrapped in blockDef, which HandleMouseMove needs before it can show an instance.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Initialized, String.Format("{0} - Command Started", StatusBarName));
            OGdesigner.FocusGLControl();

            //enter first step
            currentStep = steps[stepID];
            currentStep.Begin();

            CreatePreviewEntities();

            blockDef = new BlockDefinition(this.OGdesigner.PreviewId(), previewEntities);

        }

        /// <summary>
        /// Cancel discards nothing: it finishes the command like Execute, so assemblies already
        /// placed stay in the drawing.
        /// </summary>
        public override void Cancel()
        {
            Execute();
        }

        public override bool Execute()
        {

            // Ends the preview and clears the selection before reporting either the count placed
            // or a cancel when none were placed.
            OGdesigner.PreviewEnd();

            OGdesigner.SelectedClear();

            if (placedCount > 0)
                RaiseCommandStatusChanged(StatusTypes.CommandFinished, String.Format("{2} - {0} {1} placed", placedCount, pathwayController.AssemblyCatalog, this.StatusBarName));
            else
                RaiseCommandStatusChanged(StatusTypes.CommandCanceled, String.Format("{0} - No Products placed", StatusBarName));

            OGdesigner.Draw();
            Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();
            // Flags the riser manager for regeneration and the product group lookup for refresh,
            // even when nothing was placed.
            Project.Project.Instance.RiserManager.regenerationRequired = true; 
            Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;

            return true;
        }
    }
}
