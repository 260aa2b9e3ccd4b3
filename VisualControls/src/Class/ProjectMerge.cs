/*
 * Imports another project's designs into Project.Instance. A file path is unpacked as a zip into a
 * temp folder, and a folder path is read in place. project.xml lists the designs, and products.bin
 * is merged first so that every imported insert's product ID can be remapped. Each design gets a
 * target design that is created only when its first designer is imported, and each designer's
 * resource folder is copied across. Cleanup must be called afterwards to delete the unpacked
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner;
using IXRARIX.Project;
using ProtoBuf.Meta;

namespace VisualControls
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// Brings the drawings and print pages of another project (a .vsp file, or the data folder
    /// of a project open in another window) into the open project. The other project's products
    /// join this project's schedule (a product with the same catalog and label is shared), and the
    /// imported drawings' inserts are pointed at them. With copyPasteData set, only the one drawing
    /// the copy came from is brought in, into a design of its own whose drawing is
    /// copyPasteResult.tempDesignerID.
    /// </summary>
    public class ProjectMerge
    {
        public delegate void StatusHandler(string msg);
        /// <summary>
        /// Raised with short progress text at each file, designer and completion step; it may have
        /// no subscribers.
        /// </summary>
        public event StatusHandler Status;

        /// <summary>
        /// When set, only designers whose id equals sourceDesigner are imported and, if productIDs
        /// is not null, only those products are merged.
        /// </summary>
        public ReadJsonRules.CopyPasteExternalData copyPasteData;
        public CopyPasteResult copyPasteResult = new CopyPasteResult();

        /// <summary>Only print pages are brought in, into TargetPacket (or the first print packet).</summary>
        public bool PrintPagesOnly;
        /// <summary>
        /// Used only for print packets outside copy-paste; when null, the project's first print
        /// packet takes the pages.
        /// </summary>
        public Design TargetPacket;

        /// <summary>
        /// Set only when a file was unpacked; Cleanup deletes it and resets it to null.
        /// </summary>
        private string extractedFolder;

        public class CopyPasteResult
        {
            /// <summary>
            /// Stays -1 unless a copy-paste import actually added a designer.
            /// </summary>
            public int tempDesignerID = -1;
        }

        public void ImportProject(string path)
        {
            string source = path;
            if (File.Exists(path))
            {
                Status?.Invoke("Reading " + Path.GetFileName(path) + "...");
                extractedFolder = Path.Combine(Path.GetTempPath(), "vc_import_" + Guid.NewGuid().ToString("N"));
                ZipFile.ExtractToDirectory(path, extractedFolder);
                source = extractedFolder;
            }
            if (!Directory.Exists(source))
                throw new FileNotFoundException("The project to import was not found.", path);
            // Ensures one trailing separator, so that "C:\p" and "C:\p\" both become "C:\p\"
            // before paths are built from it.
            source = source.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;

            // The match is case-insensitive and looks only at the folder's top level.
            string projectXml = Directory.GetFiles(source).FirstOrDefault(f => string.Equals(Path.GetFileName(f), "project.xml", StringComparison.OrdinalIgnoreCase));
            if (projectXml == null)
                throw new InvalidDataException("The file is not a project: it holds no project.xml.");
            var doc = new XmlDocument();
            doc.Load(projectXml);
            XmlNode designs = doc.SelectSingleNode("//project//designs");
            if (designs == null)
                throw new InvalidDataException("The project holds no designs.");

            // Products are merged before any designer is read, so the ID map is complete when
            // inserts are remapped below.
            Dictionary<int, int> productMap = MergeProducts(source);

            foreach (XmlNode designNode in designs.ChildNodes)
            {
                XmlNode props = XMLHelper.GetChildNode(designNode, "properties");
                bool isPacket = XMLHelper.GetBoolFromChildNode(props, "isprintpacket");
                string title = XMLHelper.GetStringFromChildNode(props, "title");
                XmlNode designers = XMLHelper.GetChildNode(designNode, "designers");
                // A design with no designers node is skipped, and with PrintPagesOnly set so is
                // every design that is not a print packet.
                if (designers == null || (PrintPagesOnly && !isPacket))
                    continue;

                // Created lazily so that a design whose designers are all filtered out adds no
                // empty design.
                Design target = null;
                foreach (XmlNode node in designers.ChildNodes)
                {
                    int id = XMLHelper.GetIntFromChildNode(node, "id");
                    if (copyPasteData != null && id != copyPasteData.sourceDesigner)
                        continue;
                    string name = XMLHelper.GetStringFromChildNode(node, "title");
                    Guid guid = XMLHelper.GetGuidOrNewGuidFromChildNode(node, "guid");
                    Status?.Invoke("Importing " + name + "...");

                    BaseDesignerData data;
                    if (node.Name == "printpage")
                        data = PrintDesigner.ReadDesignerData(id, guid, name, source);
                    else if (node.Name == "layout" || node.Name == "symbolgroup")
                    {
                        var kind = node.Name == "layout" ? BaseDesignerData.Kind.Layout : BaseDesignerData.Kind.SymbolGroup;
                        // DataPathOverride makes Open read from the import source instead of this
                        // project.
                        data = new BaseDesignerData(id, guid, name, true, kind) { DataPathOverride = source };
                        data.Open();
                        data.KindOfDesigner = kind;
                    }
                    else
                        continue;

                    // The source-side path is saved before the override is cleared; afterwards
                    // DataPath yields the other location, which becomes the resource copy's
                    // destination.
                    string oldFolder = data.DataPath;
                    data.DataPathOverride = null;
                    if (target == null)
                        target = isPacket && copyPasteData == null ? (TargetPacket ?? Project.Instance.GetFirstPrintPacket()) : Project.Instance.AddDesign(UniqueTitle(title));
                    if (!isPacket && data.KindOfDesigner == BaseDesignerData.Kind.Layout)
                        data.Name = UniqueLayoutName(data.Name);
                    Project.Instance.RegisterNewDesignerData(target, data, true);

                    // Inserts whose product was not mapped (filtered out, or not added) keep their
                    // old product ID.
                    foreach (var insert in data.EntMgr.GetAllProducts())
                    {
                        int newID;
                        if (productMap.TryGetValue(insert.ProductID, out newID))
                            insert.ProductID = newID;
                    }
                    CopyFolder(Path.Combine(oldFolder, "resource"), Path.Combine(data.DataPath, "resource"));
                    if (copyPasteData != null)
                        copyPasteResult.tempDesignerID = data.ID;
                }
            }
            // Marks the product group lookup as stale, since product IDs and designs have changed.
            Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
            Status?.Invoke("Import complete");
        }

        /// <summary>Removes the folder the project file was unpacked into.</summary>
        public void Cleanup()
        {
            // Delete errors are ignored, and the field is cleared anyway, so a second call does
            // nothing.
            if (extractedFolder != null && Directory.Exists(extractedFolder))
            {
                try { Directory.Delete(extractedFolder, true); } catch (Exception) { }
            }
            extractedFolder = null;
        }

        /// <summary>Old product ID to the ID the product has in this project.</summary>
        private Dictionary<int, int> MergeProducts(string source)
        {
            // Returns an empty map when there is no products.bin, and then every insert keeps its
            // ID.
            var map = new Dictionary<int, int>();
            string productPath = Path.Combine(source, "products", "products.bin");
            if (!File.Exists(productPath))
                return map;
            // All four kinds of metadata are defined on a fresh model before deserializing, using
            // the current version of each.
            RuntimeTypeModel model = TypeModel.Create();
            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion);
            IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(model, IXRARIX.BaseDesigner.Information.Connection.CurrentVersion);
            ZoneController.DefineZoneManagerMetaInfo(model, ZoneController.CurrentVersion);
            ProductManager.DefineProductMetaInfo(model, ProductManager.CurrentVersion);
            ProductManager other = ProtobufHelper<ProductManager>.FileToObject(productPath, model);
            foreach (Product product in other.Items)
            {
                if (copyPasteData != null && copyPasteData.productIDs != null && !copyPasteData.productIDs.Contains(product.ID))
                    continue;
                // A product with the same catalog and label already in the schedule is reused;
                // otherwise it is added as a new schedule item.
                Product existing = Project.Instance.ProductSchedule.GetProductByCatalogAndLabel(product.Catalog, product.Label)
                    ?? Project.Instance.ProductSchedule.AddNewScheduleItem(product);
                // When neither lookup nor add returns a product, no entry is made for its ID.
                if (existing != null)
                    map[product.ID] = existing.ID;
            }
            return map;
        }

        private static string UniqueTitle(string title)
        {
            string name = title;
            // Tries numbered suffixes from 2 upward: with "Floor" and "Floor (2)" taken, the
            // result is "Floor (3)".
            for (int i = 2; Project.Instance.Designs.Any(d => d.Title == name); i++)
                name = title + " (" + i + ")";
            return name;
        }

        /// <summary>
        /// Same suffix scheme as UniqueTitle, checked against the names of the project's layout
        /// designers.
        /// </summary>
        private static string UniqueLayoutName(string title)
        {
            string name = title;
            for (int i = 2; Project.Instance.GetLayoutDesignerData().Any(d => d.Name == name); i++)
                name = title + " (" + i + ")";
            return name;
        }

        private static void CopyFolder(string from, string to)
        {
            // A missing source folder is not an error; nothing is copied.
            if (!Directory.Exists(from))
                return;
            Directory.CreateDirectory(to);
            // Existing files are overwritten, and subfolders are copied recursively.
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
