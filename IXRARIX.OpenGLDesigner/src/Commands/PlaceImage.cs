/*
 * Lets the user pick an image or a single PDF page, copies or rasterises it into the designer's
 * resource folder, shows a preview of it at the cursor, and adds it as an image frame on a new
 * layer. Start runs the import dialog and fills imgFrame with the file name, plan type and a size
 * worked out from the image's resolution and the chosen scale value. QuickPlace fills imgFrame
 * directly from an in-memory image instead. HandleMouseMove builds the preview block from imgFrame
 * once and then moves an instance of it to each pick point. Right-click calls Execute, which
 * creates the real frame at basepoint.Location, records undo and redo, and then cancels to end the
 * command.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// One-step command: a single basepoint step, with the image frame prepared in Start or
    /// QuickPlace before mouse input is acted on.
    /// </summary>
    [DisplayName("Place Image")]
    public class PlaceImage : baseOpenGLCommand
    {
        private BasepointStep basepoint;
        /// <summary>
        /// Preview id of the block instance drawn at the cursor. It is replaced on every mouse
        /// move, and ResetPreview sets it to -1 so that no stale id is deleted.
        /// </summary>
        private int blockInstanceId;
        /// <summary>
        /// Preview block built once from imgFrame; null means the next mouse move must rebuild it.
        /// </summary>
        private Display.Entities.Block baseBlock;
        /// <summary>
        /// Layer name for the placed image. Start sets it only for raster files; otherwise Execute
        /// derives it from the frame's file name.
        /// </summary>
        private string imageName = null;
        public ImageFrame imgFrame;
        /// <summary>
        /// When false, the mouse and key handlers return false without doing anything.
        /// </summary>
        private bool hasImageSelected = true;
        /// <summary>
        /// PDF page picked in the import dialog, or -1 when none was picked; it also adds a suffix
        /// to the layer name.
        /// </summary>
        private int selectedPage = -1;

        public PlaceImage(OpenGLDesigner designer) : base(designer)
        {
            _id = (int)BaseDesigner.Commands.DesignerCommands.PlaceImage;
            _name = "PlaceImage";
            _shortcutKey = "ii";
            StatusBarName = "PLACE IMAGE";
            DefineSteps();
        }

        private void DefineSteps()
        {
            basepoint = new BasepointStep(this, IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.Body, string.Format("{0} - Left-click to place Image", StatusBarName), "GetBasepoint");

            steps = new System.Collections.Generic.List<IXRARIX.BaseDesigner.Commands.OperationStep> { basepoint };
        }

        /// <summary>
        /// Nothing is needed when the basepoint step completes; the frame is created in Execute
        /// from basepoint.Location.
        /// </summary>
        protected override void StepCompleted()
        {
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            if (e.Button == MouseButtons.Right) //done with command - place the image.
            {
                // Right-click places the image through Execute, which also ends the command.
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
        }

        public override void ResetPreview()
        {
            base.ResetPreview();
            // Dropping baseBlock makes the next mouse move rebuild the preview from imgFrame.
            baseBlock = null;
            blockInstanceId = -1;
            OGdesigner.PreviewEnd();
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y);
            PickPointDisplay(currentPickPoint);

            // Set only on the move that creates the preview block in the layout designer, so the
            // view zooms to the frame once instead of on every move.
            bool zoom = false;
            // The block is built once per preview; later moves only reposition an instance of it.
            if (imgFrame != null && baseBlock == null)
            {
                //Create image entity
                var ents = new System.Collections.Generic.List<Display.Entities.Entity>();
                ents.AddRange(OpenGLDesigner.EntityConvert.toDispEntity(imgFrame, imgFrame.Color));

                //put them into a block
                baseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), ents);

                OGdesigner.PreviewAdd(baseBlock);
                if (OGdesigner.DesignerName == "layout")
                {
                    zoom = true;
                }
            }

            if (baseBlock != null)
            {
                // The previous cursor instance is removed first so only one copy follows the
                // mouse. The id starts at 0 or -1, which skips the delete.
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }

                //Create a block instance at the position
                var position = OpenGLDesigner.EntityConvert.toVector(currentPickPoint.Point);

                // A fresh id is used on each move; the instance refers to the shared block by its
                // AppId and sits on a plane at the pick point.
                blockInstanceId = OGdesigner.PreviewId();
                var block = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(position), baseBlock.AppId);
                OGdesigner.PreviewAdd(block);

                if (zoom)
                {
                    OGdesigner.ZoomRectangle(imgFrame);
                }
            }

            // When zooming, Draw is not called on this move.
            if (zoom)
            {
                zoom = false;
            }
            else
            {
                OGdesigner.Draw();
            }
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Body, string.Format("{1} - Left-click to place at location: {0} or right-click to place at 0,0", currentPickPoint.Point, StatusBarName));
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (!hasImageSelected)
            {
                return false;
            }
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Turns a status message into the busy indicator: non-empty text shows the UI as busy,
        /// empty or null text clears it, and the text is passed on either way.
        /// </summary>
        private void Frm_UpdateTextStatus(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                designer.UI.ShowUIBusy(false);
            }
            else
            {
                designer.UI.ShowUIBusy(true);
            }
            designer.UI.RaiseUpdateUIStatus1(msg);
        }

        public void QuickPlace(Image img)
        {
            // With no image there is nothing to place, so the command is cancelled.
            if (img == null)
            {
                Cancel();
                return;
            }
            // Saves the in-memory image as a PNG in the resource folder, named from imageName.
            var filename = designer.CreateResourceFileName(imageName, "png");
            FileIO.SaveImageAsPNG(filename, img);
            currentStep = steps[stepID];
            hasImageSelected = true;
            // Unlike Start, the frame's width and length here are the raw pixel counts, with no
            // resolution or scale conversion, and currentStep.Begin is not called.
            imgFrame = new ImageFrame(OGdesigner.PreviewId());
            imgFrame.Width = img.Width;
            imgFrame.Length = img.Height;
            imgFrame.Filename = filename;
            imgFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        #region Start
        public override void Start()
        {
            currentStep = steps[stepID];
            hasImageSelected = true;

            //Try to get file name passed in by user from the command line
            var fname = "";
            string newFile = null;

            // Starting scale value comes from the last import; it is divided by 12 when the frame
            // is sized at the end of Start.
            int useRotation = Project.Project.Instance.settings.LastImportScaleFactor;

            // A file passed on the command line preloads the dialog and resets the value to 12. A
            // confirmed dialog replaces the value with its own scale factor anyway.
            if (!string.IsNullOrEmpty(OptionalParameter) && File.Exists(OptionalParameter))
            {
                fname = OptionalParameter;
                useRotation = 12;
            }

            PDFImport.SearchType searchDir = PDFImport.SearchType.All;
            bool isPdf = false;
            int rotation = 0;
            ImageFrame.ReferenceType refType = IXRARIX.BaseDesigner.Drawing.ImageFrame.ReferenceType.Unknown;

            using (PDFImport pdfImport = new PDFImport(designer))
            {
                pdfImport.OpenPDFDialog(fname, Project.Project.Instance.settings.LastFolderBrowsed, searchDir);

                pdfImport.AllowMultiSelect = false;
                pdfImport.HideIndividualScale();

                // Any dialog result other than OK cancels the command.
                if (pdfImport.BeginImport(designer) == DialogResult.OK)
                {
                    rotation = pdfImport.Rotation;
                    isPdf = pdfImport.FileIsPdf;
                    refType = pdfImport.ImageType;
                    useRotation = (int)pdfImport.GetScaleFactor;
                    fname = pdfImport.SelectedFilename;

                    if (pdfImport.FileIsPdf)
                    {
                        // Only a single selected PDF page can be placed; selecting none or several
                        // cancels the command.
                        if (pdfImport.SelectedPages != null && pdfImport.SelectedPages.Count == 1)
                        {
                            selectedPage = pdfImport.SelectedPages[0];
                        }
                        else
                        {
                            Cancel();
                            return;
                        }
                    }
                    else //jpg/bmp/png
                    {
                        try
                        {
                            // The extension is lowercased without its dot, so ".JPG" becomes
                            // "jpg". A name with no extension makes Substring throw and lands in
                            // the catch below.
                            var ext = Path.GetExtension(pdfImport.SelectedFilename).ToLower();
                            ext = ext.Substring(1, ext.Length - 1);

                            Project.Project.Instance.settings.LastFolderBrowsed = Path.GetDirectoryName(pdfImport.SelectedFilename);

                            imageName = Path.GetFileNameWithoutExtension(fname);

                            //Copy to Resource folder
                            newFile = designer.CreateResourceFileName(imageName, ext);
                            // The image is copied into the resource folder, and any rotation is
                            // applied to the copy at newFile.
                            FileIO.CopyFile(fname, newFile);

                            if (rotation != 0)
                            {
                                ImageHelper.RotateAndOverwrite(newFile, rotation);
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure the error is shown and the command is cancelled.
                            if (OptionalParameter != null && OptionalParameter == "pdf")
                            {
                                designer.UI.HandleError("Cannot import pdf file.", ex, "Start()");
                            }
                            else
                            {
                                designer.UI.HandleError("Cannot import image file.", ex, "Start()");
                            }
                            Cancel();
                            return;
                        }
                    }
                }
                else
                {
                    Cancel();
                    return;
                }
            }

            // An empty file name leaves the command with no image: the input handlers stop acting
            // and the command is cancelled.
            if (!string.IsNullOrEmpty(fname))
            {
                hasImageSelected = true;
                currentStep.Begin();


                //Image the first page if pdf?
                imgFrame = new ImageFrame(OGdesigner.PreviewId());
                imgFrame.PlanType = refType;
                SizeF size = new SizeF(0f, 0f);
                string sourcepdfname;
                try
                {

                    if (isPdf)
                    {
                        //Make a png image and PDF
                        if (selectedPage < 0)
                        {
                            Cancel();
                            return;
                        }

                        //Try create an image layer
                        try
                        {
                            newFile = designer.CreateResourceFileName(Path.GetFileNameWithoutExtension(fname), "png");

                            // Rasterises the chosen page to a PNG at the user's default
                            // rasterization width, rotated as picked. The returned path replaces
                            // newFile and is the file the sizing step below reads.
                            newFile = IronPdfHelper.PDFPageToFixedWidthPNG(
                                    fname,
                                        newFile,
                                        selectedPage, Project.Project.Instance.settings.User.DefaultRasterizationWidth, rotation);

                            //Auto DPI
                            size = IronPdfHelper.PDFPageSize(fname, selectedPage, rotation);

                            imgFrame.Filename = newFile;
                            imgFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                        }
                        catch
                        {
                            // On failure the frame's PDF data is cleared and the exception is
                            // rethrown to the outer handler, which shows a message and cancels.
                            imgFrame.SourcePDFFile = null;
                            imgFrame.DPI = -1;
                            throw;
                        }

                        //Try to trim out the pdf up to this page or at least copy the pdf in
                        try
                        {
                            // With KeepSourcePDFs, the chosen page is extracted to a PDF in the
                            // resource folder; if extraction fails, the whole source PDF is copied
                            // instead.
                            if (Project.Project.Instance.settings.User.KeepSourcePDFs)
                            {
                                sourcepdfname = designer.CreateResourceFileName(Path.GetFileNameWithoutExtension(fname), "pdf");

                                try
                                {
                                    IronPdfHelper.ExtractPage(fname, sourcepdfname, selectedPage);
                                    imgFrame.SourcePDFFile = sourcepdfname;
                                }
                                catch
                                {
                                    FileIO.CopyFile(fname, sourcepdfname);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors here are only logged, and the image is still placed without a
                            // linked source PDF.
                            designer.UI.SilentlyLogError("Unable to extract page", ex, "Place image or packet", fname);
                            imgFrame.SourcePDFFile = null;
                        }
                    }
                    else
                    {
                        imgFrame.Filename = newFile;
                        imgFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                    }
                }
                catch (Exception e)
                {
                    designer.UI.ShowMessageBox("Unable to start image place", "Typically this means there was not enough memory available or the image is too big. \r\n Usually images 4000px wide or less work, try making your image smaller.");
                    designer.UI.SilentlyLogError("Cannot save as an image file.", e, "Start()", fname);
                    Cancel();
                    return;
                }

                // A non-positive scale value falls back to 12.
                if (useRotation <= 0)
                { useRotation = 12; }
                if (designer.DesignerDataKind == IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.LM_DESIGNER)
                {
                    designer.EntManager.SetProductScale(useRotation);
                }

                //Set Image Width/Height
                using (FileStream fileStream = new FileStream(newFile, FileMode.Open, FileAccess.Read))
                using (System.Drawing.Image tmp = System.Drawing.Image.FromStream(fileStream, false, false))
                {
                    float hPixelWidth = tmp.PhysicalDimension.Width, hPixelHeight = tmp.PhysicalDimension.Height;
                    float hResolution = tmp.HorizontalResolution, vResolution = tmp.VerticalResolution;
                    imgFrame.Width = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(hPixelWidth / hResolution * useRotation / 12f);
                    imgFrame.Length = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(hPixelHeight / vResolution * useRotation / 12f);
                }
            }
            else
            {
                hasImageSelected = false;
                Cancel();
            }
        }
        #endregion Start

        /// <summary>
        /// Ends the command without saving
        /// </summary>
        public override void Cancel()
        {
            // Clears the preview and the selection and redraws before the base command ends.
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            base.Cancel();
        }
        #region Execute

        /// <summary>
        /// Ends the command and save the added shapes into the entities.
        /// </summary>
        /// <returns>True, if the command is end successfully.</returns>
        public override bool Execute()
        {
            selectedEntities.Clear();

            if (imgFrame != null)
            {
                // Opens the undo record before the frame is created; the redo is recorded after
                // the frame is added to the scene.
                undoRedo.CreateUndo(null);

                // If there is no background system layer, the older layers are first gathered into
                // the background group.
                if (designer.EntManager.Layers.GetSystemLayerByType(BaseDesigner.EntityManager.LayerManager.SystemLayers.Background) == null)
                {
                    designer.EntManager.BringOldLayersIntoBackgroundGroup();
                }

                //Create a layer for the images.
                ImageFrame im = designer.EntManager.CreateImageFrame(new Vector3(basepoint.Location.X, basepoint.Location.Y, -11), imgFrame.Width, imgFrame.Length, imgFrame.Filename);
                im.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;             

                // Only these attributes are copied from the prepared frame; transparency is worked
                // out again from the current back colour.
                im.DPI = imgFrame.DPI;
                im.SourcePDFFile = imgFrame.SourcePDFFile;
                im.PlanType = imgFrame.PlanType;
                selectedEntities.Add(im);

                // Without a name from Start, the name comes from the frame's file name. Text from
                // the last underscore on is dropped, and pages above 1 add a suffix, so
                // "site_plan_3.png" on page 2 gives "site_plan_P2".
                if (imageName == null)
                {
                    imageName = Path.GetFileNameWithoutExtension(imgFrame.Filename);
                    if (imageName.Contains("_"))
                    {
                        imageName = imageName.Substring(0, imageName.LastIndexOf('_'));
                    }
                    if (selectedPage > 1) { imageName = imageName + "_P" + selectedPage.ToString(); }
                }

                // Each placement gets a new image layer with that name, and the frame is put on
                // it.
                var newLayer = designer.EntManager.Layers.AddPdfImageLayer(imageName);
                im.Layer = newLayer.ID;

                OGdesigner.SceneAdd(new Entity[]{im}, true);

                OGdesigner.PreviewEnd();
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();
                OGdesigner.Draw();
                designer.LayersPanel.UpdateLayers(designer.EntManager.Layers);
            }

            // Execute always ends with Cancel, so one run places at most one image.
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Complete, string.Format("{1} - Placed an image at {0} ", basepoint.Location, StatusBarName));
            Cancel();
            return true;
        }
        #endregion Execute
    }
}
