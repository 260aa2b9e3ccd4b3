/*
 * Lets the user import an image file or one PDF page as a scaled image frame, preview it under the
 * mouse and place it on its own layer. Start or QuickImageImport runs ImportDialog, which opens
 * the import dialog, copies the image or rasterizes the page into a project resource file, and
 * sizes imgFrame from pixel dimensions and the chosen scale. HandleMouseMove then builds a preview
 * block from imgFrame once and re-creates an instance of it at each mouse position. A left-click
 * goes through the basepoint step and a right-click calls Execute directly; Execute creates the
 * real entity with undo/redo and then calls Cancel to clear the preview. When several PDF pages
 * are chosen, the work is handed to a PlacePDFPacket command instead.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ps = IXRARIX.ProductSelection;
using Disp = Display;
using f = IXRARIX.BaseDesigner.Drawing.Entity;
using IXRARIX.BaseDesigner.DesignerClasses;
using System.Runtime.InteropServices;
using System.IO;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.CADImportExport;
using System.Linq;

namespace IXRARIX.ControlsDesigner.Commands
{
    public class PlaceImageOrPacket : baseOpenGLCommand
    {
        /// <summary>
        /// The only step; Execute uses its Location as the X and Y of the placed frame.
        /// </summary>
        private BasepointStep basepoint;
        /// <summary>
        /// Template filled by ImportDialog with resource filename, size in project units, plan type
        /// and optional source PDF; Execute copies these into a new entity, and when it is null
        /// Execute creates nothing.
        /// </summary>
        public ImageFrame imgFrame = null;
        /// <summary>
        /// Gates the mouse and key handlers; ImportDialog sets it false when no file came back, so
        /// events return false instead of driving the step.
        /// </summary>
        private bool hasImageSelected = true;

        /// <summary>
        /// DefineSteps must run here so that steps exists before Start and ImportDialog index it
        /// with stepID.
        /// </summary>
        public PlaceImageOrPacket(OpenGLDesigner.OpenGLDesigner designer) : base(designer)
        {
            _id = 20;
            _name = "PlaceImageOrPacket";
            _shortcutKey = "i";
            StatusBarName = @"PLACE IMAGE";


            DefineSteps();
        }


        private void DefineSteps()
        {
            basepoint = new BasepointStep(this, StatusTypes.Micro,
                                          string.Format("{0} - Left-click to place Image", StatusBarName),
                                          "GetBasepoint");

            //Define the steps
            this.steps = new List<OperationStep>
            {
                basepoint
            };
        }

        /// <summary>
        /// A right-click places at once through Execute, at whatever location the basepoint step
        /// currently holds, without waiting for a left-click; other buttons go to the base handler
        /// that drives the step.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Dropping the cached block and instance id makes the next mouse move rebuild the preview
        /// from imgFrame.
        /// </summary>
        public override void ResetPreview()
        {
            base.ResetPreview();
            baseBlock = null;
            blockInstanceId = -1;

            OGdesigner.PreviewEnd();
        }

        /// <summary>
        /// Block built once from imgFrame's geometry; instances referencing its AppId are what
        /// follow the mouse.
        /// </summary>
        Disp.Entities.Block baseBlock = null;
        /// <summary>
        /// Preview id of the current instance; it starts at 0 and ResetPreview sets it to -1, and
        /// the check before PreviewDelete skips both values.
        /// </summary>
        int blockInstanceId;
        /// <summary>
        /// Each move draws the pick point, lazily creates the preview block, replaces the instance
        /// at the picked point and reports the coordinates in the status bar.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            OGdesigner.PreviewStartFrame();
            //get the basepoint location
            var loc = OGdesigner.PickGetPointData(e.X, e.Y);

            //show the pick point
            PickPointDisplay(loc);
            //Update preview based on position
            //if baseblock is null then create them.
            //move the blockinstance to the mouse location
            bool doZoom = false;
            // Runs only on the first move after an import or reset; doZoom then makes this one
            // frame zoom to the whole image.
            if (imgFrame != null && baseBlock == null)
            {
                //create the base block
                var entities = new List<Disp.Entities.Entity>();
                entities.AddRange(OpenGLDesigner.OpenGLDesigner.EntityConvert.toDispEntity(imgFrame, this.imgFrame.Color));
                baseBlock = new Disp.Entities.Block(OGdesigner.PreviewId(), entities);
                OGdesigner.PreviewAdd(baseBlock);
                doZoom = true;
            }
            // Instances are not moved in place: the old one is deleted and a new one with a fresh
            // preview id is added at the picked point.
            if (baseBlock != null)
            {
                //create the blockinstance
                //delete the old blockinstance
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }
                //move the blockinstance
                Disp.Math.Vector3 pos = OpenGLDesigner.OpenGLDesigner.EntityConvert.toVector(loc.Point);
                blockInstanceId = OGdesigner.PreviewId();
                Disp.Entities.BlockInstance blockInstance = new Disp.Entities.BlockInstance(blockInstanceId, new Disp.Entities.Data.Plane(pos), baseBlock.AppId);
                OGdesigner.PreviewAdd(blockInstance);
                if (doZoom)
                {
                    OGdesigner.ZoomRectangle(imgFrame);
                }
            }
            if (doZoom)
            {
                doZoom = false;
            }
            else
            {
                //Forse Update Display

                OGdesigner.Draw();
            }
            RaiseCommandStatusChanged(StatusTypes.Micro, string.Format("{1} - Left-click to place at: {0} or right-click to place at 0,0", loc.Point, StatusBarName));
            return true;
        }
        /// <summary>
        /// Keys are ignored while there is no image, as with mouse events.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            return base.HandleKeyDown(e);
        }


        /// <summary>
        /// Chosen file path; it names the resource files and gives Execute the base of the layer
        /// name.
        /// </summary>
        string selectedFile = null;
        /// <summary>
        /// Zero-based page of a single-page PDF import; -1 means none, and a PDF import still at -1
        /// is canceled.
        /// </summary>
        private int selectedPage = -1;
        /// <summary>
        /// Runs the import dialog, then either hands off a multi-page PDF, copies an image, or
        /// rasterizes one PDF page, and finally computes imgFrame's size. Each failure path reports
        /// as needed, calls Cancel and returns.
        /// </summary>
        private void ImportDialog(string filename)
        {
            this.hasImageSelected = true;
            this.selectedFile =filename;
            Size size = new Size(0, 0);
            string destFilename = null;
            // Starting scale from the last import; an OK result from the dialog replaces it with
            // the dialog's scale.
            int scale = (Project.Project.Instance.settings.LastImportScaleFactor);
            ImageFrame.ReferenceType imageType = ImageFrame.ReferenceType.Unknown;
            bool fileIsPdf = true;

            // An existing file path in OptionalParameter replaces the filename argument as the
            // dialog's starting file.
            if (!string.IsNullOrEmpty(this.OptionalParameter) && File.Exists(this.OptionalParameter))
            {
                this.selectedFile = this.OptionalParameter;
                scale = 12;
            }
            this.OptionalParameter = "pdf";

            PDFImport.SearchType exportStyle = PDFImport.SearchType.PDFOrImageInFolder;
            if (this.OptionalParameter != null)
            {
                switch (this.OptionalParameter)
                {
                    case "":
                        exportStyle = PDFImport.SearchType.None;
                        break;
                    case "image":
                        exportStyle = PDFImport.SearchType.Image;
                        break;
                }
            }
            int importRotateBy = 0;
            // The dialog object is disposed at the end of this block, so every result needed later
            // is copied into locals and fields first.
            using (PDFImport pdfImport = new PDFImport(designer))
            {
                //start the exporting process
                pdfImport.OpenPDFDialog(selectedFile, Project.Project.Instance.settings.LastFolderBrowsed, exportStyle);
                if (pdfImport.BeginImport(designer) == DialogResult.OK)
                {
                    fileIsPdf = pdfImport.FileIsPdf;
                    importRotateBy = pdfImport.Rotation;
                    this.selectedFile = pdfImport.SelectedFilename;
                    scale = (int)pdfImport.GetScaleFactor;
                    imageType = pdfImport.ImageType;
                    if (pdfImport.FileIsPdf)
                    {
                        // One page stays in this command; more than one page goes to the packet
                        // command below.
                        if (pdfImport.SelectedPages != null && pdfImport.SelectedPages.Count == 1)
                        {
                            //simple import
                            selectedPage = pdfImport.SelectedPages[0];
                        }
                        else if (pdfImport.SelectedPages != null && pdfImport.SelectedPages.Count > 1)
                        {
                            //multi pages
                            Project.Project.Instance.settings.User.PacketImportConvention = pdfImport.GetNaming;
                            // The packet command gets the per-page scales and reports status
                            // through the designer, runs its own import and becomes the current
                            // command, so this one returns without building imgFrame.
                            Commands.PlacePDFPacket cmd = new PlacePDFPacket(OGdesigner as LayoutDesigner);
                            cmd.pageScales = pdfImport.GetPageScales();
                            cmd.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;

                            cmd.QuickPacketImport(pdfImport.SelectedFilename, pdfImport.SelectedPages, pdfImport.Rotation, imageType);
                            OGdesigner.SetCurrentCommand(cmd);
                            return;
                        }
                    }
                    else
                    {
                        //image copying
                        try
                        {
                            // The extension loses its dot and is lower-cased, e.g. ".PNG" becomes
                            // "png"; a name with no extension makes Substring throw, which the
                            // catch below reports before canceling.
                            string ext = Path.GetExtension(pdfImport.SelectedFilename).ToLower();
                            ext = ext.Substring(1, ext.Length - 1);
                            Project.Project.Instance.settings.LastFolderBrowsed = Path.GetDirectoryName(pdfImport.SelectedFilename);
                            // The image is copied into a project resource file and any rotation is
                            // applied to that copy, leaving the chosen file as it was.
                            destFilename = designer.CreateResourceFileName(Path.GetFileNameWithoutExtension(selectedFile), ext);
                            FileIO.CopyFile(this.selectedFile, destFilename);
                            if (pdfImport.Rotation != 0)
                            {
                                ImageHelper.RotateAndOverwrite(destFilename, pdfImport.Rotation);
                            }
                        }
                        catch (Exception e)
                        {
                            if (this.OptionalParameter != null && this.OptionalParameter == "pdf")
                            {
                                designer.UI.HandleError("Cannot import pdf file.", e, "Start()");
                            }
                            else
                            {
                                designer.UI.HandleError("Cannot import image file.", e, "Start()");
                            }
                            Cancel();
                            return;
                        }
                    }
                }
                else
                {   
                    //import canceled
                    Cancel();
                    return;
                }
            }

            // currentStep is set again because QuickImageImport reaches here without going through
            // Start.
            currentStep = steps[stepID];
            // An empty path after the dialog marks that there is nothing to place and cancels.
            if (!string.IsNullOrEmpty(selectedFile))
            {
                this.hasImageSelected = true;
                currentStep.Begin();
                SizeF sizef = new SizeF(0, 0);
                imgFrame = new ImageFrame(OGdesigner.PreviewId());
                imgFrame.PlanType = imageType;

                try
                {

                    if (fileIsPdf)
                    {
                        // A PDF import that chose no single page has nothing to rasterize, so
                        // placement is canceled.
                        if (selectedPage < 0)
                        {
                            Cancel();
                            return;
                        }
                        try
                        {
                            destFilename = designer.CreateResourceFileName(Path.GetFileNameWithoutExtension(selectedFile), "png");
                            // The page becomes a PNG at the user's fixed rasterization width with
                            // the dialog's rotation; sizef gets the page size in points with the
                            // same rotation so the DPI can be derived below.
                            destFilename = IronPdfHelper.PDFPageToFixedWidthPNG(selectedFile, destFilename, selectedPage,
                                Project.Project.Instance.settings.User.DefaultRasterizationWidth, importRotateBy);
                            sizef = IronPdfHelper.PDFPageSize(selectedFile, selectedPage, importRotateBy);
                            imgFrame.Filename = destFilename;
                            // Transparency is enabled only when the designer background is white.
                            imgFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                        }
                        catch
                        {
                            //import would be redundant so flush
                            imgFrame.SourcePDFFile = null;
                            // A failed render is passed on to the outer handler, which reports it
                            // and cancels placement.
                            imgFrame.DPI = -1;
                            throw;
                        }
                        // Keeping the source page as a separate PDF is optional; failures here are
                        // only logged and placement goes on without SourcePDFFile.
                        try
                        {
                            if (Project.Project.Instance.settings.User.KeepSourcePDFs)
                            {
                                string sourcePdf = designer.CreateResourceFileName(Path.GetFileNameWithoutExtension(selectedFile), "pdf");
                                try
                                {
                                    IronPdfHelper.ExtractPage(selectedFile, sourcePdf, selectedPage);
                                    imgFrame.SourcePDFFile = sourcePdf;
                                }
                                catch { /*resource won't be created*/ }
                            }
                        }
                        catch (Exception e)
                        {
                            designer.UI.SilentlyLogError("Unable to extract page", e, "Place image or packet", selectedFile);
                            imgFrame.SourcePDFFile = null;
                        }
                    }
                    else
                    {
                        imgFrame.Filename = destFilename;
                        imgFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                    }
                }
                catch (Exception e)
                {
                    // Any render or copy failure shows a message based on the file type, logs the
                    // error and cancels.
                    if (fileIsPdf)
                    {
                        designer.UI.ShowMessageBox("Unable to start image place", "Typically this means there was not enough memory available or the image is too big. \r\n You could try creating an image of the pdf in another app. \r\n Try to keep created images below 4000px wide for better performance"
                            , MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        designer.UI.ShowMessageBox("Unable to start image place", "Typically this means there was not enough memory available or the image is too big. \r\n Usually images 4000px wide or less work, try making your image smaller."
                            , MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    designer.UI.SilentlyLogError("Cannot save as an image file.", e, "Start()", selectedFile);
                    Cancel();
                    return;
                }
                // A zero or negative scale falls back to 12.
                if (scale <= 0)
                {
                    scale = 12;
                }
                size = ImageHelper.GetDimensions(destFilename);
                designer.EntManager.SetProductScale(scale);

                // PDF path: a 612 pt wide page rendered 2550 px wide gives dpi 2550 / (612 / 72) =
                // 300, so width is 8.5 inches; at scale 48 that is 8.5 * 48 / 12 = 34, passed to
                // ConvertFeetTo as feet.
                if (sizef.Width > 0)
                {
                    double dpi = size.Width / (sizef.Width / 72d);
                    imgFrame.Width = Project.Project.Instance.Units.ConvertFeetTo((size.Width / dpi) * scale / 12d, true);
                    imgFrame.Length = Project.Project.Instance.Units.ConvertFeetTo((size.Height / dpi) * scale / 12d, true);
                }
                else
                {
                    // Image path: the file is opened read-only and size comes from its stored
                    // resolution, e.g. 3000 px at 300 dpi is 10 inches, which at scale 12 gives 10
                    // * 12 / 12 = 10.
                    using (FileStream fs = new FileStream(destFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        using (Image img = Image.FromStream(fs, false, false))
                        {
                            float width = img.PhysicalDimension.Width;
                            float height = img.PhysicalDimension.Height;
                            float hRes = img.HorizontalResolution;
                            float vRes = img.VerticalResolution;
                            imgFrame.Width = Project.Project.Instance.Units.ConvertFeetTo((width / hRes) * scale / 12f, true);
                            imgFrame.Length = Project.Project.Instance.Units.ConvertFeetTo((height / vRes) * scale / 12f, true);
                        }
                    }
                }
            }
            else
            {
                this.hasImageSelected = false;
                Cancel();
            }
        }


        /// <summary>
        /// Shows the busy indicator around the import; exceptions are swallowed so that the
        /// indicator is always turned off again.
        /// </summary>
        public void QuickImageImport(string filename)
        {
            designer.UI.ShowUIBusy(true, true);
            try
            {
                this.ImportDialog(filename);
            }
            catch
            { }
            designer.UI.ShowUIBusy(false, false);
        }

        private void Frm_UpdateTextStatus(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                designer.UI.ShowUIBusy(false, false);
            }
            else
            {
                designer.UI.ShowUIBusy(true, false);
            }
            designer.UI.RaiseUpdateUIStatus1(msg);

        }

        /// <summary>
        /// Code to execute when this command is started
        /// </summary>
        public override void Start()
        {
            // An empty filename lets OptionalParameter or the dialog supply the file.
            currentStep = steps[stepID] as OperationStep;
            ImportDialog("");
        }

        /// <summary>
        /// Code to execute when this command is canceled.
        /// Otherwise, just the base class's code gets called.
        /// </summary>
        public override void Cancel()
        {
            //Erase all temporary images
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            //Overdraw the designer in case we've drawn temporary lines that aren't really entities
            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Abort,
                string.Format("{1} - Command Canceled", basepoint.Location, StatusBarName));

            base.Cancel();
        }

        /// <summary>
        /// Code to execute when this command is executed.
        /// When this command is executed, it should perform its function
        /// and then call Cancel() to clean itself up.
        /// </summary>
        public override bool Execute()
        {
            // Cleared so the redo record holds only the frame created here.
            selectedEntities.Clear();

            if (imgFrame != null)
            {
                // The undo snapshot is taken before the layers and entities change.
                undoRedo.CreateUndo();
                // Check to make sure the background layer exists
                if (designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background) == null)
                {
                    // A missing background system layer is set up before a new image layer is
                    // added.
                    designer.EntManager.BringOldLayersIntoBackgroundGroup();
                }
                // create the image frame in document
                var x = designer.EntManager.CreateImageFrame(new Vector3(basepoint.Location.X, basepoint.Location.Y, -11), imgFrame.Width, imgFrame.Length, imgFrame.Filename);
                x.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                x.DPI = imgFrame.DPI;
                x.SourcePDFFile = imgFrame.SourcePDFFile;
                x.PlanType = imgFrame.PlanType;
                selectedEntities.Add(x);
                //rasterization splits do not convey useful information about image content. Trying to inherit names 
                string layerName = Path.GetFileNameWithoutExtension(selectedFile);
                if (layerName.Contains('_'))
                {
                    layerName = layerName.Substring(0, layerName.LastIndexOf('_'));
                }
                if (selectedPage > 1)
                {
                    layerName += "_P" + (selectedPage + 1).ToString();//this page numbers are zero based
                }

                // Each placed frame gets a new layer created from that name.
                Layer newLayer = designer.EntManager.Layers.AddPdfImageLayer(layerName);
                x.Layer = newLayer.ID;

                //add it to the designer
                OGdesigner.SceneAdd(new f[] { x }, true);
                OGdesigner.PreviewEnd();

                // The redo record of the new entity is saved before the undo item is created.
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);
                OGdesigner.Draw();

                this.designer.LayersPanel.UpdateLayers(this.designer.EntManager.Layers);
            }

            // Success is reported even when imgFrame is null; Cancel then clears the preview and
            // resets the command.
            RaiseCommandStatusChanged(StatusTypes.Success,
                string.Format("{1} - Placed an Image at {0}", basepoint.Location, StatusBarName));

            Cancel();
            return true;
        }


    }
}
