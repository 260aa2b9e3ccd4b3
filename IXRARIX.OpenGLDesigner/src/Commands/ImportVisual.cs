/*
 * Imports a zipped visual export file into the current scene. The archive is extracted into a new
 * scratch folder under the project temp path. If that folder holds Visual.dat, the scene is
 * cleared and the file is read through VisualBinReader, and undo/redo entries are recorded. Every
 * entity is then pushed to the view in batches, with a redraw after each full batch. Execute picks
 * the file through a dialog, QuickImport takes a path directly, and both finish by removing the
 * scratch folder and reporting completion.
 */
using System;
using System.Windows.Forms;
using System.IO;
using IXRARIX.Common;
using IXRARIX.CADImportExport;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using System.IO.Compression;
using IXRARIX.BaseDesigner;
using System.Linq;
using System.Collections.Generic;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ImportVisual : baseOpenGLCommand
    {
        public ImportVisual(OpenGLDesigner designer) : base(designer)
        {
            this._id = 240;
            this._name = "ImportVisual";
            this._shortcutKey = "ko";
            StatusBarName = "IMPORT VISUAL";
        }


        /// <summary>
        /// Takes a known path and skips the file dialog and its filter check that Execute applies.
        /// </summary>
        public void QuickImport(string filename)
        {
            DoVisualImport(filename);
        }


        private void DoVisualImport(string filename)
        {
            //A unique temporary directory unique to the application
            string destDirName = Project.Project.Instance.Properties.ProjectTempPath + "ImportVSL_" + Path.GetRandomFileName() + "\\";

            // An exception while creating or clearing the scratch folder aborts the import. A
            // false return from DeleteEntireDirectory is only reported, and extraction still goes
            // ahead.
            string error = string.Empty;

            try
            {
                FileIO.CreateAndValidateDirectory(destDirName);

                if (!FileIO.DeleteEntireDirectory(destDirName, false, ref error))

                    MessageBox.Show("Unable to delete scratch directory: " + error);
            }
            catch (Exception ex)
            { MessageBox.Show("Unable to delete scratch directory: " + ex.Message); return; }

            ZipFile.ExtractToDirectory(filename, destDirName);


            // Without Visual.dat the scene is left untouched, but the scratch folder is still
            // removed and Done is still raised.
            if (File.Exists(destDirName + "Visual.dat")) // Visual 
            {
                // Undo is opened before the scene is cleared. The redo receives the entities only
                // after Read succeeds, and CreateUndoItem then records the pair.
                undoRedo.CreateUndo(null);
                base.OGdesigner.SceneClear();

                VisualBinReader reader = new VisualBinReader(destDirName, "Visual.dat", OGdesigner.EntManager, Project.Project.Instance);

                try
                {
                    var entities = reader.Read();

                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    undoRedo.CreateRedo(entities);
                    CreateUndoItem(null);
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to import Visual bin file", ex);
                }

                List<BaseDesigner.Drawing.Entity> ents = new List<Entity>();
                int ctr = 0;
                int partialUpdate = 0;

                base.OGdesigner.EntManager.CleanupEntities();

                foreach (var e in base.OGdesigner.EntManager.GetAllEntities())
                {
                    ents.Add(e);
                    ++ctr;

                    // A batch is flushed when the counter reaches 10001, so 25000 entities give
                    // two partial updates of 10001 each and a final add of 4998.
                    if (ctr > 10000)
                    {
                        OGdesigner.SceneAdd(ents, true);
                        // Zooming without drawing and then calling Draw once lets each partial
                        // batch appear immediately while the rest are still being queued.
                        OGdesigner.ZoomAll_NoDraw();
                        OGdesigner.Draw();
                        ents.Clear();
                        ctr = 0;
                        partialUpdate += 1;

                        this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Select, $"{StatusBarName} - Partial update {partialUpdate}...");
                    }
                }

                // Adds the remainder left after the last full batch, which can be empty.
                OGdesigner.SceneAdd(ents, true);

                OGdesigner.ZoomAll();
            }

            error = string.Empty;
            if (!FileIO.DeleteEntireDirectory(destDirName, true, ref error))
                MessageBox.Show("Unable to delete scratch directory: " + error);

            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Done, $"{StatusBarName} - Command Finished");
        }

        public override void Start()
        {
            this.Execute();
        }

        public override bool Execute()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Select Visual Export File";
                ofd.Multiselect = false;
                ofd.Filter = "Visual Export Files (*.vlc)|*.VLC;*.BIN;";
                // The import only runs when the dialog returns OK and the chosen file also passes
                // the filter verification.
                if (ofd.ShowDialog() == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(ofd))
                {
                    DoVisualImport(ofd.FileName);
                }
                else
                {
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Done, $"{StatusBarName} - Command Canceled");
                }
            }

            // The base result is returned whether the import ran or was canceled.
            return base.Execute();
        }
    }
}
