/*
 * Loads a binary drawing file whose sections come in a fixed order: a header, layers with one
 * level of sub-layers, then arcs, circles, polylines and polygons. Each record becomes an entity
 * made through the EntityManager. Entities first carry the layer IDs written in the file. After
 * the stream closes, Read adds every file layer to the manager and rewrites each entity's layer to
 * the ID the manager assigned. The record readers all share the reader's position, so they must
 * run in exactly the file's order; they append to the instance's lists instead of returning
 * values.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using IXRARIX.CADImportExport;
using System.IO;

namespace IXRARIX.CADImportExport
{
    public class VisualIntermidiateBinReader
    {
        private string filePath;
        private EntityManager entMgr;

        /// <summary>
        /// When set, every record gets layerOverride instead of its own layer ID.
        /// </summary>
        private bool ignoreLayer;
        private int layerOverride;

        /// <summary>
        /// Top-level layers as read from the file; sub-layers hang off them as children and are not
        /// in this list.
        /// </summary>
        private List<Layer> importedLayers;
        /// <summary>
        /// Every entity created during Read, in file order; neither list is ever cleared, so a
        /// second Read on the same instance appends to them.
        /// </summary>
        private List<Entity> importEnts;

        public VisualIntermidiateBinReader(string file, EntityManager entityManager)
        {
            filePath = file;
            entMgr = entityManager;
            importedLayers = new List<Layer>();
            importEnts = new List<Entity>();
        }

        public List<Entity> Read()
        {
            // A missing file skips all reading and returns the empty list.
            if (File.Exists(filePath)) //File Exists
            {
                using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // The two header ints are read only to move past them.
                    br.ReadInt32();//visualVersion
                    br.ReadInt32();//currentHash
                    var layerCount = br.ReadInt32();
                    for (var i = 0; i < layerCount; i++)
                    {
                        Layer topLevel = readLayer(br);
                        importedLayers.Add(topLevel);
                        // Each top-level layer is followed directly by its sub-layer count and
                        // sub-layers, so nesting goes one level deep.
                        var numSub = br.ReadInt32();
                        for (var j = 0; j < numSub; j++)
                        {
                            var newSub = readLayer(br);
                            topLevel.AddChildFromDeserialization(newSub);
                        }
                    }
                    // The four entity sections each lead with their own count, and their order is
                    // fixed; reading one out of turn would misparse everything after it.
                    var arcCount = br.ReadInt32();
                    for (var i = 0; i < arcCount; i++)
                    {
                        readArc(br);
                    }
                    var circCount = br.ReadInt32();
                    for (var i = 0; i < circCount; i++)
                    {
                        readCircle(br);
                    }
                    var plCount = br.ReadInt32();
                    for (var i = 0; i < plCount; i++)
                    {
                        readPolyline(br);
                    }
                    var polyCount = br.ReadInt32();
                    for (var i = 0; i < polyCount; i++)
                    {
                        readPolygon(br);
                    }
                }
                // Maps layer IDs from the file to the IDs the manager gives the newly added
                // layers.
                var layerMapping = new Dictionary<int, int>();
                foreach (var l in importedLayers)
                {
                    var newLayer = entMgr.Layers.AddLayer(l.Name, l.Color, l.ColorMode, l.Mode);
                    // The rename happens after AddLayer, so the manager first receives the name
                    // unchanged.
                    if (newLayer.Name == "System Layers")
                        newLayer.Name += " (Visual)";
                    // A later layer with the same file ID overwrites the earlier entry.
                    layerMapping[l.ID] = newLayer.ID;
                    if (l.HasChildren)
                    {
                        foreach (var child in l.GetChildren)
                        {
                            var newChild = entMgr.Layers.AddLayer(child.Name, child.Color, child.ColorMode, child.Mode, newLayer);
                            layerMapping[child.ID] = newChild.ID;
                        }
                    }
                }
                // An entity whose layer ID has no entry, such as one naming a layer absent from
                // the file, makes the indexer throw KeyNotFoundException.
                foreach (var g in importEnts.GroupBy(x => x.Layer))
                {
                    foreach (var e in g)
                    {
                        e.Layer = layerMapping[g.Key];
                    }
                }
            }
            return importEnts;
        }

        public Vector3 readCoord(BinaryReader br)
        {
            // A coordinate is three consecutive singles, passed in the order the constructor takes
            // them.
            return new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
        }
        /// <summary>
        /// Rejects a negative count, or one whose items cannot fit in the bytes left. For example,
        /// a count of 10 at 12 bytes per item needs 120 bytes remaining; the long cast keeps that
        /// product from overflowing int.
        /// </summary>
        private static int readCount(BinaryReader br, int bytesPerItem)
        {
            var count = br.ReadInt32();
            var remaining = br.BaseStream.Length - br.BaseStream.Position;
            if (count < 0 || (long)count * bytesPerItem > remaining)
                throw new InvalidDataException("Invalid item count in file.");
            return count;
        }
        public string readRLEChars(BinaryReader br)
        {
            // With the reader's default UTF-8 encoding a char takes at least one byte, so this
            // check rules out only counts that cannot possibly fit.
            var count = readCount(br, 1);
            return new string(br.ReadChars(count));
        }
        public Vector3[] readPoly(BinaryReader br)
        {
            // Each point is three 4-byte floats, 12 bytes in all.
            var count = readCount(br, 3 * sizeof(float));
            var data = new Vector3[count];
            for(int i = 0; i < count; i++)
            {
                data[i] = readCoord(br);
            }
            return data;
        }
        public Layer readLayer(BinaryReader br)
        {
            var id = br.ReadInt32();
            var name = readRLEChars(br);
            var col = br.ReadInt32();
            var colmode = Layer.ColorModes.ByLayer;
            var realCol = Color.Black;
            // A color of -1 leaves the layer black; any other value is decoded as a Win32 color.
            if (col == -1)
                colmode = Layer.ColorModes.ByLayer;
            else
                realCol = ReadColor(col);
            var mode = readLayerMode(br);
            return new Layer(id, name, realCol, colmode, mode);
        }

        /// <summary>
        /// A first flag of 0 gives Hidden whatever the second flag is. A layer shown but not
        /// printed (second flag 0) has no mode of its own and stays Editable.
        /// </summary>
        public Layer.Modes readLayerMode(BinaryReader br)
        {
            // Both flags are read before either is tested, so the stream always advances by two
            // ints.
            var mD = br.ReadInt32();
            var mP = br.ReadInt32();
            if (mD == 0) return Layer.Modes.Hidden;
            if (mP == 0) return Layer.Modes.Editable;
            return Layer.Modes.Editable;
        }

        public void readArc(BinaryReader br)
        {
            var id = br.ReadInt32();
            var col = ReadColor(br.ReadInt32());
            var lw = br.ReadInt32();
            var ls = readLineStyle(br);
            var origin = readCoord(br);
            var normal = readCoord(br);
            var timesign = readCoord(br);
            var data = readPoly(br);
            // The arc is imported as a line through its stored points; origin, normal and timesign
            // are read only to advance the stream.
            importEnts.Add(entMgr.CreateLine(data, col, new LineStyle(lw, ls), ignoreLayer ? layerOverride : id));

        }
        public void readCircle(BinaryReader br)
        {
            var id = br.ReadInt32();
            var col = ReadColor(br.ReadInt32());
            var lw = br.ReadInt32();
            var ls = readLineStyle(br);
            var origin = readCoord(br);
            var pos = readCoord(br);
            var normal = readCoord(br);
            // The radius is the distance from origin to pos. For example, origin (0,0,0) and pos
            // (3,4,0) give 5, drawn as a full 0 to 360 sweep.
            var r = pos - origin;
            importEnts.Add(entMgr.CreateArc(origin, r.Magnitude, 0, 360, col, new LineStyle(lw, ls), ignoreLayer ? layerOverride : id));

        }
        public void readPolyline(BinaryReader br)
        {
            var id = br.ReadInt32();
            var col = ReadColor(br.ReadInt32());
            var lw = br.ReadInt32();
            var ls = readLineStyle(br);
            var data = readPoly(br);
            importEnts.Add(entMgr.CreateLine(data, col, new LineStyle(lw, ls), ignoreLayer ? layerOverride : id));
        }
        public void readPolygon(BinaryReader br)
        {
            var id = br.ReadInt32();
            var col = ReadColor(br.ReadInt32());
            var lw = br.ReadInt32();
            var ls = readLineStyle(br);
            var data = readPoly(br);
            // Same record layout as a polyline; only the Closed flag set afterwards differs.
            var line = entMgr.CreateLine(data, col, new LineStyle(lw, ls), ignoreLayer ? layerOverride : id);
            importEnts.Add(line);
            line.Closed = true;
        }
        public LineStyle.openGLStyles readLineStyle(BinaryReader br)
        {
            // The int is cast straight to the enum with no range check.
            return (LineStyle.openGLStyles)br.ReadInt32();
        }
        public System.Drawing.Color ReadColor(int color)
        {
            // FromWin32 reads the int as a Win32 COLORREF with red in the low byte, so 0x0000FF
            // gives pure red.
            return System.Drawing.ColorTranslator.FromWin32(color);
        }
    }
}
