/*
 * Restores cropped picture frames to their uncropped state as one undoable step. If pictures are
 * already selected, Start runs Execute at once. Otherwise it begins the single selection step, and
 * either completing that step or a right-click leads to Execute. Execute snapshots the selection
 * for undo, moves each cropped frame back by its crop offset, clears the crop data, rebuilds the
 * frame in the scene and redraws.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Undoes every crop of the selected pictures: each frame shows its original file again at
    /// its size and place from before the first crop.
    /// </summary>
    [DisplayName("Crop Reset")]
    public class CropImageReset : baseOpenGLCommand
    {
        SelectionStep select;

        public CropImageReset(OpenGLDesigner designer) : base(designer)
        {
            _id = 155;
            _name = "CropImageReset";
            StatusBarName = "CROP RESET";
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to select Image to reset", StatusBarName), "Select");
            steps = new List<OperationStep> { select };
        }

        public override void Start()
        {
            // A preselection with at least one ImageFrame skips picking entirely; other entity
            // types in the selection are ignored by Execute.
            if (selectedEntities.OfType<ImageFrame>().Any())
            {
                Execute();
                return;
            }
            currentStep = steps[0];
            currentStep.Begin();
        }

        protected override void StepCompleted()
        {
            if (selectedEntities.OfType<ImageFrame>().Any())
                Execute();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return Execute();
            return base.HandleMouseUp(e);
        }

        public override bool Execute()
        {
            // Only frames with a cropped file name count, so an uncropped frame in the selection
            // is left alone; the count reported at the end comes from this list.
            List<ImageFrame> images = selectedEntities.OfType<ImageFrame>().Where(i => !string.IsNullOrEmpty(i.CroppedFilename)).ToList();
            if (images.Count > 0)
            {
                // The undo snapshot covers the whole selection and is taken before any frame
                // changes, so undo brings back crop names, bounds, places and sizes together.
                undoRedo.CreateUndo(selectedEntities);
                foreach (ImageFrame image in images)
                {
                    if (image.CropBounds != null)
                    {
                        // The crop basepoint is added as an offset: a frame at (10,5) whose crop
                        // bounds start at (2,3) moves to (12,8) and takes the crop bounds' width
                        // and length.
                        image.Basepoint = image.Basepoint + image.CropBounds.Basepoint;
                        image.Width = image.CropBounds.Width;
                        image.Length = image.CropBounds.Length;
                    }
                    image.CroppedFilename = null;
                    image.CropBounds = null;
                    // The frame is removed from the scene by its ID and added again, so the scene
                    // object is rebuilt from the reset properties.
                    OGdesigner.SceneRemove(image.ID);
                    OGdesigner.SceneAdd(new Entity[] { image }, true);
                }
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);
            }
            // This finished status is raised even when no frame qualified, and then it reports
            // zero.
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - {1} image(s) reset", StatusBarName, images.Count));
            OGdesigner.Draw();
            return true;
        }
    }
}
