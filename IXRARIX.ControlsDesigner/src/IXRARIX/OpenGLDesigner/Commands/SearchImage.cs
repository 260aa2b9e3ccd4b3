/*
 * Lets the user pick an image frame, drag a rectangular window over it, crop that window to a
 * bitmap and open a modal search dialog with it, through which inserts of the chosen product type
 * can be previewed or placed. Start or StepCompleted settles on an ImageFrame and jumps to the
 * first-corner step. Mouse moves then draw a rubber-band rectangle, and a right-click runs
 * Execute, which checks the corners, crops and shows the dialog. UpdatePreview uses the same
 * imgToCrop, pt1 and pt2 state to lay product inserts onto free points. Cancel and Execute both
 * close any open dialog.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{  
    [DisplayName("Search Image")]
    public class SearchImage : baseOpenGLCommand
    {



        #region Variables/Constructors
        /// <summary>
        /// Set by Start or StepCompleted. Execute crops it, and UpdatePreview rotates each new
        /// insert about its basepoint by its orientation.
        /// </summary>
        protected ImageFrame imgToCrop;

        /// <summary>
        /// The steps run in the list order select, repeat, pt1, pt2. Code elsewhere jumps by index,
        /// so index 2 is always pt1.
        /// </summary>
        protected SelectionStep select;
        protected RepeatStep repeat;
        protected BasepointStep pt1;
        protected BasepointStep pt2;
        /// <summary>
        /// Holds the array most recently returned by UpdatePreview.
        /// </summary>
        ProductInsert[] previewInserts;

        /// <summary>
        /// One block definition is shared by every preview insert of a single UpdatePreview call.
        /// It is reset to null at each call, so the first free point creates it and adds it to the
        /// preview once.
        /// </summary>
        IXRARIX.BaseDesigner.Drawing.BlockDefinition prodBlk = null;

        [Browsable(false)]
        public IXRARIX.BaseDesigner.Information.Product.ObjectType aType { get; set; } = IXRARIX.BaseDesigner.Information.Product.ObjectType.Luminaire;

        /// <summary>
        /// The dialog opened by Execute. It is closed on Cancel and again at the start of Execute,
        /// so a new run replaces an old one.
        /// </summary>
        ControlsDesigner.DesignerClasses.frmImageSearch searchForm = null;

        /// <summary>
        /// Checked by UpdatePreview before it zooms to the inserts it made.
        /// </summary>
        bool zoomedOnce;

        /// <summary>
        /// Sets the command id, name and prompt prefix, shows the end button, and builds the step
        /// list once.
        /// </summary>
        public SearchImage(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 153;
            _name = "SearchImage";
            _shortcutKey = "";
            StatusBarName = "SEARCH IMAGE - Luminaires";

            showEndButton = true;

            DefineSteps();
        }
        #endregion

        #region Methods
        private void DefineSteps()
        {
            //OPERATION STEPS
            steps = new List<BaseDesigner.Commands.OperationStep>();

            // Global and layer filters are off so any entity can be picked. StepCompleted and
            // Start keep only ImageFrame entities.
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to select Image to search", StatusBarName), "Select");
            select.UseGlobalFilters = false;
            select.UseLayerFilters = false;
            // The repeat step wraps the selection step. StepCompleted treats a pick from either
            // one alike.
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to select Image", StatusBarName), "GetBasepoint", 1);
            pt1 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click first corner of search window", StatusBarName), "GetBasepoint");
            pt2 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click second corner", StatusBarName), "GetBasepoint");
            // Snapping is off, so the corners land where the user clicks rather than on nearby
            // geometry.
            pt2.UseSnap = pt1.UseSnap = false;

            steps = new List<BaseDesigner.Commands.OperationStep>() { select, repeat, pt1, pt2 };
        }

        /// <summary>
        /// Takes the first ImageFrame among the selected entities. It marks both selection steps
        /// complete so they are not revisited, then begins pt1 (index 2). If no ImageFrame was
        /// picked, the current step stays, and the prompt below is raised in either case.
        /// </summary>
        protected override void StepCompleted()
        {
            if (currentStep == select || currentStep == repeat)
            {
                foreach (Entity en in selectedEntities)
                {
                    ImageFrame img = en as ImageFrame;
                    if (img != null)
                    {
                        imgToCrop = img;
                        stepID = 2;
                        currentStep = steps[stepID];
                        select.Complete = true;
                        repeat.Complete = true;
                        currentStep.Begin();
                        break;
                    }
                }
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click to select Image to crop", StatusBarName));
            }
        }
        #endregion

        #region Event Handlers
        public override bool HandleKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Right-click finishes the command. Execute runs before base handling even when the
        /// corners are not yet picked, and in that case Execute only reports a cancel.
        /// </summary>
        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Once the first corner exists, each move rebuilds the preview as a closed axis-aligned
        /// rectangle at z = 0. For example, pt1 (0,0) and cursor (4,3) give (0,0), (0,3), (4,3),
        /// (4,0), (0,0). The method returns true on both branches and ignores the base result.
        /// </summary>
        public override bool HandleMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (pt1.Complete)
            {
                OGdesigner.PreviewStart();

                Vector3 pt3 = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                List<Vector3> pts = new List<Vector3>();
                pts.Add(pt1.Location);
                pts.Add(new Vector3(pt1.Location.X, pt3.Y, 0));
                pts.Add(pt3);
                pts.Add(new Vector3(pt3.X, pt1.Location.Y, 0));
                pts.Add(pt1.Location);
                Polyline pl = new Polyline(OGdesigner.PreviewId(), pts.ToArray());
                pl.Color = previewColor;
                Entity[] entArray = { (Polyline)pl };
                OGdesigner.PreviewAdd(entArray);

                OGdesigner.Draw();
            }
            else
            {
                base.HandleMouseMove(e);
            }

            return true;
        }

        #endregion

        public override void Start()
        {
            // Without products of this type in the schedule there is nothing to place, so the
            // command cancels and returns.
            if (IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(aType).Length == 0)
            {
                designer.UI.ShowNotificationBar("Add " + (aType).ToString() + " to project first!", BaseDesigner.AppUIController.NotificationType.Information, BaseDesigner.AppUIController.StandardNotificationTime);
                designer.PropertyPanel.SetCommandProperties(null);
                Cancel();
                return;
            }
            // A preselected image skips the selection steps and starts at the first corner, the
            // same jump StepCompleted makes.
            RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{0} - Left-click to select Image to crop", StatusBarName));
            foreach (Entity en in selectedEntities)
            {
                ImageFrame img = en as ImageFrame;
                if (img != null)
                {
                    imgToCrop = img;
                    stepID = 2;
                    currentStep = steps[stepID];
                    select.Complete = true;
                    repeat.Complete = true;
                    currentStep.Begin();
                    break;
                }
            }
            // select.Complete becomes true only when the loop above found an image. Otherwise the
            // command begins at the selection step.
            if (!select.Complete)
            {
                currentStep = steps[0];
                currentStep.Begin();
                RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Left-click to select Image to crop", StatusBarName));
            }
        }

        public override void Cancel()
        {
            base.Cancel();
            if (searchForm != null)
                searchForm.Close();
        }

        /// <summary>
        /// Always returns true. The method closes any earlier dialog, crops the window only when
        /// both corners and an image exist, and otherwise just reports a cancel.
        /// </summary>
        public override bool Execute()
        {
            if (searchForm != null)
                searchForm.Close();
            if (pt1.Complete && pt2.Complete && imgToCrop != null)
            {
                base.undoRedo.CreateUndo(new List<Entity>() { imgToCrop });
                List<Vector3> pts = new List<Vector3>();

                Vector3 offsetPt = new Vector3(0, 0, 0);
                Vector3[] imgPts = imgToCrop.GetVertices();

                // Both corners must lie inside the image outline, which is tested against its
                // vertices, not an axis box. If either lies outside, the command clears
                // highlights, notifies the user, ends the preview and reports a cancel without
                // cropping.
                if (!GeometryUtilities.IsPointInPolygon(imgPts, pt1.Location) || !GeometryUtilities.IsPointInPolygon(imgPts, pt2.Location))
                {
                    OGdesigner.HiLiteClear();
                    designer.UI.ShowNotificationBar("Search image must be within background image", BaseDesigner.AppUIController.NotificationType.Information, BaseDesigner.AppUIController.StandardNotificationTime);
                    OGdesigner.PreviewEnd();
                    OGdesigner.Draw();
                    RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Command Canceled", StatusBarName));
                    return true;
                }

                // Closes the window as five points, with the first corner repeated last, in the
                // same order as the rubber band in HandleMouseMove.
                pts.Add(pt1.Location + offsetPt);
                pts.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0) + offsetPt);
                pts.Add(pt2.Location + offsetPt);
                pts.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0) + offsetPt);
                pts.Add(pt1.Location + offsetPt);
                // These start values are passed by ref to ConvertBoundaryToPercentage. The boundF
                // it leaves, together with the returned polygon points, drives PerformCrop on the
                // image's active path.
                System.Drawing.RectangleF boundF = new System.Drawing.RectangleF(0, 0, 1, 1);
                IXRARIX.BaseDesigner.Drawing.Rectangle boundBox = new IXRARIX.BaseDesigner.Drawing.Rectangle(-1);
                List<System.Drawing.PointF> polyPts = CropImagePoly.ConvertBoundaryToPercentage(imgToCrop, pts, ref boundF, ref boundBox);
                System.IO.FileInfo pth = new System.IO.FileInfo(imgToCrop.Filename);
                System.Drawing.Bitmap cropped = IXRARIX.Common.ImageHelper.PerformCrop(imgToCrop.GetActiveImagePath, boundF, polyPts);
                // When the crop yields no bitmap, no dialog opens, and the status still reports
                // the image as selected.
                if (cropped != null)
                {
                    searchForm = new ControlsDesigner.DesignerClasses.frmImageSearch();
                    searchForm.SearchImage = cropped;
                    searchForm.aType = aType;
                    searchForm.TargetImage = imgToCrop;
                    searchForm.parentCommand = this;
                    searchForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    // Places the dialog 10 pixels right of the window's rightmost screen corner,
                    // level with its upper corner. Screen corners (100,300) and (250,200) give
                    // (260,200) before ShiftToKeepOnDesigner clamps it.
                    var moveLoc = new System.Drawing.Point(Math.Max(pt1.ScreenLocation.X, pt2.ScreenLocation.X) + 10, Math.Min(pt1.ScreenLocation.Y, pt2.ScreenLocation.Y));
                    searchForm.Location = ShiftToKeepOnDesigner(moveLoc, searchForm);
                    // ShowDialog blocks, so the highlight clear and the status update below run
                    // only after the dialog closes.
                    searchForm.ShowDialog(designer);
                }
                OGdesigner.HiLiteClear();
                RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Image selected", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.PreviewEnd();
            return true;
        }

        /// <summary>
        /// Collects footprints of placed products, then handles each point that falls in no
        /// footprint. When preview is true it makes a preview insert, and when false it adds a real
        /// product. Each new insert takes the given angle and is then rotated about the image
        /// basepoint by the image orientation. When pts is null it returns an empty array and, when
        /// previewing, redraws the search window instead.
        /// </summary>
        public IXRARIX.BaseDesigner.Drawing.ProductInsert[] UpdatePreview(Vector3[] pts, BaseDesigner.Information.Product prod, double angle, bool preview)
        {
            prodBlk = null;
            List<ProductInsert> insts = new List<ProductInsert>();
            List<Vector3[]> occupiedAreas = new List<Vector3[]>();

            Dictionary<int, IXRARIX.BaseDesigner.Drawing.Rectangle> occupiedBounds = new Dictionary<int, IXRARIX.BaseDesigner.Drawing.Rectangle>();
            // Footprints come from the bounds of each product base symbol, keyed by product ID. A
            // placed product counts as occupied only if its ID has an entry here.
            foreach (KeyValuePair<int, IXRARIX.BaseDesigner.Drawing.BlockDefinition> kvp in designer.EntManager.SensorPatternMgr.GetProductBaseSymbols())
            {
                occupiedBounds[kvp.Key] = kvp.Value.GetBounds(false);
            }
            foreach (ProductInsert pi in designer.EntManager.Products)
            {
                if (occupiedBounds.ContainsKey(pi.ProductID))
                {
                    // Works on a deep copy so the shared bound in the dictionary is not moved. The
                    // copy takes the product's basepoint and orientation.
                    IXRARIX.BaseDesigner.Drawing.Rectangle rec = (IXRARIX.BaseDesigner.Drawing.Rectangle)occupiedBounds[pi.ProductID].DeepCopy();
                    rec.Basepoint = pi.Basepoint;
                    rec.Orientation = pi.Orientation;
                    occupiedAreas.Add(rec.GetVertices());
                }
            }

            if (pts != null)
            {
                // Previewing clears and restarts the preview layer, while real placement records
                // an undo state first.
                if (preview)
                {
                    OGdesigner.PreviewEnd();
                    OGdesigner.PreviewStart();
                }
                else
                {
                    base.undoRedo.CreateUndo();
                }
                foreach (Vector3 pt in pts)
                {
                    bool outsideArea = false;
                    foreach (Vector3[] rec in occupiedAreas)
                    {
                        // A point inside any existing footprint is skipped. Inserts made earlier
                        // in this same call are not added to the footprints.
                        if (GeometryUtilities.IsPointInPolygon(rec, pt))
                        {
                            outsideArea = true;
                            break;
                        }
                    }
                    if (!outsideArea)
                    {
                        if (preview)
                        {
                            if (prodBlk == null)
                            {
                                prodBlk = new BaseDesigner.Drawing.BlockDefinition(OGdesigner.PreviewId(), prod.Model2D);
                                OGdesigner.PreviewAdd(prodBlk);
                            }
                            ProductInsert pi = new ProductInsert(OGdesigner.PreviewId(), prod.ID, pt, prodBlk);
                            pi.Orientation = angle;
                            pi.Color = previewColor;
                            pi.Layer = designer.EntManager.Layers.GetSystemLayerByType(IXRARIX.BaseDesigner.EntityManager.LayerManager.SystemLayers.Luminaires).ID;
                            // Rotation about the image basepoint runs after the insert's own angle
                            // is set, so both turns apply.
                            if (imgToCrop.Orientation != 0)
                            {
                                pi.Rotate(imgToCrop.Basepoint, imgToCrop.Orientation);
                            }
                            insts.Add(pi);
                        }
                        else
                        {
                            ProductInsert pi = designer.EntManager.AddProductLocation(pt, prod, null, true);
                            pi.Orientation = angle;
                            if (imgToCrop.Orientation != 0)
                            {
                                pi.Rotate(imgToCrop.Basepoint, imgToCrop.Orientation);
                            }
                            insts.Add(pi);
                        }
                    }
                }
                if (preview)
                {
                    OGdesigner.PreviewAdd(insts.ToArray());
                }
                else
                {
                    // Real placement ends the preview, adds the inserts to the scene, records the
                    // redo state and undo item, and signals a property change.
                    OGdesigner.PreviewEnd();
                    OGdesigner.SceneAdd(insts.ToArray());
                    base.undoRedo.CreateRedo(insts.ToArray());
                    CreateUndoItem();
                    designer.UI.RaiseDesignerPropsChanged(designer);
                }
                // Zooms to the bounds of all new inserts, gathered by a temporary block definition
                // with id -1. If those bounds are null it zooms to everything, and when nothing
                // was made it skips the zoom.
                if (!zoomedOnce)
                {
                    zoomedOnce = false;
                    //zoom to size
                    if (insts != null && insts.Count > 0)
                    {
                        BaseDesigner.Drawing.BlockDefinition bd = new BaseDesigner.Drawing.BlockDefinition(-1);
                        bd.Symbol = insts.ToArray();
                        IXRARIX.BaseDesigner.Drawing.Rectangle rec = bd.GetBounds(false);
                        if (rec != null)
                            OGdesigner.ZoomRectangle(rec);
                        else
                            OGdesigner.ZoomAll();
                    }
                }
                OGdesigner.Draw();
            }
            else
            {
                // With no points, the preview is cleared and, when previewing, redrawn as the
                // pt1-pt2 rectangle. This relies on both corners having locations.
                OGdesigner.PreviewEnd();
                if (preview)
                {
                    OGdesigner.PreviewStart();
                    List<Vector3> screenPts = new List<Vector3>();
                    screenPts.Add(pt1.Location);
                    screenPts.Add(new Vector3(pt1.Location.X, pt2.Location.Y, 0));
                    screenPts.Add(pt2.Location);
                    screenPts.Add(new Vector3(pt2.Location.X, pt1.Location.Y, 0));
                    screenPts.Add(pt1.Location);
                    Polyline pl = new Polyline(OGdesigner.PreviewId(), screenPts.ToArray());
                    pl.Color = previewColor;
                    Entity[] entArray = { (Polyline)pl };
                    OGdesigner.PreviewAdd(entArray);
                }
                OGdesigner.Draw();
            }
            previewInserts = insts.ToArray();
            return previewInserts;
        }

        /// <summary>
        /// Moves a form's screen location inside the designer area, keeping 15 pixels from the
        /// left, right and bottom and 70 from the top. The left and top checks win over the right
        /// and bottom ones. For a designer at (0,0) that is 800 wide and a form 300 wide, X = 600
        /// overflows since 900 &gt; 785, so X becomes 485.
        /// </summary>
        System.Drawing.Point ShiftToKeepOnDesigner(System.Drawing.Point point, ControlsDesigner.DesignerClasses.frmImageSearch frm)
        {
            System.Drawing.Point designerLoc = OGdesigner.PointToScreen(OGdesigner.Location);
            if (point.X < designerLoc.X + 15)
            {
                point.X = designerLoc.X + 15;
            }
            else if (point.X + frm.Width > designerLoc.X + OGdesigner.Width - 15)
            {
                point.X = designerLoc.X + OGdesigner.Width - 15 - frm.Width;
            }
            if (point.Y < designerLoc.Y + 70)
            {
                point.Y = designerLoc.Y + 70;
            }
            else if (point.Y + frm.Height > designerLoc.Y + OGdesigner.Height - 15)
            {
                point.Y = designerLoc.Y + OGdesigner.Height - 15 - frm.Height;
            }
            return point;
        }
    }
}
