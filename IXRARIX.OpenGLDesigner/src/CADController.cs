/*
 * Routes CAD import and export through the RealDWG importer and exporter, choosing the binary GEOM
 * reader or the general reader from the file extension. The first import overload fills a
 * caller-supplied entity manager through the instance's shared importer, and the Progress event
 * forwards that importer's reports. The second overload creates a fresh importer and returns the
 * entity manager it builds, so Progress subscribers hear nothing from it.
 * ImportProjectTitleBlockSymbol uses the first overload, or a bitmap for files that are not CAD
 * files, to set the project's title block symbol.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Project.Units;

using IXRARIX.CADImportExport;
using Ent = IXRARIX.BaseDesigner.Drawing.Entity;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner
{
    public class CADController : BaseCADController
    {

        /// <summary>
        /// Subscriptions go straight to the shared importer field, so only imports that run through
        /// that field raise them; the second ImportCADFile overload and ExportCADFile use their own
        /// objects and report nothing here.
        /// </summary>
        public override event ProgressHandler Progress
        {
            add
            {
                this.import.Progress += value;
            }
            remove
            {
                this.import.Progress -= value;
            }
        }

        /// <summary>
        /// Returns the entities from whichever reader the extension selects. flagExplodeMTexts and
        /// deleteGEOMAfterImport reach only the general reader, and the GEOM reader uses the host
        /// designer only to choose its units.
        /// </summary>
        public override List<Entity> ImportCADFile(string cadFilename, EntityManager entityManager, BaseDesigner.BaseDesigner hostDesigner, bool flagExplodeMTexts = true, bool deleteGEOMAfterImport = true, int importLayerOverrideID = -1)
        {
            bool isGEOM = false;

            // Path.GetExtension returns null for a null name, so ToLowerInvariant throws; the
            // catch leaves isGEOM false and such names go to the general reader.
            try
            {
                isGEOM = Path.GetExtension(cadFilename).ToLowerInvariant() == ".geom";
            }
            catch { }

            if (isGEOM)
            {
                // GEOM data is scaled into layout units unless the host is the print page
                // designer, which uses page units; a null host, as passed by
                // ImportProjectTitleBlockSymbol, keeps layout units.
                Length scaleDesiredUnits = Project.Project.Instance.Units.LayoutUnits;

                if (hostDesigner != null && hostDesigner.DesignerName == "printpage")
                {
                    scaleDesiredUnits = Project.Project.Instance.Units.PageUnits;
                }

                return this.import.RealDWGImportBinFile(cadFilename, entityManager, false, importLayerOverrideID, scaleDesiredUnits);
            }
            else
            {
                return this.import.RealDWGImportFile(cadFilename, entityManager, hostDesigner, flagExplodeMTexts, deleteGEOMAfterImport, importLayerOverrideID);
            }
        }

        /// <summary>
        /// Unlike the overload above, this creates a new importer on each call and returns the
        /// entity manager it builds, scaled by xScaleFactor into desiredUnits. The extension test
        /// works the same way, and null names go to the general reader.
        /// </summary>
        public override EntityManager ImportCADFile(
                                                    string cadFilename,
                                                    string scratchDirectory,
                                                    double xScaleFactor,
                                                    BaseDesigner.Project.Units.Length desiredUnits,
                                                    bool flagExplodeMTexts = true,
                                                    bool deleteGEOMAfterImport = true,
                                                    int importLayerOverrideID = -1)
        {
            RealDWGImport import = new RealDWGImport();
            bool isGEOM = false;

            try
            {
                isGEOM = Path.GetExtension(cadFilename).ToLowerInvariant() == ".geom";
            }
            catch { }

            if (isGEOM)
            {
                return import.RealDWGImportBinFile(cadFilename, xScaleFactor, desiredUnits, new System.IO.FileInfo(cadFilename), false, importLayerOverrideID);
            }
            else
            {
                return import.RealDWGImportFile(cadFilename, scratchDirectory, xScaleFactor, desiredUnits, flagExplodeMTexts, deleteGEOMAfterImport, importLayerOverrideID);
            }
        }

        /// <summary>
        /// Creates a new exporter on each call and returns its success flag unchanged.
        /// </summary>
        public override bool ExportCADFile(string cadFilename, EntityManager entityManager, BaseDesigner.BaseDesigner hostDesigner)
        {
            RealDWGExport export = new RealDWGExport();
            return export.RealDWGExportFile(cadFilename, entityManager, hostDesigner);
        }

        /// <summary>
        /// Titleblock symbols must be imported so that they are vectorized
        /// </summary>
        public static void ImportProjectTitleBlockSymbol()
        {
            // When Properties is null nothing changes. Otherwise TitleblockSymbol becomes the
            // imported entities or a single image frame, or null when the path is blank or
            // missing, the CAD import returns nothing, or the image cannot be loaded.
            if (Project.Project.Instance.Properties != null)
            {
                if (!string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.TitleBlockPath) &&
                        File.Exists(Project.Project.Instance.Properties.TitleBlockPath))
                {
                    string extension = Path.GetExtension(Project.Project.Instance.Properties.TitleBlockPath).ToLowerInvariant();
                    if (extension == ".geom" || extension == ".dwg")
                    {
                        // Uses a new controller and an empty entity manager; with a null host,
                        // GEOM title blocks are scaled to layout units.
                        List<Ent> entlist = new CADController().ImportCADFile(
                                                Project.Project.Instance.Properties.TitleBlockPath,
                                                new EntityManager(),
                                                null);

                        if (entlist != null && entlist.Count > 0)
                        {
                            Project.Project.Instance.Properties.TitleblockSymbol = entlist.ToArray();
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Any other extension is treated as a raster image. If System.Drawing
                            // cannot load it, the exception is swallowed and control falls through
                            // to clear the symbol.
                            System.Drawing.Bitmap img = new System.Drawing.Bitmap(Project.Project.Instance.Properties.TitleBlockPath);
                            if (img != null)
                            {
                                int width = img.Width;
                                int height = img.Height;
                                if (width > 0 && height > 0)
                                {

                                    // The frame sits at the origin on layer 0 and takes its size
                                    // from the bitmap's pixels, so an 800 by 600 image gives a
                                    // frame of width 800 and length 600.
                                    ImageFrame image = new ImageFrame(1)
                                    {
                                        Basepoint = new Vector3(0, 0, 0),
                                        Filename = Project.Project.Instance.Properties.TitleBlockPath,
                                        Width = width,
                                        Length = height,
                                        Layer = 0
                                    };

                                    Project.Project.Instance.Properties.TitleblockSymbol = new Ent[] { image };
                                }
                                else
                                {
                                    Project.Project.Instance.Properties.TitleblockSymbol = null;
                                }
                                img.Dispose();
                                return;
                            }
                        }
                        catch { }
                    }
                }

                // Every path that did not return above ends here, so a failed or empty import
                // clears any earlier symbol instead of keeping it.
                Project.Project.Instance.Properties.TitleblockSymbol = null;
            }
        }
        /// <summary>
        /// Shared by the first ImportCADFile overload and the Progress event, so handlers attached
        /// through Progress hear only the imports made with this object.
        /// </summary>
        private RealDWGImport import = new RealDWGImport();
    }
}
