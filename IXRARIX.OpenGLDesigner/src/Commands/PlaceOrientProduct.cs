/*
 * Runs an interactive command that places product symbols in the OpenGL designer, either with one
 * click each or with a second click that sets their rotation. Mouse and key handlers drive three
 * steps (basepoint, orient, repeat). StepCompleted turns a finished pick into a preview insert
 * held in Placed, and CommitStep turns Placed into real product locations with undo/redo, tags,
 * room-based height and a scene refresh. While the cursor moves, a preview block instance follows
 * it, along with either a preview wire to connectToOther or a check for a wire to join. Execute
 * ends the command, commits anything still pending and can start SmartConnect to wire the new
 * product to connectToOther.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static IXRARIX.BaseDesigner.Drawing.LineStyle;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Product")]
    public class PlaceOrientProduct : PlaceProduct
    {
        /// <summary>
        /// Describes a wire between two products as its end inserts plus optional hint points;
        /// CreateWire reads only start, end and hints.
        /// </summary>
        public class CustomSpline
        {
            public ProductInsert start;
            public ProductInsert end;
            /// <summary>
            /// Intermediate points the wire should pass near. An empty list gives a single bowed
            /// curve; one hint picks which side the bow goes to; two or more become knots.
            /// </summary>
            public List<Vector3> hints;
            public Spline Wire;
            public CustomSpline(ProductInsert start, ProductInsert end, List<Vector3> hints)
            {
                this.start = start;
                this.end = end; 
                // Hints are copied into a new list, so later changes to the caller's list do not
                // affect this spline.
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
            /// <summary>
            /// Wraps bare points in placeholder inserts with -1 ids and an empty -1 block, so
            /// CreateWire can read Basepoint the same way for products and free points.
            /// </summary>
            public CustomSpline(Vector3 start, Vector3 end, List<Vector3> hints)
            {
                this.start = new ProductInsert(-1, -1, start, new BlockDefinition(-1));
                this.end = new ProductInsert(-1, -1, end, new BlockDefinition(-1));
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
        }

        /// <summary>
        /// Preview id of the wire drawn towards connectToOther; -1 means no wire preview is on
        /// screen.
        /// </summary>
        int previewWireID = -1;
        /// <summary>
        /// Pick points shown while orienting. HandleMouseMove adds them to the view and every
        /// commit clears them.
        /// </summary>
        List<OpenGLDesigner.PickPointData> pickData = new List<OpenGLDesigner.PickPointData>();
        /// <summary>
        /// Screen position of the latest mouse move, copied into basepointScreenCoord after a
        /// bracket-key rotation.
        /// </summary>
        private Vector3 lastScreenLocation;
        /// <summary>
        /// Id of the first entity under the cursor at the basepoint click, or 0. StepCompleted uses
        /// it once to add an edge-aligned orientation snap, then resets it to 0.
        /// </summary>
        private int basepointPickEntityID;
        private BasepointStep orient;
        private RepeatStep repeat;
        /// <summary>
        /// Screen position of the basepoint click. The cursor must move more than 10 pixels from it
        /// before the orientation follows the mouse.
        /// </summary>
        private Vector3 basepointScreenCoord;
        /// <summary>
        /// Set after a Ctrl toggle and cleared on any key-up, so a held key's auto-repeat KeyDown
        /// events do not toggle the mode again.
        /// </summary>
        private bool suppressKeyDownEvent;
        private bool isNewProduct;
        /// <summary>
        /// Counts successful commits only; it drives the label handling in CommitStep and the
        /// completion message in Execute.
        /// </summary>
        protected int placedCount;
        /// <summary>
        /// When set, the command ends after the first commit instead of moving on to the repeat
        /// step.
        /// </summary>
        public bool onlyPlaceOnce;
        /// <summary>
        /// Product the new one should be wired to. While it is set, the mouse move draws a preview
        /// wire from it, and the wire-join check after a commit is skipped.
        /// </summary>
        public ProductInsert connectToOther;
        /// <summary>
        /// Flipped by the space bar. It sends the bow of the preview wire, and of the SmartConnect
        /// wire started on Execute, to the other side.
        /// </summary>
        private bool wireDirection;
        private MouseEventArgs lastMouseMoveArgs;
        /// <summary>
        /// Name that overrides the automatic bridge, gateway, radio and DC hub tags in CommitStep.
        /// </summary>
        public string placedTag;
        /// <summary>
        /// Helper that finds a wire to join the placed product to, both while the cursor moves
        /// (preview) and after a commit (final).
        /// </summary>
        private PlaceProductOnWire joinToWire;
        public PlaceOrientProduct(OpenGLDesigner designer) : base(designer)
        {
            _id = 56;
            _name = "PlaceOrient";
            _shortcutKey = "po";
            StatusBarName = "PLACE AND ORIENT";
            showEndButton = true;

            // Steps must exist before Start runs, because Start indexes steps with stepID.
            DefineSteps();
            Placed = new List<ProductInsert>();
            isNewProduct = false;
            joinToWire = new PlaceProductOnWire(designer);
        }

        // Indexes of the steps in the list DefineSteps builds.
        const int BasepointStepId = 0;
        /// <summary>
        /// Index 1 is the orient step, which has no constant and is reached through the orient
        /// field.
        /// </summary>
        const int RepeatStepId = 2;

        /// <summary>
        /// Builds the step list in the order the indexes above expect. Orient is a second point
        /// pick whose position is turned into an angle rather than a location.
        /// </summary>
        private void DefineSteps()
        {
            basepoint = new BasepointStep(this, StatusTypes.Active, string.Format("{0} - Left-click to place Product", StatusBarName), "GetBasepoint");
            orient = new BasepointStep(this, StatusTypes.Active, string.Format("{0} - Left-click to select orientation", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, StatusTypes.Active, string.Format("{1} - Left-click to place additional Products or right-click to complete", Label, StatusBarName), "repeat", 2);
            steps = new List<OperationStep> { basepoint, orient, repeat };
        }

        /// <summary>
        /// Called when a step finishes. With DoOrient, a product is committed only after both the
        /// basepoint and orient picks; without it, each basepoint pick commits at once and the
        /// command jumps to the repeat step.
        /// </summary>
        protected override void StepCompleted()
        {
            if (DoOrient)
            {
                if (basepoint.Complete)
                {
                    //prevent overlapping blocks when right click complete initial block
                    if (previousLocations.Contains(basepoint.Location))
                    {
                        basepoint.Complete = false;
                        currentStep = steps[BasepointStepId];
                        stepID = BasepointStepId;
                        return;
                    }
                    // The basepoint becomes a snap target for the orient pick, so the cursor can
                    // snap back onto it.
                    orient.ReferencePoints.Add(basepoint.Location);
                    if (basepointPickEntityID != 0)
                    {
                        var tempEnt = designer.EntManager.GetEntity(basepointPickEntityID);
                        if (tempEnt is Polyline)
                        {
                            Polyline tempPolyline = (Polyline)tempEnt;
                            // Adds a snap point one unit from the basepoint, perpendicular to the
                            // picked entity's first edge. For an edge along (1,0) from a basepoint
                            // at (5,5), the point is (5,6), which points the product away from the
                            // edge.
                            Vector3 vec = tempPolyline.Vertices[1] - tempPolyline.Vertices[0];
                            if (vec.Magnitude != 0)
                            {
                                vec.Normalize();
                                orient.ReferencePoints.Add(new Vector3(-vec.Y, vec.X, 0) + basepoint.Location);
                            }
                        }
                        else if (tempEnt is IXRARIX.BaseDesigner.Drawing.Rectangle)
                        {
                            var verts = ((IXRARIX.BaseDesigner.Drawing.Rectangle)tempEnt).GetVertices();
                            Vector3 vec = verts[1] - verts[0];
                            if (vec.Magnitude != 0)
                            {
                                vec.Normalize();
                                orient.ReferencePoints.Add(new Vector3(-vec.Y, vec.X, 0) + basepoint.Location);
                            }
                        }
                        // Reset so the edge snap is used only for the pick that hit the entity.
                        basepointPickEntityID = 0;
                    }
                }
                // Both picks are done: build the insert at the basepoint's XY and the mounting
                // height, commit it, then prepare for the next product.
                if (basepoint.Complete && orient.Complete)
                {
                    preview = new ProductInsert(OGdesigner.PreviewId(), product.ID,
                    new Vector3(basepoint.Location.X, basepoint.Location.Y, MountingHeight), blockDef);
                    preview.Color = previewColor;
                    Placed.Add(preview);
                    previousLocations.Add(preview.Basepoint);
                    preview.Orientation = Orientation;
                    //Undo/Redo, add entity to scene, etc.
                    CommitStep();
                    // Earlier placements become snap targets for later basepoint picks, and the
                    // orient snaps belonging to this product are cleared.
                    basepoint.ReferencePoints.Add(basepoint.Location);
                    orient.ReferencePoints.Clear();
                    pickData.Clear();

                    if (onlyPlaceOnce)
                    {
                        Execute();
                        return;
                    }
                }
            }
            else //single click
            {
                if (basepoint.Complete)
                {
                    //prevent overlapping blocks when right click complete initial block
                    if (previousLocations.Contains(basepoint.Location))
                    {
                        basepoint.Complete = false;
                        currentStep = steps[BasepointStepId];
                        stepID = BasepointStepId;
                        return;
                    }
                    // If Start could not produce a block, one is fetched here from the sensor
                    // pattern manager using a throwaway insert at the origin.
                    if (blockDef == null)
                    {
                        bool isNew;
                        var tempInsert = new ProductInsert(ModelViewManager.IncrementCurrentFilter(), product.ID, new Vector3(0, 0, MountingHeight), new BlockDefinition(-1));
                        blockDef = designer.EntManager.SensorPatternMgr.GetBlock(product, tempInsert, out isNew, ShowSensorPattern, false);
                    }

                    preview = new ProductInsert(OGdesigner.PreviewId(), product.ID,
                        new Vector3(basepoint.Location.X, basepoint.Location.Y, MountingHeight), blockDef);
                    preview.Color = previewColor;
                    Placed.Add(preview);
                    previousLocations.Add(preview.Basepoint);
                    preview.Orientation = Orientation;
                    //Undo/Redo, add entity to scene, etc.
                    CommitStep();
                    basepoint.ReferencePoints.Add(basepoint.Location);
                    orient.ReferencePoints.Clear();
                    pickData.Clear();
                    // Moves to the repeat step, so the next left-click places another product.
                    stepID = RepeatStepId;
                    if (onlyPlaceOnce)
                    {
                        Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Turns every pending insert in Placed into a real product location inside one undo/redo
        /// record, then refreshes the tags, patterns, rooms and view. Placed is empty afterwards.
        /// </summary>
        private void CommitStep()
        {
            try
            {
                undoRedo.CreateUndo(null);

                List<Entity> createdEntities = new List<Entity>();

                // Runs when the product's label has changed since Start recorded intialLabel. The
                // first placement of a new product only puts the label back; in every other case a
                // new schedule item is created from the product, given that label, and gets its
                // own stored block added to the scene.
                if (product.Label != intialLabel)
                {
                    if (isNewProduct && placedCount == 0)
                    {//The first one placed doesnt need a label change
                        product.Label = intialLabel;
                    }
                    else
                    {//Its not the first 1 placed, so add new label
                        product = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(product);
                        product.Label = intialLabel;
                        blockDef = designer.EntManager.CreateAndStoreProductBlock(product, true);
                        OGdesigner.SceneAdd(new Entity[] { blockDef }, true);
                        intialLabel = product.Label;
                    }
                }

                foreach (var p in Placed)
                {
                    // The symbol count is taken before and after adding the location, so a change
                    // shows that a new symbol block was created. That block is then added to
                    // createdEntities and reused as blockDef.
                    int symCount = designer.EntManager.GetProductSymbols().Count();
                    var returned = designer.EntManager.AddProductLocation(
                        location: p.Basepoint,
                        product: product,
                        orientation: Orientation,
                        overrideBlock: null,
                        true);
                    // A height that differs from the project ceiling height is marked as
                    // user-changed. Otherwise the height is recalculated from the smallest room
                    // containing the insert.
                    if (returned.Basepoint.Z != Project.Project.Instance.Properties.ProjectCeilingHeight)
                    {
                        returned.UserChangedHeight = true;
                    }
                    else
                    {
                        returned.UpdateHeight(designer.EntManager.GetSmallestContainingRoom(returned));
                    }

                    if (symCount != designer.EntManager.GetProductSymbols().Count())
                    {
                        createdEntities.Add(returned.BlockReference);
                        blockDef = returned.BlockReference;
                    }
                    // Tag order: an explicit placedTag wins, then bridges, then gateways whose
                    // catalog starts with "necy" (case-insensitive), then radios and DC hubs. Each
                    // takes the next tag from the schedule, and when tags are shown the symbol is
                    // flagged and refreshed.
                    if (placedTag != null)
                    {
                        returned.Name = placedTag;
                        if (designer.EntManager.ShowProductTags)
                        {
                            returned.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }
                    else if (product.IsBridge())
                    {
                        returned.Name = Project.Project.Instance.ProductSchedule.GetNextBridgeTag();
                        if (designer.EntManager.ShowProductTags)
                        {
                            returned.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }
                    else if (product.IsGateway() && product.Catalog != null)
                    {
                        if (product.Catalog.ToLower().StartsWith("necy"))
                        {
                            returned.Name = Project.Project.Instance.ProductSchedule.GetNextGatewayTag();
                            if (designer.EntManager.ShowProductTags)
                            {
                                returned.refreshSymbol = true;
                                designer.EntManager.CheckProductsForRefreshFlag();
                            }
                        }
                    }
                    else if (product.IsRadio())
                    {
                        ((BlockInsert)returned).Name = Project.Project.Instance.ProductSchedule.GetNexRadioTag();
                        if (designer.EntManager.ShowProductTags)
                        {
                            returned.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }
                    else if (product.IsDCHub())
                    {
                        ((BlockInsert)returned).Name = Project.Project.Instance.ProductSchedule.GetNextDCHubTag();
                        if (designer.EntManager.ShowProductTags)
                        {
                            returned.refreshSymbol = true;
                            designer.EntManager.CheckProductsForRefreshFlag();
                        }
                    }

                    createdEntities.Add(returned);
                }

                // Sensor patterns, selection, scene and redo all use the same createdEntities, so
                // the undo item undoes exactly what was added.
                designer.EntManager.SensorPatternMgr.UpdatePatterns(createdEntities, false);

                selectedEntities = createdEntities.ToHashSet();
                OGdesigner.SceneAdd(selectedEntities, true);
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();

                Placed.Clear();
                designer.EntManager.RaiseProductsUpdated(createdEntities.OfType<ProductInsert>().ToList());
                // In the default view, the rooms holding the new products are removed and re-added
                // so they redraw with the new contents.
                if (designer.ViewManager != null && designer.ViewManager.ActiveView == Scenes.Default)
                {
                    HashSet<Entity> rooms = new HashSet<Entity>();
                    foreach (var temp in createdEntities.OfType<ProductInsert>())
                    {
                        var tempRoom = designer.EntManager.GetSmallestContainingRoom(temp);
                        if (tempRoom != null)
                            rooms.Add(tempRoom);
                    }
                    OGdesigner.SceneRemove(rooms);
                    OGdesigner.SceneAdd(rooms, true);
                }
                

                // Tries to attach the committed product to a nearby wire. On success the cursor
                // preview is torn down and rebuilt on the next mouse move.
                if (connectToOther == null && joinToWire.JoinToWire(selectedEntities, preview.Basepoint, basepoint.Location, basepoint.EventLocation, false))
                {
                    OGdesigner.PreviewEnd();
                    preview = null;
                    previewEntities = null;
                    baseBlock = null;                
                }
                // Depending on a user setting, either the whole designer is refreshed with the
                // product list or the view is just redrawn.
                if (Project.Project.Instance.settings.User.GoogleStyleUIds)
                {
                    OGdesigner.RefreshDesigner(null, designer.EntManager.Products, null);
                }
                else
                {
                    OGdesigner.Draw();
                }
                designer.UI.RaiseDesignerPropsChanged(designer);
                // Incremented only when the whole commit succeeded.
                placedCount++;
            }
            catch (Exception ex)
            {
                designer.UI.HandleError(message: "Unable to commit place and orient step", ex: ex, source: "Commit Step");
                // Any failure during commit ends the command rather than leaving it half-placed.
                // The failed inserts are dropped first, so the Execute that Cancel runs does not
                // commit them again.
                Placed.Clear();
                Cancel();
            }
        }

        /// <summary>
        /// A right-click while waiting for the orient pick accepts orientation 0 and completes that
        /// step. Any other right-click ends the command. A left-click before the basepoint is set
        /// records the click's screen position and the entity under it for StepCompleted.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            //When orient is on and set to not orient (repeat placing) right click to exit
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (basepoint.Complete && DoOrient && !orient.Complete)
                {
                    Orientation = 0;
                    orient.Complete = true;
                    NextOperationStep();
                    return true;
                }
                else
                {
                    return Execute();
                }
            }
            else if (!basepoint.Complete && e.Button == System.Windows.Forms.MouseButtons.Left)
            {//get entity location
                basepointScreenCoord = new Vector3(e.X, e.Y, 0);
                OpenGLDesigner.PickPointData pickData = OGdesigner.PickGetPointData(e.X, e.Y);
                if (pickData != null)
                {
                    if (pickData.PickEntityIDs.Count > 0)
                        basepointPickEntityID = (int)pickData.PickEntityIDs[0];
                }
            }
            // The base handler still runs for every left-click, and it is what completes the
            // active step.
            return base.HandleMouseUp(e);
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (!suppressKeyDownEvent)
            {
                // Ctrl switches between single-click and click-to-orient placement, and the
                // property panel is refreshed to show the new mode.
                if (e.KeyCode == Keys.ControlKey)
                {
                    DoOrient = !DoOrient;
                    suppressKeyDownEvent = true;
                    designer.PropertyPanel.SetCommandProperties(this);
                }
                else if(e.KeyCode == Keys.Space)
                {
                    // Replaying the last mouse move redraws the wire preview on the new side
                    // without waiting for the cursor to move.
                    wireDirection = !wireDirection;
                    if(lastMouseMoveArgs != null)
                    {
                        HandleMouseMove(lastMouseMoveArgs);
                    }
                }
                base.HandleKeyDown(e);
            }
            // Always reports the key as handled, including suppressed repeats.
            return true;
        }

        /// <summary>
        /// The bracket or arrow keys first snap the orientation to a multiple of 90 by truncation,
        /// then turn it 90 degrees. For example, 135 becomes 90 and then 180 with [ or 0 with ].
        /// For -135, truncation gives -90.
        /// </summary>
        public override bool HandleKeyUp(KeyEventArgs e)
        {
            suppressKeyDownEvent = false;
            if (e.KeyCode == Keys.OemOpenBrackets || e.KeyCode == Keys.Left)
            {
                int currentOrientation = NearestOrtho(Orientation);
                Orientation = currentOrientation + 90;
                UpdatePreview(basepoint.Complete ? basepoint.Location : lastLocation);
                // Moves the 10-pixel threshold origin to the cursor, so the key-set angle is kept
                // until the mouse moves clearly away.
                basepointScreenCoord = lastScreenLocation;
                designer.PropertyPanel.SetCommandProperties(this);
            }
            else if (e.KeyCode == Keys.OemCloseBrackets || e.KeyCode == Keys.Right)
            {
                int currentOrientation = NearestOrtho(Orientation);
                Orientation = currentOrientation - 90;
                UpdatePreview(basepoint.Complete ? basepoint.Location : lastLocation);
                basepointScreenCoord = lastScreenLocation;
                designer.PropertyPanel.SetCommandProperties(this);
            }
            // Raised on every key-up, not only for the rotation keys.
            RaiseCommandStatusChanged(
                StatusTypes.Active,
                string.Format(
                    "{1} - Left-click to select orientation: {0} or right-click to use current orientation", 
                    Orientation, 
                    StatusBarName));
            return base.HandleKeyUp(e);
        }

        /// <summary>
        /// Updates the whole cursor preview: snapped pick point, preview block at the point,
        /// orientation from the cursor once the basepoint is fixed, and either a wire preview to
        /// connectToOther or a wire-join check. lastLocation and lastScreenLocation are stored for
        /// the key handlers.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            lastMouseMoveArgs = e;
            //If for some reason no orientation is needed just complete the step
            if (((object)currentStep == orient) && !DoOrient)
            {
                Orientation = 0;
                orient.Complete = true;
                StepCompleted();
                currentStep = basepoint;
                currentStep.Begin();
                stepID = BasepointStepId;
                return false;
            }

            OGdesigner.PreviewStartFrame();
            OpenGLDesigner.PickPointData pickData = OGdesigner.PickGetPointData(e.X, e.Y, this.basepoint.ReferencePoints, null, SnapOnlyPoints);

            PickPointDisplay(pickData);

            //create preview graphic
            if (previewEntities == null)
            {
                // The preview entities and the nearby-product lookup are created only once, on the
                // first move after they are cleared.
                CreatePreviewEntities();
                NearybyProducts(pickData.Point);
            }
            // The display block is built once from the preview entities and reused; each move adds
            // only a new instance of it.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
                for (int i = 0; i < previewEntities.Length; i++)
                {
                    entities.AddRange(OpenGLDesigner.EntityConvert.toDispEntity(previewEntities[i], previewEntities[i].Color, OGdesigner.showAttributePoints));
                }
                baseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), entities);
                OGdesigner.PreviewAdd(baseBlock);
            }

            // The pick is repeated with the active step's snap set: earlier basepoints for
            // placement, or the basepoint and its edge-perpendicular point for orientation.
            if (currentStep == basepoint)
            {
                pickData = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints, null, SnapOnlyPoints);
            }
            else if (currentStep == orient)
            {
                pickData = OGdesigner.PickGetPointData(e.X, e.Y, orient.ReferencePoints);
            }

            PickPointDisplay(pickData);
            //Calculate orientation from cursor location
            if(basepoint.Complete && !orient.Complete)
            {
                var screenDist = Vector3.Distance(basepointScreenCoord, new Vector3(e.X, e.Y, 0));
                // Ignores moves within 10 screen pixels of the basepoint click, where the cursor
                // direction would give an unsteady angle.
                if (screenDist > 10)//10 screen pixels
                {
                    Orientation = GetAngle(pickData.Point, basepoint.Location);
                    RaiseCommandStatusChanged(StatusTypes.Active, string.Format("{1} - Set Orientation: {0}, right-click to use current orientation, or use [ ] keys to rotate 90 degree increments", Orientation, StatusBarName));
                    OGdesigner.PickPointAdd(this.pickData);
                    DrawCursorPickPoint(pickData, e);
                }
            }

            if(connectToOther != null)
            {
                Vector3 end = pickData.Point;
                CustomSpline customSpline = new CustomSpline(connectToOther.Basepoint, end, new List<Vector3>());
                Spline wire = CreateWire(customSpline, previewColor,
                                new LineStyle(2, openGLStyles.SOLID), true);

                // The previous wire preview is deleted before the new one is added, so only one
                // stays on screen.
                if (previewWireID > 0)
                {
                    OGdesigner.PreviewDelete(previewWireID);
                    previewWireID = -1;
                }
                if (wire != null)
                {
                    previewWireID = wire.ID;
                    OGdesigner.PreviewAdd(wire);
                }
            }
            else if(preview != null && preview.BlockReference != null && preview.BlockReference.Symbol != null)
            {//check for wire location to connect to
                joinToWire.JoinToWire(new List<Entity> { preview }, preview.Basepoint, pickData.Point, e.Location, true);
            }

            UpdatePreview(pickData.Point);

            lastLocation = pickData.Point;
            lastScreenLocation = new Vector3(e.X, e.Y, 0);
            OGdesigner.Draw();
            return true;
        }

        /// <summary>
        /// After the base class builds the preview entities, preview is set to the first
        /// ProductInsert among them, if any.
        /// </summary>
        public override void CreatePreviewEntities()
        {
            base.CreatePreviewEntities();
            foreach (var entity in previewEntities)
            {
                if (entity is ProductInsert)
                {
                    preview = entity as ProductInsert;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the display block from blockDef's symbol if no block exists yet, then replaces
        /// the previous block instance with one at the given point. Once the basepoint is fixed,
        /// the block stays at the basepoint and only rotates.
        /// </summary>
        private void UpdatePreview(Vector3 location)
        {
            if ((previewEntities != null) && (blockDef != null) && (blockDef.Symbol != null) && baseBlock == null)
            {
                List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
                for (int i = 0; i < blockDef.Symbol.Length; i++)
                {
                    entities.AddRange(OpenGLDesigner.EntityConvert.toDispEntity(blockDef.Symbol[i], blockDef.Symbol[i].Color, OGdesigner.showAttributePoints));
                }
                baseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), entities);
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                if (blockInstanceId > 0)
                    OGdesigner.PreviewDelete(blockInstanceId);

                // The cursor's XY is used at the product's mounting height, not the picked Z.
                Vector3 loc = new Vector3(location.X, location.Y, MountingHeight);

                //if the first point has been picked use that as the location
                if (basepoint.Complete)
                    loc = basepoint.Location;                

                // The rotation matrix used just below comes from preview, so its orientation is
                // updated first.
                preview.Orientation = Orientation;
                blockInstanceId = OGdesigner.PreviewId();
                Display.Entities.BlockInstance inst = new Display.Entities.BlockInstance(blockInstanceId, OpenGLDesigner.EntityConvert.toPlane(loc, preview.RotationMaxtrix), baseBlock.AppId);
                OGdesigner.PreviewAdd(inst);
            }
            OGdesigner.Draw();
        }

        /// <summary>
        /// Truncates towards zero to a multiple of 90, e.g. 269 gives 180 and -100 gives -90.
        /// </summary>
        private int NearestOrtho(double orientation)
        {
            return (int)(orientation / 90) * 90;
        }

        /// <summary>
        /// Returns the whole-degree direction from center to location in the range 0 to 360. For
        /// example, location (0,1) from center (0,0) gives vector (0,-1), atan2 of -90, and a
        /// result of 90. Location (1,0) gives 180+180 = 360.
        /// </summary>
        public override double GetAngle(Vector3 location, Vector3 center)
        {
            Vector3 vector = center - location;
            return (int)(Math.Atan2(vector.Y, vector.X) * 180 / Math.PI + 180);
        }

        /// <summary>
        /// Prepares the product's block and mounting height before the first pick and shows a busy
        /// UI while loading. Without a product, it only reports failure, but the preview entities
        /// are still created.
        /// </summary>
        public override void Start()
        {
            if (DoOrient)
            {
                this.orientation = 0;
            }
            RaiseCommandStatusChanged(StatusTypes.Packing, string.Format("{0} - Command Started", StatusBarName));

            // Resumes at the step stored in stepID, which is 0 for a fresh command.
            currentStep = steps[stepID];
            OGdesigner.FocusGLControl();

            designer.UI.ShowUIBusy(true, true);
            if (product != null)
            {
                designer.UseWaitCursor = true;
                RaiseCommandStatusChanged(StatusTypes.Active, string.Format("{0}- Loading Symbol...", StatusBarName));
                product = DetermineProduct(product);
                RaiseCommandStatusChanged(StatusTypes.Active, string.Format("{0}- Generating preview...", StatusBarName));
                MountingHeight = product.CalcMountingHeight();
                bool isNew = false;
                ProductInsert tempInsert = new ProductInsert(-1, product.ID, new Vector3(0, 0, MountingHeight), new BlockDefinition(-1));
                blockDef = designer.EntManager.SensorPatternMgr.GetBlock(product, tempInsert, out isNew, ShowSensorPattern, false);
                // A block newly made by the sensor pattern manager must be added to the scene
                // before inserts can reference it.
                if (isNew && blockDef != null)
                    OGdesigner.SceneAdd(new Entity[] { blockDef }, true);
                // Recorded as the reference label for the label checks in CommitStep.
                intialLabel = product.Label;
                designer.UseWaitCursor = false;
                designer.PropertyPanel.SetCommandProperties(this);
                currentStep.Begin();
            }
            else
                RaiseCommandStatusChanged(StatusTypes.Failed, string.Format("{0} - No product selected", StatusBarName));
            designer.UI.ShowUIBusy(false, false);
            CreatePreviewEntities();
            TurnOnSideBySide(basepoint, previousLocations);
        }

        /// <summary>
        /// Cancelling runs the same path as finishing, so products still waiting in Placed are
        /// committed.
        /// </summary>
        public override void Cancel()
        {
            joinToWire.Cancel();
            Execute();
        }

        /// <summary>
        /// Ends the command: clears the previews and selection, commits anything left in Placed,
        /// may start SmartConnect, reports how many products were placed and flags dependent
        /// managers for refresh. It always returns true.
        /// </summary>
        public override bool Execute()
        {
            joinToWire.Cancel();
            EndTimer();
            OGdesigner.PreviewEnd();
            baseBlock = null;
            OGdesigner.SelectedClear();

            if (product != null && Placed != null && Placed.Count > 0 && product.Label != null)
                CommitStep();

            // Wires connectToOther to the first committed product in the selection. SmartConnect
            // gets its own set, so clearing selectedEntities below does not affect it.
            if(onlyPlaceOnce && connectToOther != null)
            {
                foreach (var ent in selectedEntities)
                {
                    var prod = ent as ProductInsert;
                    if(prod != null)
                    {
                        new SmartConnect(designer as OpenGLDesigner) 
                        { wireDirection = wireDirection, 
                          cancelIfPreselectConnectFails = true, 
                          setWireDirectionOnStart = false,
                          selectedEntities = new HashSet<Entity>() { connectToOther, prod }
                        }.Start();
                        break;
                    }
                }
            }

            if (placedCount > 0)
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{2} - {0} {1} placed", placedCount, product.Label, StatusBarName));
            else
                RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - No Products placed", StatusBarName));
            if (product != null)
                designer.UI.RaiseDesignerPropsChanged(designer);
            if (preview != null)
            {
                // The last preview orientation is kept as the starting orientation for the next
                // use.
                Orientation = preview.Orientation;
            }
            OGdesigner.Draw();
            // updateViewManagerPanel
            Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();

            // refresher for if symbol in smart panel is different from what is currently being placed
            if (designer.SmartRoomPanel != null)
            {
                // only update if product placed is currently in selection
                if ((selectedEntities != null) && (selectedEntities.Count > 0))
                {
                    designer.SmartRoomPanel.UpdateAfterInsertPlaced(selectedEntities.FirstOrDefault(x => x is ProductInsert) as ProductInsert);
                }
                else
                {
                    designer.SmartRoomPanel.UpdateAfterInsertPlaced(null);
                }
            }

            // Flags the riser and product group data to be rebuilt after the new products.
            Project.Project.Instance.RiserManager.regenerationRequired = true;
            Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
            selectedEntities.Clear();
            basepoint.UseDefaultCursor();
            return true;
        }

        /// <summary>
        /// Builds a wire between the two ends with every Z at 0. With no hints, it bows to one
        /// side: for (0,0) to (8,0), the line is scaled by 0.75 about the midpoint (4,0) to (1,0)
        /// and (7,0), then moved 3 along the perpendicular (0,1) to give control points (1,3) and
        /// (7,3). With wireDirection set, it is moved a further -6 to (1,-3) and (7,-3).
        /// </summary>
        private Spline CreateWire(CustomSpline cs, Color wireColor, LineStyle wireStyle, bool isPreview)
        {
            if (cs.hints.Count <= 1)
            {
                Vector3 tempVec = cs.end.Basepoint - cs.start.Basepoint;
                // Ends that differ only in Z get a zero-length flat direction and return null.
                if (tempVec != new Vector3())
                {
                    tempVec.Z = 0;
                    double magsp = tempVec.Magnitude;
                    if (magsp > 0)
                    {
                        tempVec.Normalize();
                        Vector3 tempDir = new Vector3(-tempVec.Y, tempVec.X, 0);
                        Polyline tempPoly = new Polyline(-1, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint });
                        for (int i = 0; i < tempPoly.Vertices.Length; i++)
                        {
                            tempPoly.Vertices[i].Z = 0;
                        }
                        Vector3 tempPos = tempPoly.Vertices[0] + tempVec * magsp / 2;
                        // With one hint, the bow is flipped when the hint lies more than 90
                        // degrees from the perpendicular, so the curve bends towards the hint.
                        if (cs.hints.Count == 1)
                        {
                            Vector3 hintVec = cs.hints[0] - tempPos;
                            hintVec.Z = 0;
                            if (hintVec.Magnitude > 0)
                            {
                                hintVec.Normalize();
                                var tempAngle = Math.Acos(Vector3.DotProduct(hintVec, tempDir)) * (180 / 3.14);
                                if (tempAngle > 90)
                                {
                                    tempDir *= -1;
                                }
                            }
                        }
                        tempPoly.Scale(tempPos, .75, .75);
                        tempPoly.Move(tempDir * 3);
                        if(wireDirection)
                        {
                            tempPoly.Move(-2 * tempDir * 3);
                        }
                        return CreateSpline(isPreview, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint }, tempPoly.Vertices, wireColor, wireStyle);
                    }
                }
                else
                {
                    // Ends at the same point get control points 0.5 above each end in Y.
                    Vector3 offsetVec = new Vector3(0, .5, 0);
                    return CreateSpline(isPreview, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint }, new Vector3[] { cs.start.Basepoint + offsetVec, cs.end.Basepoint + offsetVec }, wireColor, wireStyle);
                }
            }
            else if (cs.hints.Count > 1)
            {
                // With two or more hints, the hints become knots between the ends and no control
                // points are given.
                List<Vector3> verts = new List<Vector3>();
                verts.Add(cs.start.Basepoint);
                verts.AddRange(cs.hints);
                verts.Add(cs.end.Basepoint);
                var tempSpline = CreateSpline(isPreview, verts.ToArray(), null, wireColor, wireStyle);
                for (int i = 0; i < tempSpline.CombinedKnotsCps.Length; i++)
                {
                    tempSpline.CombinedKnotsCps[i].Z = 0;
                }
                return tempSpline;
            }
            return null;
        }

        /// <summary>
        /// Zeroes the Z of the knot and control-point arrays in place, then makes either a
        /// preview-only spline with a preview id or a stored spline through the entity manager,
        /// both on the AP system layer. Without a colour or style, black and a 1-wide solid line
        /// are used.
        /// </summary>
        private Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null)
        {
            Spline spline = null;

            int i;
            for (i = 0; i < v.Length; i++)
            {
                v[i].Z = 0;
            }
            if(cps != null)
            {
                for (i = 0; i < cps.Length; i++)
                {
                    cps[i].Z = 0;
                }
            }

            if (preview)
            {
                spline = new Spline(OGdesigner.PreviewId())
                {
                    Knots = v,
                    Layer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.AP).ID,
                };
            }
            else
                spline = designer.EntManager.CreateSpline(v, c, ls, designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.AP).ID);

            // The combined knot and control-point data is built last, after the control points are
            // set.
            spline.ControlPoints = cps ?? spline.ControlPoints;
            spline.Color = c ?? Color.Black;
            spline.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);
            spline.CreateCombinedKnotsCps();
            return spline;
        }
    }
}
