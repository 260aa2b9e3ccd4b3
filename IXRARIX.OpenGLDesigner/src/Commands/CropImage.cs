/*
 * Crops a placed image to an axis-aligned rectangle picked with two clicks. The command runs four
 * steps in order: pick an image, a repeat of that pick, the first corner, then the second corner.
 * It jumps straight to the corner steps once an ImageFrame is among the selected entities, either
 * at Start or when a selection step completes. While the first corner is set, mouse moves draw a
 * rubber-band preview. A right-button release runs Execute, which checks the rectangle against the
 * image and writes a new cropped PNG beside the source file. Execute then updates the frame's
 * size, position and cropped file name inside an undo/redo pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName( "Crop Image" )]
    public class CropImage : baseOpenGLCommand
    {
        #region Class variables
        /// <summary>
        /// The first ImageFrame found in the selection; Execute leaves the drawing unchanged while
        /// this is null.
        /// </summary>
        protected ImageFrame imgToCrop = null;
        /// <summary>
        /// select and repeat sit at indexes 0 and 1 of steps. Both are marked Complete once an
        /// image is found, which is what Start checks to decide whether to ask for a selection.
        /// </summary>
        protected SelectionStep select = null;
        protected RepeatStep repeat = null;
        /// <summary>
        /// pt1 and pt2 sit at indexes 2 and 3 of steps, and their Location values are opposite
        /// corners of the crop rectangle. pt1.Complete switches HandleMouseMove into preview mode.
        /// </summary>
        protected BasepointStep pt1;
        protected BasepointStep pt2;
        #endregion //class variables

        #region Constructors
        public CropImage( OpenGLDesigner designer ) : base( designer )
        {
            _id = 153;
            _name = "CropImage";
            _shortcutKey = "yy";
            this.StatusBarName = "CROP IMAGE RECTANGULAR";
            this.showEndButton = true;
            // Steps must exist before Start, which indexes steps[0] and steps[2].
            DefineSteps();
        }
        #endregion

        #region Functions

        protected void DefineSteps( )
        {
            steps = new List<OperationStep>();

            select = new SelectionStep( this, BaseCommand.StatusTypes.Prompt, string.Format( "{0} - Left-click to select Image to crop", this.StatusBarName ), "Select" );
            select.UseGlobalFilters = false;
            repeat = new RepeatStep( select, this, BaseCommand.StatusTypes.Prompt, string.Format( "{0} - Left-click to select Image", this.StatusBarName ), "GetBasepoint" );
            pt1 = new BasepointStep( this, BaseCommand.StatusTypes.Prompt, string.Format( "{0} - Left-click first corner of crop window", this.StatusBarName ), "GetBasepoint" );
            pt2 = new BasepointStep( this, BaseCommand.StatusTypes.Prompt, string.Format( "{0} - Left-click second corner", this.StatusBarName ), "GetBasepoint" );
            // Snap is off for both corners, so the crop rectangle follows the raw cursor position.
            pt2.UseSnap = pt1.UseSnap = false;
            // The order matters because StepCompleted and Start jump by index, with stepID 2
            // meaning pt1.
            steps = new List<OperationStep>() { select, repeat, pt1, pt2 };
        }

        protected override void StepCompleted( )
        {
            // When the corner step is about to run for the first time, selected page items are
            // removed from the selection. If nothing is left selected, there is no image to crop
            // and the command cancels.
            if(!pt1.Complete && currentStep == pt1)
            {
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems( this );
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }
            }
            // After either selection step, the first ImageFrame among the selected entities is
            // taken and control jumps to the first-corner step. Non-image entities are passed
            // over.
            if (currentStep == select || currentStep == repeat)
            {
                foreach (Entity entity in this.selectedEntities)
                {
                    ImageFrame image = entity as ImageFrame;
                    if (image != null)
                    {
                        imgToCrop = image;
                        stepID = 2;
                        currentStep = steps[stepID];
                        select.Complete = true;
                        repeat.Complete = true;
                        currentStep.Begin();
                        break;
                    }
                }
                this.RaiseCommandStatusChanged( StatusTypes.Prompt,
                                                string.Format( "{0} - Left-click to select Image to crop", this.StatusBarName ) );
            }
        }

        public override bool HandleKeyDown( KeyEventArgs e )
        {
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseUp( MouseEventArgs e )
        {
            // A right-button release finishes the command through Execute at any step.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else if (pt1.EventLocation == e.Location)
            {
                // A release at exactly the pixel where the first corner was taken is not passed to
                // the base handler, so it cannot complete another step.
                return false;
            }
            else
            {
                return base.HandleMouseUp( e );
            }
        }

        public override bool HandleMouseMove( MouseEventArgs e )
        {
            // Once the first corner exists, each move redraws a closed five-point polyline from
            // pt1 to the cursor. For pt1 (2,3) and cursor (6,8) the points are (2,3), (2,8),
            // (6,8), (6,3), (2,3). The two added corners use Z 0.
            if (pt1.Complete)
            {
                this.OGdesigner.PreviewStart();

                Vector3 mousePt = OGdesigner.ConvertPixelLocTo3D( e.X, e.Y );
                List<Vector3> previewPoints = new List<Vector3>();
                previewPoints.Add( pt1.Location );
                previewPoints.Add( new Vector3( pt1.Location.X, mousePt.Y, 0 ) );
                previewPoints.Add( mousePt );
                previewPoints.Add( new Vector3( mousePt.X, pt1.Location.Y, 0 ) );
                previewPoints.Add( pt1.Location );
                Polyline screenSpaceTest = new Polyline( this.OGdesigner.PreviewId(), previewPoints.ToArray() );

                screenSpaceTest.Color = previewColor;
                this.OGdesigner.PreviewAdd( screenSpaceTest );
                this.OGdesigner.Draw();
            }
            else
            {
                base.HandleMouseMove( e );
            }
            // True is returned in both branches, whatever the base handler reports.
            return true;
        }

        public override void Start()
        {
            this.RaiseCommandStatusChanged( StatusTypes.Started, string.Format( "{0} - Left-click to select Image to crop", this.StatusBarName ) );
            // A preselection is first stripped of page items, and the command cancels if that
            // leaves nothing selected.
            if (selectedEntities.Count > 0)
            {
                Project.Project.Instance.UI.RaiseRemoveSelectedPageItems( this );
                if (selectedEntities.Count <= 0)
                {
                    Cancel();
                    return;
                }
            }
            // This is the same image pick as in StepCompleted: the first ImageFrame wins and the
            // command starts at pt1.
            foreach (Entity entity in this.selectedEntities)
            {
                ImageFrame image = entity as ImageFrame;
                if (image != null)
                {
                    imgToCrop = image;
                    stepID = 2;
                    currentStep = steps[stepID];
                    select.Complete = true;
                    repeat.Complete = true;
                    currentStep.Begin();
                    break;
                }
            }
            // select.Complete stays false only when no image was in the selection, so the command
            // falls back to asking for one.
            if (!select.Complete)
            {
                currentStep = steps[0];
                currentStep.Begin();
                this.RaiseCommandStatusChanged( StatusTypes.Prompt, string.Format( "{0} - Left-click to select Image to crop", this.StatusBarName ) );
            }
        }

        public override bool Execute()
        {
            // The preview is ended first, even when the command finishes without cropping.
            OGdesigner.PreviewEnd();
            if (pt1.Complete && pt2.Complete && imgToCrop != null)
            {
                // The frame's state is captured before any change so that undo restores the
                // pre-crop frame.
                undoRedo.CreateUndo( new Entity[] { imgToCrop } );

                List<Vector3> advCropBoundary = new List<Vector3>();

                Vector3 offset = new Vector3( 0, 0, 0 );
                // The frame's Z is saved so that the repositioned frame keeps its height; the crop
                // corners themselves carry Z 0.
                double height = imgToCrop.Basepoint.Z;
                //define clockwise crop boundary
                advCropBoundary.Add( pt1.Location + offset );
                // This builds the same closed rectangle and corner order as the preview, for any
                // two opposite corners.
                advCropBoundary.Add( new Vector3( pt1.Location.X, pt2.Location.Y, 0 ) + offset );
                advCropBoundary.Add( pt2.Location + offset );
                advCropBoundary.Add( new Vector3( pt2.Location.X, pt1.Location.Y, 0 ) + offset );
                advCropBoundary.Add( pt1.Location + offset );

                if (CropImagePoly.ValidCropPath( imgToCrop, advCropBoundary ))
                {
                    // Both values are filled by ConvertBoundaryToPercentage through ref. The
                    // scaled rectangle starts as the full unit square, and boundary starts as a
                    // new Rectangle built with -1.
                    RectangleF scaledImageRectF = new RectangleF( 0, 0, 1, 1 );
                    BaseDesigner.Drawing.Rectangle boundary = new BaseDesigner.Drawing.Rectangle( -1 );
                    List<PointF> updatedImageCrop = CropImagePoly.ConvertBoundaryToPercentage( imgToCrop, advCropBoundary, ref scaledImageRectF, ref boundary );

                    FileInfo fi = new FileInfo( imgToCrop.Filename );
                    // The cropped copy goes in the directory of Filename under a random name
                    // ending in _crop.png, so earlier crop files are not overwritten.
                    string newFile = Path.Combine( fi.DirectoryName, Path.GetRandomFileName() + "_crop.png" );
                    // A frame that is already cropped is cropped again from its CroppedFilename,
                    // so successive crops narrow the last result rather than restarting from the
                    // original image.
                    CropImagePoly.PerformCrop( (string.IsNullOrEmpty( imgToCrop.CroppedFilename )) ? imgToCrop.Filename : imgToCrop.CroppedFilename,
                                               newFile,
                                               scaledImageRectF,
                                               updatedImageCrop );

                    // The frame itself is changed only when the new file was written and a
                    // boundary came back.
                    if (File.Exists( newFile ) && boundary != null)
                    {
                        //undo
                        if (string.IsNullOrEmpty( imgToCrop.CroppedFilename ))
                        {
                            // On the first crop, a full copy of the uncropped frame is kept in
                            // CropBounds, placed relative to the crop rectangle's basepoint. Later
                            // crops shift that stored basepoint by the new boundary's basepoint
                            // instead.
                            imgToCrop.CropBounds = (ImageFrame)imgToCrop.DeepCopy();
                            imgToCrop.CropBounds.Basepoint = imgToCrop.Basepoint - boundary.Basepoint;
                        }
                        else if (imgToCrop.CropBounds != null)
                        {
                            imgToCrop.CropBounds.Basepoint = imgToCrop.CropBounds.Basepoint - boundary.Basepoint;
                        }
                        imgToCrop.CroppedFilename = newFile;

                        // The frame takes the crop rectangle's width, length and XY position, and
                        // keeps its saved Z.
                        imgToCrop.Width = boundary.Width;
                        imgToCrop.Length = boundary.Length;
                        imgToCrop.Basepoint = new Vector3( boundary.Basepoint.X, boundary.Basepoint.Y, height );
                    }

                    OGdesigner.HiLiteClear();
                    // The frame is removed and re-added so that the scene picks up its new file
                    // and bounds.
                    OGdesigner.SceneRemove( imgToCrop.ID );
                    OGdesigner.SceneAdd( new Entity[] { imgToCrop }, true );
                    // Redo captures the post-crop state, and CreateUndoItem then records the pair.
                    undoRedo.CreateRedo( new Entity[] { imgToCrop } );
                    CreateUndoItem( null );
                }
                else
                {
                    this.designer.UI?.ShowNotificationBar( "Invalid crop boundary", BaseDesigner.AppUIController.NotificationType.Error, 4000 );
                }
                this.RaiseCommandStatusChanged( StatusTypes.Finished, string.Format( "{0} - Image cropped", this.StatusBarName ) );
            }
            else
            {
                this.RaiseCommandStatusChanged( StatusTypes.Finished, string.Format( "{0} - Command Canceled", this.StatusBarName ) );
            }
            OGdesigner.Draw();

            // Returns true on every path, including a cancelled or rejected crop.
            return true;
        }
        #endregion //Functions
    }
}
