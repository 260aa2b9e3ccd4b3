using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Contour;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.Common.ImageMatching;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// A Command that allows the user to compare two images and display revisions in red.
    /// </summary>
    [System.ComponentModel.DisplayName("Compare Images")]
    public class CompareImages : baseOpenGLCommand
    {

        protected ImageFrame img1;
        protected ImageFrame img2;
        protected SelectionStep select;
        protected RepeatStep repeat;
        [System.ComponentModel.Browsable(false)]
        public Product.ObjectType aType { get; set; } = Product.ObjectType.Luminaire;
        /// <summary>
        /// Rounding radius passed to each revision cloud; the setter clamps it so it is never
        /// negative.
        /// </summary>
        private double arcSize = 3;  //radius used to draw rectangles in revision clouds
        /// <summary>
        /// Iso level for the contours: blocks whose difference value crosses it are outlined. Kept
        /// in 0 to 255 to match grayscale pixel values.
        /// </summary>
        private int sensitivity = 8;  //only draw lines with heights above this value

        GrayscaleImage difference;
        CalcGrid3D grid;

        /// <summary>
        /// Creates the CompareImages command.
        /// </summary>
        /// <param name="designer">The UI interface for the command.</param>
        public CompareImages(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)IXRARIX.BaseDesigner.Commands.StandardCommands.CreateCustomCommand;
            _name = "CompareImages";
            _shortcutKey = "";
            StatusBarName = "Find Revisions";
            showEndButton = true;

            DefineSteps();
        }

        public double ArcSize
        {
            get { return arcSize; }
            set
            {
                arcSize = Math.Max(0, value);
                UpdatePreview();
            }
        }

        public double Sensitivity
        {
            get { return sensitivity; }
            set
            {
                // Fractions are truncated, so 7.9 becomes 7; out of range values are clamped
                // first, so 300 becomes 255 and -4 becomes 0.
                sensitivity = (int)Math.Min(255, Math.Max(0, value));
                UpdatePreview();
            }
        }

        private void DefineSteps()
        {
			//setup the steps for the command
            steps = new List<OperationStep>();

            //Select the images to compare
            select = new SelectionStep(this, StatusTypes.Start, string.Format("{0} - Left-click to select Images", StatusBarName), "Select");
            repeat = new RepeatStep(select, this, StatusTypes.Start, string.Format("{0} - Left-click to select Images", StatusBarName), "GetBasepoint", 1);
            //command steps
            steps = new List<OperationStep>() { select, repeat };
        }

        /// <summary>
        /// Compares two images without the selection steps and returns the cloud entities, leaving
        /// the caller to add them to the scene.
        /// </summary>
        public List<Entity> QuickCompare(ImageFrame originalImg, ImageFrame newImg, EntityManager entMgr, bool isActiveDesigner = false)
        {
            img1 = originalImg;
            img2 = newImg;
            // Earlier results are cleared so that a failed difference can never reuse the grid
            // from a previous pair.
            difference = null;
            grid = null;

            PrepareCalc();

            return GenerateClouds(false, entMgr, isActiveDesigner);
        }

        protected override void StepCompleted()
        {
            // The image pair is rebuilt from the current selection on every step, in selection
            // order: the first image is the original, the next the new one.
            img1 = null;
            img2 = null;

            if (currentStep == select || currentStep == repeat)
            {
                // Once a grid exists, later steps only redraw the preview, so picking further
                // images does not change the compared pair.
                if (difference != null && grid != null)
                    UpdatePreview();
                else
                {
                    foreach (Entity e in selectedEntities)
                    {
                        if (e as ImageFrame != null && img1 == null)
                        {
                            img1 = e as ImageFrame;
                        }
                        else if (e as ImageFrame != null && img1 != null)
                        {
                            img2 = e as ImageFrame;
                        }

                        // Comparison runs only once both images are known and no grid exists yet,
                        // and the loop stops there, so any further selected images are ignored.
                        if (img1 != null && img2 != null && grid == null)
                        {
                            select.hint = repeat.hint = "Right-click to complete";
                            PrepareCalc();
                            UpdatePreview();
                            break;
                        }
                    }
                }

                RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Left-click to select Image to crop", StatusBarName));
            }   
        }

        /// <summary>
        /// Called by the DesignerControl when a key is pressed. Use this to modify the current operation based on the key pressed.
        /// </summary>
        /// <param name="e">The arguments for the even</param>
        /// <returns>Returns true if the key combination was recognized by the command, false otherwise.</returns>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Called by the DesignerControl when a mouse button is released. 
        /// Use this to build up a command.
        /// </summary>
        /// <param name="e"></param>
        /// <returns>True if the mouse button event was recognized by the command, false otherwise.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes the command and commits the clouds, but the base handler still
            // receives the event.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Called by the DesignerControl when the mouse moves. Use this to modify the command.
        /// </summary>
        /// <param name="e">The event arguments</param>
        /// <returns>Returns true if the current command should be recalculated given the mouse position and status.</returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            return base.HandleMouseMove(e);
        }
        /// <summary>
        /// The method that is called when the command is executed.
        /// </summary>
        public override void Start()
        {
            currentStep = select;
            designer.PropertyPanel.SetCommandProperties(this);
            RaiseCommandStatusChanged(StatusTypes.Id, string.Format("{0} - Left-click to select Image to crop", StatusBarName));
            StepCompleted();
        }

        /// <summary>
        /// Executes the command, adds the revision clouds.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            // With no difference computed, for example fewer than two images chosen, the command
            // ends as canceled with nothing added.
            if (difference != null && grid != null)
            {
                // The undo snapshot comes before the clouds are created, and the redo snapshot
                // records the new entities, so one undo removes every cloud.
                undoRedo.CreateUndo(null);
                var entities = GenerateClouds(false, designer.EntManager);
                undoRedo.CreateRedo(entities);
                CreateUndoItem();
                OGdesigner.SceneAdd(entities, true); //update
                RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Image selected", StatusBarName));
            }
            else
                RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Command Canceled", StatusBarName));

            OGdesigner.Draw();

            return true;
        }

        /// <summary>
        /// Updates the preview of the command.
        /// </summary>
        private void UpdatePreview()
        {
            // The old preview is ended before a new one starts, so changing ArcSize or Sensitivity
            // replaces the clouds instead of stacking them.
            OGdesigner.PreviewEnd();
            OGdesigner.PreviewStart();

            //update preview
            List<Entity> previewEnts = GenerateClouds(true, designer.EntManager);

            OGdesigner.PreviewAdd(previewEnts.ToArray());

            OGdesigner.Draw();
        }

        private List<Entity> GenerateClouds(bool preview, EntityManager entMgr, bool isActiveDesigner = true)
        {
            List<Entity> entities = new List<Entity>();

            if (difference != null && grid != null)
            {
                // A single contour level at the sensitivity value; each closed line around the
                // blocks above it becomes one cloud.
                var contours = IsoContour3D.ContourLineHorizontal(grid, new double[] { sensitivity });

                // Preview clouds keep layer 0 and never create the revisions layer; only committed
                // clouds look for or create it.
                int layerID = 0;

                if (!preview)
                {
                    //clouds layer
                    Layer layer = null;
                    var layers = entMgr.Layers.GetLayers; //only get the revision group layer if already created
                    foreach (Layer l in layers)
                        if (l.Name == "Revisions" && !l.IsSystemLayer && l.GlobalID <= 0)//dont want to add entities to the global clouds layer
                        {
                            layer = l;
                            break;
                        }

                    if (layer != null)
                        layerID = layer.ID;
                    else
                    {
                        // Passing true lets the call create the layer; if it still returns null
                        // the clouds stay on layer 0.
                        Layer revisionLayer = entMgr.GetRevisionGroupLayer(true);  //the layer to which the clouds will go
                        if (revisionLayer != null)
                            layerID = revisionLayer.ID;

                        // Only active designer has layers panel
                        if (isActiveDesigner)
                        {
                            ((BaseDesigner.BaseDesigner)OGdesigner).LayersPanel.UpdateLayers(entMgr.Layers);
                        }
                    }
                }

                if (contours != null)
                    foreach (var contour in contours)
                    {
                        foreach (var line in IsoContour3D.JoinLinesRecursive(contour.Lines))
                        {
                            // Joined lines of two or fewer vertices cannot enclose an area, so
                            // they are skipped.
                            if (line.Verticies.Length > 2)
                            {
                                if (preview)
                                {
                                    RevisionCloud cloud = new RevisionCloud(OGdesigner.PreviewId(), line.Verticies, ArcSize, new LineStyle(2, LineStyle.openGLStyles.SOLID));
                                    cloud.Color = System.Drawing.Color.Red;
                                    entities.Add(cloud);
                                }
                                else
                                    entities.Add(entMgr.CreateRevisionCloud(ArcSize, 
                                        line.Verticies,
                                        System.Drawing.Color.Red,
                                        new LineStyle(2, LineStyle.openGLStyles.SOLID),
                                        layerID));
                            }
                        }
                    }
            }

            return entities;
        }

        /// <summary>
        /// Prepares the calculation.
        /// </summary>
        private void PrepareCalc()
        {
            if (img1 != null && img2 != null)
            {
                ImageBlockMatching imageDifferences = new ImageBlockMatching();
                int blockSize = 100;  //size of blocks area in square pixels to compare. Smaller blocks are more accurate, but compare slower, bigger blocks are not as accurate, but compare faster.
                Size dims = IXRARIX.Common.ImageHelper.GetDimensions(img1.Filename);   //dimensions of image in pixels
                // One value per 100 by 100 pixel block. For example, a 2000 by 1000 pixel image
                // gives a 20 by 10 grid.
                difference = imageDifferences.DownSampleDifferences(img1.Filename, img2.Filename, blockSize); //returns the difference between every pixel

                if (difference != null)
                {
                    // Converts block size into drawing units. With 2000 pixels across a frame 40
                    // units wide, each block is 100 / 2000 * 40 = 2 units.
                    double xStep = (double)blockSize / (double)dims.Width * img1.Width;
                    double yStep = (double)blockSize / (double)dims.Height * img1.Length;

                    //grid of data points
                    grid = new CalcGrid3D(img1.Width, img1.Length, difference.Width, difference.Height);
                    // Both the grid and the points are placed from img1, so the second image is
                    // assumed to cover the same frame.
                    grid.Orgin = img1.Basepoint;
                    //there are data points for each point in the area
                    grid.points = new CalcGrid3D.GridPoint3D[grid.Rows * grid.Columns];

                    int c = 0;

                    //start the leftmost position on the area
                    Vector3 a = img1.Basepoint + new Vector3(-img1.Width / 2.0, -img1.Length / 2.0, 0) +
                        //move halfway down the corner of the first grid
                        new Vector3(xStep / 2.0, yStep / 2.0, 0);

                    a.Z = 0;

                    // Points are filled column by column with y inside x, so the index is x *
                    // Height + y; CalcGrid3D must read them in that order.
                    for (int x = 0; x < difference.Width; x++)
                    {
                        for (int y = 0; y < difference.Height; y++)
                        {
                            grid.points[c] = new CalcGrid3D.GridPoint3D();
                            grid.points[c].Location = a + new Vector3(x * xStep, y * yStep, 0);

                            //flip the picture
                            grid.points[c].Eh = difference.Pixels[x, difference.Height - 1 - y];

                            c++;
                        }
                    }
                }
            }
        }
    }
}
