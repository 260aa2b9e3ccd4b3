/*
 * Replaces the background image of one or more designs with pages rasterized from a PDF chosen in
 * a dialog. Start gathers the dialog's choices and starts ImportPacket. ImportPacket splits the
 * PDF into images in a fresh temp folder on a worker task. Then, for each design, it copies its
 * page into the design's resources, hides the visible background layers, erases the "Revisions"
 * layer and places a new ImageFrame, optionally with difference clouds. One UndoRedo per design
 * records the before-state during the import; Execute fills in the after-state and commits them.
 * Execute and Cancel both finish through EndCleanup, which deletes the temp files and clears the
 * shared dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Common.Windows;
using IXRARIX.ControlsDesigner;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.UndoRedo;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.Commands
{
    /// <summary>
    /// A command whose work runs mostly outside Start and Execute: Start only collects input, and
    /// ImportPacket calls Execute or Cancel itself when it finishes.
    /// </summary>
    class ReplaceBackgrounds : baseOpenGLCommand
    {
        /// <summary>
        /// Maps a design ID to the PDF page value picked for it. Several designs can share one
        /// page, so the values may repeat.
        /// </summary>
        Dictionary<int, int> backgroundsToReplace;
        ImageFrame.ReferenceType imageType = ImageFrame.ReferenceType.Unknown;
        int rotation;
        bool performCloud;
        string filePath;
        /// <summary>
        /// Keyed by the page values of backgroundsToReplace and holding the rasterized file for
        /// each page; null until the split succeeds and again after EndCleanup.
        /// </summary>
        Dictionary<int, string> imageFilePaths;
        /// <summary>
        /// Per design ID, the new ImageFrame plus any cloud entities; these become that design's
        /// after-state in Execute.
        /// </summary>
        Dictionary<int, List<Entity>> createdEnts;
        /// <summary>
        /// Per design ID, the entities of the background layers that were hidden; Execute merges
        /// them into the after-state.
        /// </summary>
        Dictionary<int, List<Entity>> modifiedEnts;
        /// <summary>
        /// Unique temp folder for the rasterized pages, deleted in EndCleanup.
        /// </summary>
        string outputDir;

        /// <summary>
        /// One UndoRedo per design, so each design gets its own undo point rather than a single one
        /// on the active designer.
        /// </summary>
        Dictionary<int, BaseDesigner.UndoRedo> undoRedos;

        public ReplaceBackgrounds(BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = nameof(ReplaceBackgrounds);
            this._shortcutKey = "";
            this.StatusBarName = "Replace Backgrounds";
        }
        /// <summary>
        /// On OK with at least one design selected, Start returns without raising a status.
        /// ImportPacket is async void, so the work continues after Start returns and ends in
        /// Execute or Cancel.
        /// </summary>
        public override void Start()
        {

            using (frmReplaceBackground frm = new frmReplaceBackground())
            {
                frm.Size = designer.Size;
                if (frm.ShowDialog(new WindowWrapper(designer.Handle)) == DialogResult.OK)
                {
                    backgroundsToReplace = frm.DesignsToReplacePageNumbers;
                    performCloud = frm.CloudDifferences;
                    filePath = frm.selectedFilePath;
                    imageType = frm.ImageType;
                    rotation = frm.Rotation;
                    // An empty or missing selection is treated like pressing Cancel.
                    if (backgroundsToReplace == null || backgroundsToReplace.Count <= 0)
                    {
                        Cancel();
                        return;
                    }
                    // The busy display set here stays on until Execute or Cancel turns it off.
                    designer.UI.ShowUIBusy(true, true);
                    designer.UseWaitCursor = true;
                    ImportPacket();
                    return;
                }
            }
            Cancel();
        }

        /// <summary>
        /// Drops the base command's pending undo snapshot, clears the busy state and deletes temp
        /// files before reporting the cancel. ImportPacket calls it on every failure path.
        /// </summary>
        public override void Cancel()
        {
            undoRedo.ForgetBefore();
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;
            EndCleanup();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Cancel, string.Format("{0} - Command Canceled", this.StatusBarName));
        }

        /// <summary>
        /// Builds each design's after-state: a redo snapshot re-pointed to that design's entity
        /// manager, holding its created entities plus any modified ones not already present by ID.
        /// Example: created {7, 8} and modified {3, 7} give {7, 8, 3}.
        /// </summary>
        public override bool Execute()
        {
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;
            if(undoRedos != null)
            {
                foreach (int id in undoRedos.Keys)
                {
                    // A design whose drawing data is gone by now is skipped, and its undo record
                    // is not committed.
                    BaseDesignerData data = Project.Project.Instance.GetDrawingData(id);
                    if (data != null && data.EntMgr != null)
                    {
                        undoRedos[id].CreateRedo(designer, null);
                        LayoutMemento layoutMem = undoRedos[id].GetAfter as LayoutMemento;
                        if (layoutMem != null)
                        {
                            layoutMem.ChangeEntManager(data.EntMgr);
                        }
                        if (createdEnts != null && createdEnts.ContainsKey(id))
                        {
                            undoRedos[id].GetAfter.Ents = createdEnts[id].ToArray();
                        }
                        if(modifiedEnts != null && modifiedEnts.ContainsKey(id))
                        {
                            if(undoRedos[id].GetAfter.Ents == null)
                            {
                                undoRedos[id].GetAfter.Ents = modifiedEnts[id].ToArray();
                            }
                            else
                            {
                                List<Entity> ents = new List<Entity>();
                                ents.AddRange(undoRedos[id].GetAfter.Ents);
                                foreach(Entity ent in modifiedEnts[id])
                                {
                                    if (ents.FirstOrDefault(x => x.ID == ent.ID) == null)
                                    {
                                        ents.Add(ent);
                                    }
                                }
                                undoRedos[id].GetAfter.Ents = ents.ToArray();
                            }
                        }

                        // Each design gets its own undo point under its own ID.
                        designer.UndoRedo.CommitUndoPoint("Replace Background", undoRedos[id], id);
                    }
                }
            }
            EndCleanup();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Execute, string.Format("{0} - Backgrounds Replaced", this.StatusBarName));
            return true;
        }

        /// <summary>
        /// Runs on the UI thread except for the PDF split. Once the task is registered, the finally
        /// block reports completion on every path, including the early returns.
        /// </summary>
        async void ImportPacket()
        {
            // No token means the task could not be registered, and the command is canceled.
            IXRARIX.BaseDesigner.Project.AsyncManager.AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("ImportPacket");
            if (token == null)
            {
                Cancel();
                return;
            }
            try
            {
                outputDir = null;
                do
                {
                    // Draws random names until one does not exist yet. The trailing separator
                    // makes the result a folder path for the split output.
                    outputDir = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "\\");
                } while (Directory.Exists(outputDir));
                try
                {
                    Directory.CreateDirectory(outputDir);
                }
                catch (Exception er)
                {
                    designer.UI.HandleError("Unable to replace backgrounds", er);
                    Cancel();
                    return;
                }
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.BusyBoxText, string.Format("{0} - Splitting pdf...", this.StatusBarName));
                //Split packets
                try
                {
                    // The split runs on the thread pool and writes the field from there. After the
                    // await, the method continues on the captured WinForms synchronization
                    // context, where the scene and layer calls below are made. Pages are
                    // rasterized to the user's default width, with the chosen rotation.
                    await Task.Run(() => imageFilePaths = IronPdfHelper.PDFPacketToFixedWidthImages(filePath, outputDir, Project.Project.Instance.settings.User.DefaultRasterizationWidth, backgroundsToReplace.Values.ToList(), rotation));
                }
                catch (Exception er)
                {
                    designer.UI.HandleError("Unable to replace background", er);
                    Cancel();
                    return;
                }
                // A null result is the splitter's way of reporting failure without throwing.
                if (imageFilePaths == null)
                {
                    designer.UI.ShowMessageBox("Unable to import pdf", "The pdf failed to be imported.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    Cancel();
                    return;
                }

                //Verify we have pages for each design
                HashSet<int> pages = new HashSet<int>();
                // Duplicate pages collapse. For example, three designs on pages {0, 0, 2} need
                // only two images. This check only compares counts; a specific missing page is
                // caught per design at the ContainsKey test below.
                foreach (int page in backgroundsToReplace.Values)
                {
                    pages.Add(page);
                }
                if (imageFilePaths.Count < pages.Count)
                {
                    designer.UI.ShowMessageBox("Unable to import pdf", "Not all pages of the pdf could be imported", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    Cancel();
                    return;
                }
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.BusyBoxText, string.Format("{0} - Replacing backgrounds...", this.StatusBarName));

                // Failures are collected and the failing design is skipped, so other designs still
                // get processed.
                List<string> errors = new List<string>();

                createdEnts = new Dictionary<int, List<Entity>>();
                modifiedEnts = new Dictionary<int, List<Entity>>();
                undoRedos = new Dictionary<int, BaseDesigner.UndoRedo>();
                // Designs with no drawing data or entity manager are skipped silently, without an
                // error entry.
                foreach (int id in backgroundsToReplace.Keys)
                {
                    BaseDesignerData data = Project.Project.Instance.GetDrawingData(id);
                    if (data != null && data.EntMgr != null)
                    {
                        if (!imageFilePaths.ContainsKey(backgroundsToReplace[id]))
                        {
                            errors.Add(string.Format("{0} - Could not import background.", data.Name));
                            continue;
                        }

                        List<ImageFrame> ims = data.EntMgr.GetAllType<ImageFrame>();
                        string filepath = null;
                        try
                        {
                            // When the rasterized file's name would make the resource path too
                            // long, a short name is built from the page value plus one. For
                            // example, page 4 becomes PDF_5.png.
                            if (data.ResourceFileNameTooLong(imageFilePaths[backgroundsToReplace[id]]))
                            {
                                filepath = data.CreateResourceFileName(string.Format(@"PDF_{0}.png", backgroundsToReplace[id] + 1));
                            }
                            else
                            {
                                filepath = data.CreateResourceFileName(imageFilePaths[backgroundsToReplace[id]]);
                            }
                            // Any failure up to here skips the design before its layers or undo
                            // state are touched.
                            FileIO.CopyFile(imageFilePaths[backgroundsToReplace[id]], filepath);
                        }
                        catch
                        {
                            errors.Add(string.Format("{0} - Failed to load new background image.", data.Name));
                            continue;
                        }

                        // The copied image's pixel size is later compared with the old frames to
                        // find one to align with.
                        int width = 0, height = 0;
                        try
                        {
                            System.Drawing.Size size = ImageHelper.GetDimensions(filepath);
                            width = size.Width;
                            height = size.Height;
                        }
                        catch
                        {
                            errors.Add(string.Format("{0} - Failed to load new background image.", data.Name));
                            continue;
                        }

                        // The PDFGroup system layer is the parent whose child layers hold the
                        // current background images.
                        Layer background = data.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFGroup);
                        Layer revision = null;
                        foreach(Layer l in data.EntMgr.Layers.GetAllTopLayers())
                        {
                            // The revisions layer is the first top-level non-system layer named
                            // "Revisions" whose GlobalID is zero or below.
                            if(l.Name == "Revisions" && !l.IsSystemLayer && l.GlobalID <= 0)
                            {
                                revision = l;
                                break;
                            }
                        }

                        if(background == null)
                        {
                            // Older designs keep backgrounds outside the group, so they are moved
                            // into it and the lookup is repeated. If it is still null, the hiding
                            // step below is skipped.
                            data.EntMgr.BringOldLayersIntoBackgroundGroup();
                            background = data.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFGroup);
                        }

                        //find a background that matches the dimensions of the new one being added
                        ImageFrame origin = null;
                        // Frames of the chosen plan type are preferred. If none match, every
                        // ImageFrame stays a candidate.
                        IEnumerable<ImageFrame> result = ims.Where(x => x.PlanType == imageType);
                        if(result != null && result.Count() > 0)
                        {
                            ims = result.ToList();
                        }
                        // origin is overwritten on every pass, so without a same-size frame on a
                        // visible layer it ends as the last frame examined. A same-size frame
                        // stops the loop only if its layer is not hidden. Frames whose file cannot
                        // be read are passed over by the empty catch.
                        foreach (ImageFrame im in ims)
                        {
                            origin = im;
                            try
                            {
                                System.Drawing.Size dim = ImageHelper.GetDimensions(im.Filename);
                                if (dim.Width == width && dim.Height == height)
                                {
                                    origin = im;
                                    Layer parent1 = data.EntMgr.Layers.GetLayer(im.Layer);
                                    if (parent1 != null && parent1.Mode != Layer.Modes.Hidden)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }

                        // The before-snapshot is taken before any change to this design. It is
                        // re-pointed to the design's own entity manager, because the designer may
                        // be showing a different design.
                        BaseDesigner.UndoRedo undoRedo = new BaseDesigner.UndoRedo(designer);
                        undoRedo.CreateUndo(designer, null);
                        LayoutMemento layoutMem = undoRedo.GetBefore as LayoutMemento;

                        if (layoutMem != null)
                        {
                            layoutMem.ChangeEntManager(data.EntMgr);
                        }
                        // Stored at this point, so Execute still commits this design's undo record
                        // even if a later step for it adds an error and continues.
                        undoRedos[id] = undoRedo;
                        if (background != null && background.HasChildren)
                        {
                            foreach(Layer child in background.GetChildren)
                            {
                                // Only visible background layers are captured and hidden; layers
                                // already hidden stay out of the undo state.
                                if (child.Mode != Layer.Modes.Hidden)
                                {
                                    Entity[] ents = data.EntMgr.GetEntitiesByLayer(child.ID, false);
                                    if(ents != null)
                                    {
                                        foreach(Entity ent in ents)
                                        {
                                            if(ent != null)
                                            {
                                                if (!modifiedEnts.ContainsKey(id))
                                                {
                                                    modifiedEnts.Add(id, new List<Entity>());
                                                }
                                                modifiedEnts[id].Add(ent);
                                            }
                                        }
                                        // Entities are merged into the before-state by ID, so an
                                        // entity on two layers or passes is recorded once.
                                        if(undoRedo.GetBefore.Ents == null)
                                        {
                                            undoRedo.GetBefore.Ents = ents;
                                        }
                                        else
                                        {
                                            List<Entity> m_ents = new List<Entity>();
                                            m_ents.AddRange(undoRedo.GetBefore.Ents);
                                            foreach (Entity ent in ents)
                                            {
                                                if (m_ents.FirstOrDefault(x => x.ID == ent.ID) == null)
                                                {
                                                    m_ents.Add(ent);
                                                }
                                            }
                                            undoRedo.GetBefore.Ents = m_ents.ToArray();
                                        }
                                        // The active design needs its scene and layers panel
                                        // updated. Other designs only need the layer mode changed
                                        // in their data.
                                        if (id == designer.DesignerID)
                                        {
                                            OGdesigner.SceneRemove(ents);
                                            OGdesigner.LayersPanel.ChangeLayerState(child.ID, BaseDesigner.Drawing.Layer.Modes.Hidden);
                                        }
                                        else
                                        {
                                            child.Mode = BaseDesigner.Drawing.Layer.Modes.Hidden;
                                        }
                                    }
                                }
                            }
                        }
                        if(revision != null)
                        {
                            // Revision entities are added to the before-state without an ID check,
                            // so undo can restore them after the erase.
                            Entity[] ents = data.EntMgr.GetEntitiesByLayer(revision.ID, false);
                            if(ents != null)
                            {
                                List<Entity> m_ents = new List<Entity>();
                                if(undoRedos[id].GetBefore.Ents != null)
                                {
                                    m_ents.AddRange(undoRedos[id].GetBefore.Ents);
                                }
                                m_ents.AddRange(ents);
                                undoRedos[id].GetBefore.Ents = m_ents.ToArray();

                                if(id == designer.DesignerID)
                                {
                                    OGdesigner.SceneRemove(ents);
                                    // WriteUndo is off because this command's undo record already
                                    // covers the erase. The current command is switched to the
                                    // erase only for the duration of QuickErase and then set back
                                    // to this command.
                                    OpenGLDesigner.Commands.Erase erase = new OpenGLDesigner.Commands.Erase(OGdesigner) { WriteUndo = false };
                                    erase.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                    OGdesigner.SetCurrentCommand(erase);
                                    erase.QuickErase(ents);
                                    OGdesigner.SetCurrentCommand(this);
                                }
                                else
                                {
                                    try
                                    {
                                        // Failures while erasing revisions in a non-active design
                                        // are ignored and do not add an error.
                                        Erase.QuickEraseOtherDesign(ents, id, true, false);
                                    }
                                    catch { }
                                }
                            }
                        }

                        ImageFrame newImage = null;
                        // With no frame to copy, the size comes from the image. The dimension is
                        // divided by its resolution to get inches, multiplied by the last import
                        // scale and divided by 12 for feet. For example, 2400 at 200 per inch with
                        // scale 48 gives 12 × 48 / 12 = 48 feet, then converted to project units.
                        if (origin == null && width > 0 && height > 0) //if we can't find a background to use as reference create one at best size
                        {
                            try
                            {
                                int multBy = Project.Project.Instance.settings.LastImportScaleFactor;
                                using (var stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                                {
                                    using (var image = System.Drawing.Image.FromStream(stream, false, false))
                                    {
                                        float pdfWidthInInches = image.PhysicalDimension.Width;
                                        float pdfHeightInInches = image.PhysicalDimension.Height;
                                        float pixelsPerInchX = image.HorizontalResolution;
                                        float pixelsPerInchY = image.VerticalResolution;

                                        double widthInFeet = Project.Project.Instance.Units.ConvertFeetTo(((pdfWidthInInches / pixelsPerInchX) * multBy) / 12f, true);
                                        double heightInFeet = Project.Project.Instance.Units.ConvertFeetTo(((pdfHeightInInches / pixelsPerInchY) * multBy) / 12f, true);
                                        newImage = data.EntMgr.CreateImageFrame(new Vector3(0, 0, -11), widthInFeet, heightInFeet, filepath);
                                    }
                                }
                            }
                            catch
                            {
                                errors.Add(string.Format("{0} - Could not place a new image at last scale", data.Name));
                                continue;
                            }
                        }
                        else if(origin != null)
                        {
                            // The new frame reuses the old frame's basepoint, width, length and
                            // DPI, so it covers the same area as the background it replaces.
                            newImage = data.EntMgr.CreateImageFrame(origin.Basepoint, origin.Width, origin.Length, filepath, -1);
                            newImage.DPI = origin.DPI;
                        }
                        else
                        {
                            // Reached only when no old frame exists and the copied image's size
                            // came back as zero.
                            errors.Add(string.Format("{0} - Could not read image size", data.Name));
                            continue;
                        }


                        // The after-state for this design starts from the new image. Cloud
                        // entities are added below; the background entities recorded as modified
                        // above are kept.
                        createdEnts[id] = new List<Entity>();
                        // Ensures Execute finds an entry for this design even when no background
                        // layer was hidden.
                        if (!modifiedEnts.ContainsKey(id))
                        {
                            modifiedEnts[id] = new List<Entity>();
                        }
                        createdEnts[id].Add(newImage);
                        // Transparency is enabled only when the designer's background color is
                        // white.
                        newImage.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == System.Drawing.Color.White;
                        newImage.SourcePDFFile = filePath;
                        newImage.PlanType = imageType;

                        // The layer name drops the last underscore and everything after it. For
                        // example, "Site_Plan_rev3.pdf" gives "Site_Plan".
                        string layerName = Path.GetFileNameWithoutExtension(filePath);
                        if (layerName.Contains("_"))
                        {
                            layerName = layerName.Substring(0, layerName.LastIndexOf('_'));
                        }
                        // Every run adds a new PDF image layer per design and puts the new frame
                        // on it.
                        Layer layer = data.EntMgr.Layers.AddPdfImageLayer(layerName);
                        newImage.Layer = layer.ID;

                        if (Project.Project.Instance.ActiveDesigner != null && id == Project.Project.Instance.ActiveDesigner.DesignerID)
                        {
                            OGdesigner.LayersPanel.UpdateLayers(Project.Project.Instance.GetDrawingEntities(designer.DesignerID).Layers);
                        }

                        // Compares the old frame (which may be null) with the new one. Returned
                        // entities join the created set and are drawn at once for the active
                        // design.
                        if (performCloud)
                        {
                            CompareImages compareImages = new CompareImages(OGdesigner);
                            List<Entity> compareEnts = compareImages.QuickCompare(origin, newImage, data.EntMgr, id == designer.DesignerID);
                            if(compareEnts != null)
                            {
                                if (id == designer.DesignerID)
                                {
                                    OGdesigner.SceneAdd(compareEnts);
                                    OGdesigner.Draw();
                                }
                                foreach(Entity compareEnt in compareEnts)
                                {
                                    if(compareEnt != null)
                                    {
                                        createdEnts[id].Add(compareEnt);
                                    }
                                }
                            }
                        }
                        // Runs for each design whether or not it is the active one, after the new
                        // image and layer exist.
                        Project.Project.Instance.UI.SyncViewportBackgroundLayers(id);
                        if (id == designer.DesignerID)
                        {
                            OGdesigner.SceneAdd(new Entity[] { newImage });
                            OGdesigner.Draw();
                        }
                    }
                }

                // All errors are combined into one message box, one per line, after every design
                // has been processed.
                if (errors.Count >= 1)
                {
                    string error = "Some designs failed to have their backgrounds replaced:";
                    foreach (string er in errors)
                    {
                        error = string.Format("{0}\r\n{1}", error, er);
                    }
                    designer.UI.ShowMessageBox("Unable to import pdf", error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                // Called even when every design failed; it commits whatever undo records were
                // stored and then cleans up.
                Execute(); //only execute at the end so all the UI is updated only once per programmatic design.
            }
            catch (Exception e)
            {
                // Any unexpected exception cancels the whole command, but layer changes already
                // made to earlier designs remain.
                designer.UI.HandleError("Unable to replace background", e);
                Cancel();
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Deletes only the temp rasterized pages; the copies made in the designs' resources are
        /// kept. Delete errors are swallowed, and Directory.Delete is non-recursive, so a folder
        /// still holding files stays in place. Clearing the dictionaries afterwards leaves nothing
        /// for a later Execute to commit.
        /// </summary>
        private void EndCleanup()
        {
            if (imageFilePaths != null)
            {
                foreach (string path in imageFilePaths.Values)
                {
                    if (File.Exists(path))
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch
                        {

                        }
                    }
                }
                // Cleared so a second cleanup does not try to delete the files again.
                imageFilePaths = null;
            }
            if (outputDir != null)
            {
                if(Directory.Exists(outputDir))
                {
                    try
                    {
                        Directory.Delete(outputDir);
                    }
                    catch
                    {

                    }
                }
                outputDir = null;
            }
            createdEnts = null;
            modifiedEnts = null;
            undoRedos = null;
        }
    }
}
