using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using IXRARIX.Common;

namespace IXRARIX.CADImportExport
{
    public class RealDWGExport
    {
        EntityManager entMgr;
        protected BaseDesigner.BaseDesigner designer;
        bool UseMTextExport = true;
        double dtr = Math.PI / 180;
        List<Layer> fileLayers;
        Dictionary<int, Layer> fileLayerDict;
        List<Arc> fileArcs;
        List<Arc> fileCircles;
        List<Polyline> fileLines;
        List<Spline> fileSplines;
        List<Rectangle> fileRects;
        List<Text> fileText = new List<Text>();
        List<Text> fileMText = new List<Text>();
        Dictionary<BlockDefinition, List<BlockInsert>> fileBlocks;
        Dictionary<BlockDefinition, List<BlockInsert>> nestedBlocks;
        List<ImageFrame> fileImages = new List<ImageFrame>();
        List<System.Drawing.Rectangle> imageBounds = new List<System.Drawing.Rectangle>();
        string exportDirectory = null;
        int imageExportCounter = 1;
        List<KeyValuePair<BlockInsert, BlockDefinition>> repointedInserts = new List<KeyValuePair<BlockInsert, BlockDefinition>>();

        public bool RealDWGExportFile(string cadFilename, EntityManager entityManager, BaseDesigner.BaseDesigner hostDesigner)
        {
            entMgr = entityManager;
            designer = hostDesigner;
            // The counter is reset so that each export numbers its copied images from img1.
            imageExportCounter = 1;
            UpdateStatus("Starting Export");

            FileInfo exportDir = new FileInfo(cadFilename);
            exportDirectory = exportDir.Directory.ToString();

            UpdateStatus("Preparing Entities");
            PrepareLists();

            UpdateStatus("Writing intermediate file");
            // A GUID name keeps concurrent or repeated exports from sharing a temp file.
            string tempFileName = Project.Project.Instance.Properties.ProjectTempPath + Guid.NewGuid().ToString() + ".bin";
            // The writer is disposed before the converter starts, so the file is flushed and
            // closed when the converter reads it.
            using (BinaryWriter bw = new BinaryWriter(File.Open(tempFileName, FileMode.Create)))
            {
                WriteFileHeader(bw, cadFilename);
                WriteFile(bw);
            }
            foreach (var pair in repointedInserts)
            {
                pair.Key.BlockReference = pair.Value;
            }
            repointedInserts.Clear();

            UpdateStatus("Writing " + exportDir.Name); 

            ProcessStartInfo start = new ProcessStartInfo();
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.FileName = ConverterExe.Location;
            start.Arguments = $" -export \"{tempFileName}\" \"{cadFilename}\"";
            try
            {
                using (Process process = Process.Start(start))
                {
                    // The method waits for the converter so that the output file can be checked
                    // afterwards.
                    process.WaitForExit();               // Wait for the process to exit.
                }
            }
            catch(Exception ex)
            {
                UpdateStatus(ex.Message);
                return false;
            }

            UpdateStatus("Cleaning up temp files");
            FileIO.DeleteFile(tempFileName);

            // Success is judged only by a non-empty output file, because the converter's exit code
            // is not read.
            if (!File.Exists(cadFilename)) return false;
            if (new FileInfo(cadFilename).Length == 0) return false;

            UpdateStatus("Export complete");

            return true;
        }

        private void PrepareLists()
        {
            fileLayers = entMgr.GetAllLayersFlattened();
            // ToDictionary throws if two layers share an ID.
            fileLayerDict = fileLayers.ToDictionary(x => x.ID, x => x);
            //AutoCAD does not support two layers with different cases, So add a suffix if there are duplicates
            HashSet<string> layerNames = new HashSet<string>();
            foreach (Layer layer in fileLayers)
            {
                // Duplicates get a suffix, and the layer in the list and the one in the dictionary
                // are both renamed so every later lookup writes the new name.
                if (layerNames.Contains(layer.Name))
                {
                    string newName = StringHelper.GetUniqueName(layer.Name, layerNames, "_");
                    fileLayerDict[layer.ID].Name = newName;
                    layer.Name = newName;
                    layerNames.Add(newName);
                }
                else
                {
                    layerNames.Add(layer.Name);
                }
            }

            //Need to grab the wiring type existing so we can skip wires we want to exclude from export.
            var wireType = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.Generic);
            // Without a connection wire type, the ID is 0. Only connections whose WireTypeID is 0
            // would then be skipped.
            int wiringID = wireType == null ? 0 : wireType.ID;

            //We want to break up circles from arcs
            var listArcs = entMgr.GetAllType<Arc>();
            fileArcs = new List<Arc>(listArcs.Count); fileCircles = new List<Arc>();
            foreach (Arc arc in listArcs)
            {
                // Arcs belonging to a connection of the connector wire type are left out of the
                // export.
                if (arc is IConnectable connectable)
                {
                    var conn = Project.Project.Instance.Connections.FindConnectionByID(connectable.ConnectionID);
                    if (conn != null && conn.WireTypeID == wiringID)
                    {
                        continue;
                    }
                }
                // A sweep of 360 degrees or more is treated as a full circle. For example, 0 to
                // 360 is a circle and 10 to 350 is an arc.
                if (Math.Abs(arc.EndAngle - arc.StartAngle) >= 360)
                {
                    fileCircles.Add(arc);
                }
                else
                {
                    fileArcs.Add(arc);
                }
            }

            var cloudList = entMgr.GetAllType<RevisionCloud>();
            foreach (RevisionCloud cloud in cloudList)
            {
                var tempCloudArcs = cloud.Cloud;
                if (tempCloudArcs != null)
                {
                    foreach (var cloudArc in tempCloudArcs)
                    {
                        // Cloud and hatch pieces are deep copies that take on the parent's layer,
                        // color and style, so the drawing itself is not modified.
                        var cloudCopy = (Arc)cloudArc.DeepCopy();
                        cloudCopy.Layer = cloud.Layer;
                        cloudCopy.Color = cloud.Color;
                        cloudCopy.Style = cloud.Style;
                        fileArcs.Add(cloudCopy);
                    }
                }
            }

            //Get all the polylines from the entity manager
            fileLines = entMgr.GetAllType<Polyline>();
            fileLines.AddRange(entMgr.GetAllType<BaseDesigner.Drawing.Room>());

            //Need to collect the polylines contained inside of pattern hatches
            var allHatches = entMgr.GetAllType<Hatch>();
            foreach (var hatch in allHatches)
            {
                foreach (var ent in hatch.Pattern)
                {
                    if (ent is Polyline pline)
                    {
                        var entCopy = (Polyline)pline.DeepCopy();
                        entCopy.Layer = hatch.Layer;
                        entCopy.Color = hatch.Color;
                        entCopy.Style = hatch.Style;
                        fileLines.Add(entCopy);
                    }
                }
            }

            //Need the width passed with spaces converted into feet for lead size
            foreach (ComboLeader leader in entMgr.GetAllType<ComboLeader>())
            {
                if (leader.MarkerEntity != null && leader.MarkerEntity.Vertices != null)
                {
                    fileLines.Add(leader.MarkerEntity);
                }
                if (leader.ArrowEntity != null && leader.ArrowEntity.Vertices != null)
                {
                    fileLines.Add(leader.ArrowEntity);
                }
                if (leader.ExtensionEntity != null && leader.ExtensionEntity.Vertices != null)
                {
                    fileLines.Add(leader.ExtensionEntity);
                }
                // The arrowhead is built at one foot, expressed in project units.
                Polyline arrowHead = leader.MakeArrowHead(Project.Project.Instance.Units.ConvertFeetTo(1.0, true));
                if (arrowHead != null)
                {
                    fileLines.Add(arrowHead);
                }
                // Leader text always goes to MText, whatever UseMTextExport says.
                fileMText.Add(leader.TextEntity);
            }

            //Get all the splines from the entity manager
            fileSplines = entMgr.GetAllType<Spline>();
            //Exclude follow fader splines
            for (int i = fileSplines.Count - 1; i >= 0; i--)
            {
                if (fileSplines[i].ConnectionID > 0)
                {
                    var conn = Project.Project.Instance.Connections.FindConnectionByID(fileSplines[i].ConnectionID);
                    if (conn != null && conn.WireTypeID == wiringID)
                    {
                        fileSplines.RemoveAt(i);
                    }
                }
            }
            // Splines must be split before the header is written, because the entity count uses
            // the split list.
            BreakUpLongSplines(ref fileSplines);

            //Transform the rectangles into polylines
            fileRects = entMgr.GetAllType<BaseDesigner.Drawing.Rectangle>();
            GetRectangleLines(fileRects, ref fileLines);

            //Get a list of text
            foreach (Text txt in entMgr.GetAllType<Text>())
            {
                if (txt == null) continue;
                if (string.IsNullOrWhiteSpace(txt.Content)) continue;
                if (txt.ConnectionID > 0)
                {
                    var conn = Project.Project.Instance.Connections.FindConnectionByID(txt.ConnectionID);
                    if (conn != null && conn.WireTypeID == wiringID)
                    {
                        continue;
                    }
                }

                if (UseMTextExport)
                {
                    fileMText.Add(txt);
                }
                else
                {
                    fileText.Add(txt);
                }
            }

            //Get a list of images
            foreach (ImageFrame img in entMgr.GetAllType<ImageFrame>())
            {
                // Image bounds are truncated to whole units, so hit tests against them use integer
                // precision.
                imageBounds.Add(new System.Drawing.Rectangle((int)img.Basepoint.X, (int)img.Basepoint.Y, (int)img.Width, (int)img.Length));
                fileImages.Add(img);
            }

            //Separate the blocks based on name
            fileBlocks = entMgr.GetBlockLookup();

            //Check if there are nested references and add them into the file blocks
            nestedBlocks = new Dictionary<BlockDefinition, List<BlockInsert>>();
            HashSet<int> entityIDs = new HashSet<int>();
            foreach (BlockDefinition blk in fileBlocks.Keys)
            {
                entityIDs.Add(blk.ID);
                var nested = NestedReferences(blk);
                foreach (var key in nested.Keys)
                {
                    if (!nestedBlocks.ContainsKey(key))
                    {
                        if (entityIDs.Contains(key.ID))
                        {
                            // A nested definition whose ID is already used by a top-level block
                            // gets a deep copy with a fresh ID. Its inserts are repointed to the
                            // copy, so the converter never sees two definitions with one handle.
                            BlockDefinition blkDefCopy = (BlockDefinition)key.DeepCopy();
                            entMgr.ChangeEntityID(blkDefCopy);
                            foreach (BlockInsert blkInsCopy in nested[key])
                            {
                                repointedInserts.Add(new KeyValuePair<BlockInsert, BlockDefinition>(blkInsCopy, blkInsCopy.BlockReference));
                                blkInsCopy.BlockReference = blkDefCopy;
                            }
                            nestedBlocks.Add(blkDefCopy, nested[key]);
                            entityIDs.Add(blkDefCopy.ID);
                        }
                        else
                        {
                            nestedBlocks.Add(key, nested[key]);
                            entityIDs.Add(key.ID);
                        }
                    }
                    else
                    {
                        // The same nested definition reached from several parents collects all of
                        // their inserts under one key.
                        nestedBlocks[key].AddRange(nested[key]);
                    }
                }
            }

            //Add these nested references to the fileBlocks dictionary so they will be exported with everything else
            foreach (BlockDefinition blk in nestedBlocks.Keys)
            {
                if (!fileBlocks.ContainsKey(blk))
                {
                    fileBlocks.Add(blk, nestedBlocks[blk]);
                }
                else
                {
                    // A nested definition that is also a top-level key has its nested inserts
                    // appended to the existing list rather than added as a second entry.
                    fileBlocks[blk].AddRange(nestedBlocks[blk]);
                }
            }
        }

        private void BreakUpLongSplines(ref List<Spline> splines)
        {
            var newSplines = new List<Spline>();
            var killList = new List<Spline>();
            foreach (Spline spline in splines)
            {
                if (spline.CombinedKnotsCps.Length > 4)
                {
                    killList.Add(spline);
                    // Each group of four consecutive knot/control entries becomes its own spline.
                    // For example, 8 entries give 2 splines built from [0..3] and [4..7]. The
                    // index arithmetic assumes the length is a multiple of 4.
                    for (int i = 0; i < spline.CombinedKnotsCps.Length; i += 4)
                    {
                        Spline tmpSpline = (Spline)spline.DeepCopy();
                        tmpSpline.CombinedKnotsCps = new Vector3[] { spline.CombinedKnotsCps[i], spline.CombinedKnotsCps[i + 1], spline.CombinedKnotsCps[i + 2], spline.CombinedKnotsCps[i + 3] };
                        newSplines.Add(tmpSpline);
                    }
                }
            }
            // Originals are removed after the loop because the list cannot be changed while the
            // foreach is enumerating it.
            foreach (var spline in killList)
            {
                splines.Remove(spline);
            }
            splines.AddRange(newSplines);
        }

        /// <summary>
        /// This writes the color record and returns the entity's layer, or null if none is found.
        /// Callers pass that result to WriteProperties.
        /// </summary>
        private Layer WriteColor(BinaryWriter bw, Entity ent, bool exportACADBlack = false)
        {
            Layer matchedLayer = null;
            if (fileLayers.Count() > 0 && fileLayerDict.ContainsKey(ent.Layer))
            {
                matchedLayer = fileLayerDict[ent.Layer];
            }

            if (matchedLayer != null)
            {
                // The alternate flag writes raw RGB with the last argument false, bypassing layer
                // color.
                if (exportACADBlack)
                {
                    BinaryFileWriter.WriteColor(bw, ent.Color, enumColorMode.byRGB, false);
                }
                else
                {
                    // Layers in Default color mode write the entity's RGB. Other modes defer to
                    // the layer.
                    if (matchedLayer.ColorMode == Layer.ColorModes.ByEntity)
                    {
                        BinaryFileWriter.WriteColor(bw, ent.Color, enumColorMode.byRGB, true);
                    }
                    else
                    {
                        BinaryFileWriter.WriteColor(bw, ent.Color, enumColorMode.byLayer, true);
                    }
                }
            }
            else
            {
                BinaryFileWriter.WriteColor(bw, ent.Color, enumColorMode.byRGB, true);
            }

            return matchedLayer;
        }

        private void GetBlockLines(IList<BlockInsert> blocks, BlockInsert parent = null)
        {
            foreach (var block in blocks)
            {
                if (block.BlockReference == null) { continue; }
                if (block.BlockReference.Symbol == null) { continue; }
                foreach (var ent in block.BlockReference.Symbol)
                {
                    if (ent is Polyline)
                    {
                        Polyline pLine = (Polyline)ent.DeepCopy();

                        if (parent != null) //rotate / scale the lines.
                        {
                            // Rotations of 0.25 degrees or less and scales within 0.05 of 1 are
                            // ignored. For nested inserts, the child's own rotation or scale
                            // applies only when the parent's does.
                            if (Math.Abs(parent.Orientation) > 0.25)
                            {
                                pLine.Rotate(new Vector3(0, 0, 0), parent.Orientation);
                                if (Math.Abs(block.Orientation) > 0.25)
                                {
                                    pLine.Rotate(parent.Basepoint, block.Orientation);
                                }
                            }
                            if (Math.Abs(parent.ShapeScale - 1.0) > 0.05)
                            {
                                pLine.Scale(new Vector3(), parent.ShapeScale, parent.ShapeScale);
                                if (Math.Abs(block.ShapeScale - 1.0) > 0.05)
                                {
                                    pLine.Scale(parent.Basepoint, block.ShapeScale, block.ShapeScale);
                                }
                            }
                        }
                        else //rotate lines based on NIDs rotation and scale
                        {
                            if (Math.Abs(block.Orientation) > 0.25)
                            {
                                pLine.Rotate(new Vector3(0, 0, 0), block.Orientation);
                            }
                            if (Math.Abs(block.ShapeScale - 1.0) > 0.05)
                            {
                                pLine.Scale(new Vector3(), block.ShapeScale, block.ShapeScale);
                            }
                        }

                        if (parent != null)
                        {
                            // A child's basepoint is scaled by the parent's scale before it is
                            // added to the parent's basepoint.
                            pLine.Move(parent.Basepoint);
                            pLine.Move(block.Basepoint * parent.ShapeScale);
                        }
                        else
                        {
                            pLine.Move(block.Basepoint);
                        }

                        pLine.Layer = block.Layer;

                        fileLines.Add(pLine);
                    }
                    else if (ent is BlockInsert)
                    {
                        GetBlockLines(new List<BlockInsert>() { (BlockInsert)ent }, block);
                    }
                }
            }
        }

        private void GetRectangleLines(List<Rectangle> rects, ref List<Polyline> lines)
        {
            foreach (var rectangle in rects)
            {
                // An ID of -1 marks a polyline built only for export. Rectangles become closed
                // vertex lists that keep their color and style.
                Polyline poly = new Polyline(-1, rectangle.GetVertices()); 
                poly.Color = rectangle.Color;
                poly.Style = rectangle.Style;
                poly.Layer = rectangle.Layer;

                lines.Add(poly);
            }
        }

        private void WriteFileHeader(BinaryWriter bw, string cadFilename)
        {
            BinaryFileWriter.WriteRLEString(bw, cadFilename); //Filename of the file

            // Header fields are written in a fixed order that the converter reads positionally.
            int unitType = 2;
            bw.Write(unitType); //This header is for feet instead of meters
            int unknown = 2; //I have no idea what this integer does
            bw.Write(unknown);
            int alwaysZero = 0; //Found in DXF file, unsure which version of the format (in the case of this int or the one below)
            bw.Write(alwaysZero); //In meters this is double
            int unitsFromInch = 31; //This is inch -> (inch = 25.4mm = 0.0254 meters)
            bw.Write(unitsFromInch);

            Vector3 min = new Vector3(0, 0, 0); //Don't think this number is needed since the output is just a lib, could cut 32 bytes out of the file
            Vector3 max = new Vector3(0, 0, 0);
            bw.Write(min.X);
            bw.Write(min.Y); //The writer does not write out Z values on 3D vectors
            bw.Write(max.X);
            bw.Write(max.Y);

            // Layers, geometry, DText, block definitions and images are added into a single total
            // here. MText is not part of this sum.
            int numEntities = fileLayers.Count() + fileArcs.Count() + fileCircles.Count() + fileSplines.Count() + fileLines.Count() + //Assuming here that I broke up all the block inserts into 
                fileText.Count() + fileBlocks.Keys.Count() + fileImages.Count(); //their respective entity type (fileBlocks count should = # of block inserts)
            bw.Write(numEntities);
        }

        private void WriteFile(BinaryWriter bw)
        {
            // The converter reads sections in this fixed order, each prefixed by its count.
            // Reordering or skipping a section shifts every field that follows.
            WriteLayers(bw);
            WriteArcs(bw, fileArcs);
            WriteSplines(bw, fileSplines);
            WriteCircles(bw, fileCircles);
            WriteFaces(bw);
            WriteLines(bw, fileLines);
            WriteDText(bw, fileText);
            WriteMText(bw, fileMText);
            WriteRasterImage(bw, fileImages);
            WriteBlocks(bw);
        }

        public void UpdateStatus(string message)
        {
            if (designer != null)
            {
                designer.UI.RaiseUpdateUIStatus1(message);
            }
        }

        private void WriteLayers(BinaryWriter bw)
        {
            bw.Write(fileLayers.Count());
            foreach (var layer in fileLayers)
            {
                BinaryFileWriter.WriteRLEString(bw, layer.Name); //Name
                BinaryFileWriter.WriteInt(bw, layer.ID); //Handle
                BinaryFileWriter.WriteColor(bw, layer.Color, enumColorMode.byRGB, false); //Color
                // A layer counts as on unless it is frozen, and as unlocked unless it is locked.
                BinaryFileWriter.WriteBool(bw, layer.Mode != Layer.Modes.Hidden); //On?
                BinaryFileWriter.WriteBool(bw, layer.Mode != Layer.Modes.Locked);
            }
        }

        private void WriteArcs(BinaryWriter bw, IList<Arc> arcs, BlockDefinition blkdef = null)
        {
            bw.Write(arcs.Count);
            foreach (var arc in arcs)
            {
                //Determine the color of the arc
                if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
                {
                    var clr = WriteColor(bw, blkdef);
                    BinaryFileWriter.WriteProperties(bw, arc, clr, arc.Style); //Layer, Linetype Scale, Visible, Line Weight
                }
                else
                {
                    //Is this point on an image? If so export it as Black or White
                    var wipeout = IsPointOverImage(arc.Basepoint.X, arc.Basepoint.Y, arc.Color);
                    var clr = WriteColor(bw, arc, wipeout);
                    BinaryFileWriter.WriteProperties(bw, arc, clr, arc.Style); //Layer, Linetype Scale, Visible, Line Weight
                }

                //Since arc angles are calculated differently than AutoCAD, we may need to wrap the end angle
                //so that we get the arc we want.
                double EndAngle = arc.EndAngle;
                double StartAngle = arc.StartAngle;
                // This wraps a negative end angle that would otherwise sweep backwards. For
                // example, start 300 and end -30 becomes end 330, so the 30-degree arc is kept
                // instead of a 330-degree one.
                if (StartAngle > EndAngle && EndAngle < 0)
                {
                    EndAngle = 360 + EndAngle;
                }

                //Apply any orientation the block has
                if (Math.Abs(arc.Orientation) > 1)
                {
                    StartAngle += arc.Orientation;
                    EndAngle += arc.Orientation;
                }

                BinaryFileWriter.Write3D(bw, arc.Basepoint);
                // The end angle comes before the normal and the start angle after the radius. This
                // order is fixed by the record layout.
                bw.Write(EndAngle * dtr);
                BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));

                bw.Write(arc.Radius);
                bw.Write(StartAngle * dtr);
                bw.Write(0.0);
            }
        }

        private void WriteSplines(BinaryWriter bw, IList<Spline> splines, BlockDefinition blkdef = null)
        {
            bw.Write(splines.Count());
            foreach (var spline in splines)
            {
                //Determine the color of the spline
                if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
                {
                    var clr = WriteColor(bw, blkdef);
                    BinaryFileWriter.WriteProperties(bw, spline, clr, spline.Style); //Layer, Linetype Scale, Visible, Line Weight
                }
                else
                {
                    //Is this point on an image? If so export it as Black or White
                    var wipeout = IsPointOverImage(spline.Basepoint.X, spline.Basepoint.Y, spline.Color);
                    var clr = WriteColor(bw, spline, wipeout);
                    BinaryFileWriter.WriteProperties(bw, spline, clr, spline.Style); //Layer, Linetype Scale, Visible, Line Weight
                }

                foreach (var knotcp in spline.CombinedKnotsCps)
                {
                    BinaryFileWriter.Write3D(bw, knotcp);
                }
            }
        }

        private void WriteCircles(BinaryWriter bw, IList<Arc> circles, BlockDefinition blkdef = null)
        {
            bw.Write(circles.Count());
            foreach (var circle in circles)
            {
                //Determine the color of the circle
                if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
                {
                    var clr = WriteColor(bw, blkdef);
                    BinaryFileWriter.WriteProperties(bw, circle, clr, circle.Style); //Layer, Linetype Scale, Visible, Line Weight
                }
                else
                {
                    //Is this point on an image? If so export it as Black or White
                    var wipeout = IsPointOverImage(circle.Basepoint.X, circle.Basepoint.Y, circle.Color);
                    var clr = WriteColor(bw, circle, wipeout);
                    BinaryFileWriter.WriteProperties(bw, circle, clr, circle.Style); //Layer, Linetype Scale, Visible, Line Weight
                }

                BinaryFileWriter.Write3D(bw, circle.Basepoint);
                BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));
                bw.Write(circle.Radius);
                bw.Write(Convert.ToDouble(circle.Style.Thickness));
            }
        }

        private void WriteFaces(BinaryWriter bw)
        {
            BinaryFileWriter.WriteInt(bw, 0); //Exports fine without these lines
        }

        private void WriteLines(BinaryWriter bw, List<Polyline> lines, BlockDefinition blkdef = null)
        {
            BinaryFileWriter.WriteInt(bw, lines.Count());
            foreach (var line in lines)
            {
                //Determine the color of the polyline
                bool wipeout = false;
                if (line.Vertices.Count() > 0)
                {
                    wipeout = IsAnyPointsOverImage(line.Vertices, line.Color);
                }
                if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
                {
                    var clr = WriteColor(bw, blkdef, wipeout);
                    BinaryFileWriter.WriteProperties(bw, line, clr, line.Style); //Layer, Linetype Scale, Visible, Line Weight
                }
                else
                {
                    var clr = WriteColor(bw, line, wipeout);
                    BinaryFileWriter.WriteProperties(bw, line, clr, line.Style); //Layer, Linetype Scale, Visible, Line Weight
                }

                BinaryFileWriter.WriteBool(bw, line.Closed);
                BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));

                BinaryFileWriter.WriteInt(bw, 0); // Not sure what this number does, but it doesn't cause issues if it is 0

                bw.Write(Convert.ToDouble(line.Style.Thickness));
                BinaryFileWriter.WriteInt(bw, line.Vertices.Count());
                BinaryFileWriter.Write3DArray(bw, line.Vertices);
            }
        }

        private void WriteDText(BinaryWriter bw, List<Text> texts, BlockDefinition blkdef = null, bool ShiftTxt = true)
        {
            bw.Write(texts.Count());
            foreach (var text in texts)
            {
                WriteSingleText(bw, text, blkdef, ShiftTxt);
            }
        }

        private void WriteSingleText(BinaryWriter bw, Text txt, BlockDefinition blkdef = null, bool ShiftTxt = false)
        {
            //Slight offset based on alignment options. What this is actually doing is changing the what point of the text string the basepoint will be
            //aligned to. There are options in each program like above to change where the basepoint lands on the string.
            //|Top Left  |Top Center  |Top Right |
            //|Mid Left  |Mid Center  |Mid Right |
            //|Bott Left |Bott Center |Bott Right|

            if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
            {
                var clr = WriteColor(bw, blkdef);
                BinaryFileWriter.WriteProperties(bw, txt, clr, txt.Style); //Layer, Linetype Scale, Visible, Line Weight
            }
            else
            {
                var clr = WriteColor(bw, txt);
                BinaryFileWriter.WriteProperties(bw, txt, clr, txt.Style); //Layer, Linetype Scale, Visible, Line Weight
            }

            BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 0));

            bw.Write(Convert.ToDouble(txt.Font.Size));
            BinaryFileWriter.WriteInt(bw, 0);
            BinaryFileWriter.WriteInt(bw, 1);
            BinaryFileWriter.WriteInt(bw, 0);
            BinaryFileWriter.WriteInt(bw, 0);
            BinaryFileWriter.WriteInt(bw, GetDTextAlignment(txt));
            BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));
            bw.Write(0.0);

            var shiftTxt = new Vector3(0, 0, 0);
            if (ShiftTxt)
            {
                shiftTxt = TextAlignmentTweak(txt.Font.Size, txt.HorizontalAlignment, txt.VerticalAlignment, txt.Orientation);
            }

            BinaryFileWriter.Write3D(bw, txt.Basepoint + shiftTxt);

            bw.Write(txt.Orientation * Math.PI / 180);
            BinaryFileWriter.WriteRLEString(bw, txt.Content);
            BinaryFileWriter.WriteInt(bw, 0);
            bw.Write(1.0);
            BinaryFileWriter.WriteRLEString(bw, txt.Font.Name);
        }

        private void WriteMText(BinaryWriter bw, List<Text> texts, BlockDefinition blkdef = null)
        {
            bw.Write(texts.Count());
            foreach (var text in texts)
            {
                WriteSingleMText(bw, text, blkdef, true);
            }
        }

        private void WriteSingleMText(BinaryWriter bw, Text txt, BlockDefinition blkdef = null, bool ShiftTxt = false)
        {
            if (blkdef != null && blkdef.Color != System.Drawing.Color.Empty)
            {
                var clr = WriteColor(bw, blkdef);
                BinaryFileWriter.WriteProperties(bw, txt, clr, txt.Style); //Layer, Linetype Scale, Visible, Line Weight
            }
            else
            {
                var clr = WriteColor(bw, txt);
                BinaryFileWriter.WriteProperties(bw, txt, clr, txt.Style); //Layer, Linetype Scale, Visible, Line Weight
            }

            BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 0));

            bw.Write(Convert.ToDouble(txt.Font.Size));
            BinaryFileWriter.WriteInt(bw, 0); //Only seen in attributes
            BinaryFileWriter.WriteInt(bw, 1); //Attachment point, set to be top left

            BinaryFileWriter.WriteInt(bw, 0); //No idea what these three unknowns do, but they all appear to be 0 at the same time I haven't noticed any issues
            BinaryFileWriter.WriteInt(bw, 0); //Writing them out as 0
            BinaryFileWriter.WriteInt(bw, GetMTextAlignment(txt)); //D.Justification

            BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));
            bw.Write(0.0); //MText elevation, don't know why we only have one value for mtext and 4 above for dtext

            var shiftTxt = new Vector3(0, 0, 0);
            if (ShiftTxt)
            {
                shiftTxt = TextAlignmentTweak(txt.Font.Size, txt.HorizontalAlignment, txt.VerticalAlignment, txt.Orientation);
            }
            BinaryFileWriter.Write3D(bw, txt.Basepoint + shiftTxt);

            bw.Write(txt.Orientation * Math.PI / 180);

            //Formatting Codes for rich text used by AutoCad
            string formattedText = Project.Project.Instance.TextBoundsHelper.GetTextLines(txt);

            BinaryFileWriter.WriteRLEString(bw, formattedText);
            BinaryFileWriter.WriteInt(bw, 0); //Present in existing dwg files, possibly line spacing?
            bw.Write(1.0); //In existing dwg files there is always a value of 1.0
            BinaryFileWriter.WriteRLEString(bw, txt.Font.Name);
            
            // The MText box width shrinks by twice the horizontal shift. For example, height 8
            // with left alignment shifts by 1, so width 100 becomes 98.
            bw.Write((txt.Width - (2 * Math.Abs(shiftTxt.X))));
        }

        //Since DText and MText functions are creating text without the auto cad grip point alignment, we need to fix it
        private Vector3 TextAlignmentTweak(double height, BaseDesigner.Drawing.Text.HAlign hAlign, BaseDesigner.Drawing.Text.VAlign vAlign, double rotation)
        {
            // This returns an offset of a fraction of the text height, rotated with the text. For
            // example, height 12 with top-left alignment gives (1.5, -1.5) before rotation.
            double vertAlignment = 0;
            double horzAlignment = 0;
            switch (vAlign) //This appears to be the opposite of the DText alignment
            {
                case Text.VAlign.Top:
                    vertAlignment = -height / 8.0;
                    break;
                case Text.VAlign.Center:
                    vertAlignment = height / 8.0;
                    break;
                case Text.VAlign.Bottom:
                    vertAlignment = height / 3.0;
                    break;
            }
            switch (hAlign) //This appears to be the opposite of the DText alignment
            {
                case Text.HAlign.Left:
                    horzAlignment = height / 8.0;
                    break;
                case Text.HAlign.Center:
                    horzAlignment = 0;
                    break;
                case Text.HAlign.Right:
                    horzAlignment = -height / 8.0;
                    break;
            }

            Point pt = new Point(new Vector3(horzAlignment, vertAlignment, 0), -1);
            pt.Rotate(new Vector3(), rotation); //Rotate the alignment offset to the direction of the text.
                                                //Text rotates about the alignemnt point so this just needs to be shifted to work in all rotations.
            return pt.Location;
        }

        /// <summary>
        /// Codes 6 to 14 cover top, middle and bottom for left, center and right. An unmatched
        /// alignment gives 0.
        /// </summary>
        private int GetDTextAlignment(Text txt)
        {
            if (txt.HorizontalAlignment == Text.HAlign.Left)
            {
                switch (txt.VerticalAlignment)
                {
                    case Text.VAlign.Top:
                        return 6;
                    case Text.VAlign.Center:
                        return 9;
                    case Text.VAlign.Bottom:
                        return 12;
                }
            }
            else if (txt.HorizontalAlignment == Text.HAlign.Center)
            {
                switch (txt.VerticalAlignment)
                {
                    case Text.VAlign.Top:
                        return 7;
                    case Text.VAlign.Center:
                        return 10;
                    case Text.VAlign.Bottom:
                        return 13;
                }
            }
            else if (txt.HorizontalAlignment == Text.HAlign.Right)
            {
                switch (txt.VerticalAlignment)
                {
                    case Text.VAlign.Top:
                        return 8;
                    case Text.VAlign.Center:
                        return 11;
                    case Text.VAlign.Bottom:
                        return 14;
                }
            }

            return 0;
        }

        /// <summary>
        /// This yields 1 to 9, row by row: top 1 to 3, middle 4 to 6, bottom 7 to 9. For example,
        /// middle-right is 4 + 2 = 6.
        /// </summary>
        private int GetMTextAlignment(Text txt)
        {
            int value = 1;
            if (txt.VerticalAlignment == Text.VAlign.Center)
            {
                value = 4;
            }
            else if (txt.VerticalAlignment == Text.VAlign.Bottom)
            {
                value = 7;

            }
            switch (txt.HorizontalAlignment)
            {
                case Text.HAlign.Center: //Adding one gives the center alignment
                    value++;
                    break;
                case Text.HAlign.Right: //Adding two gives the right alignment
                    value += 2;
                    break;
            }

            return value;
        }

        private void WriteRasterImage(BinaryWriter bw, List<ImageFrame> images)
        {
            // The count is written even when it is zero, so the next section stays aligned.
            if (images == null || images.Count == 0) { bw.Write(0); return; } //We still need to write the number of rasters even if there are none
            bw.Write(images.Count);

            foreach (var image in images)
            {
                string fileName;
                if (exportDirectory != null)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(image.GetActiveImagePath);
                    // The counter runs across all images and blocks in one export and skips names
                    // that already exist. Copies therefore never overwrite a file in the target
                    // folder.
                    do
                    {
                        fileName = Path.Combine(exportDirectory, string.Format("img{0}{1}", imageExportCounter, fi.Extension));
                        imageExportCounter++;
                    } while (System.IO.File.Exists(fileName));
                    FileIO.CopyFile(fi.FullName, fileName);
                }
                else
                {
                    fileName = image.GetActiveImagePath;
                }
                
                string fileNameOnly = System.IO.Path.GetFileNameWithoutExtension(fileName);
                // The image name is limited to the first 15 characters of the file name.
                fileNameOnly = fileNameOnly.Substring(0, Math.Min(15, fileNameOnly.Length));

                // Size is the frame size times its shape scale. Height is written before width.
                double width = image.Width * image.ShapeScale;
                double height = image.Length * image.ShapeScale;
                BinaryFileWriter.WriteRLEString(bw, fileNameOnly); //Image name without the extension  
                BinaryFileWriter.WriteRLEString(bw, fileName); //Image path on the hard disk  

                Layer matchedLayer = null;
                if (fileLayers.Count() > 0 && fileLayerDict.ContainsKey(image.Layer))
                {
                    matchedLayer = fileLayerDict[image.Layer];
                }
                BinaryFileWriter.WriteRLEString(bw, matchedLayer != null ? matchedLayer.Name : string.Empty);

                var verts = image.GetVertices();

                bw.Write(Convert.ToDouble(verts[0].X));
                bw.Write(Convert.ToDouble(verts[0].Y));
                bw.Write(Convert.ToDouble(verts[0].Z));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.I.X));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.I.Y));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.I.Z));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.J.X));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.J.Y));
                bw.Write(Convert.ToDouble(image.RotationMaxtrix.J.Z));
                bw.Write(Convert.ToDouble(height));
                bw.Write(Convert.ToDouble(width));

                // Brightness, contrast and fade come first as fixed ints, followed by the frame's
                // fade percent.
                bw.Write(255); //Brightness
                bw.Write(50); //Contrast
                bw.Write(50); //Fade
                bw.Write(image.FadePercent); //From the export settings
                bw.Write(0); //Not sure what this is
            }
        }

        private bool IsPointOverImage(double x, double y, System.Drawing.Color entColor)
        {
            // Only pure black entities are checked. A black entity over an image is written with
            // the alternate color flag instead of its normal color mode.
            if (entColor.R == 0 && entColor.G == 0 && entColor.B == 0)
            {
                foreach (var rect in imageBounds)
                {
                    if (rect.Contains((int)x, (int)y))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This returns true when some vertex lies within some image's X span and some vertex lies
        /// within some image's Y span. The two tests are tracked separately across all vertices and
        /// rectangles.
        /// </summary>
        private bool IsAnyPointsOverImage(Vector3[] verts, System.Drawing.Color entColor)
        {
            if (entColor.R == 0 && entColor.G == 0 && entColor.B == 0)
            {
                bool MinX = false;
                bool MinY = false;

                foreach (var rect in imageBounds)
                {
                    foreach (var vert in verts)
                    {
                        if (vert.X >= rect.X && vert.X <= rect.Right)
                        {
                            MinX = true;
                        }
                        if (vert.Y >= rect.Y && vert.Y <= rect.Bottom)
                        {
                            MinY = true;
                        }
                    }
                }
                if (MinX && MinY)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        private void WriteBlocks(BinaryWriter bw)
        {
            //Keep track of the block names already written out
            HashSet<string> blockNames = new HashSet<string>();
            
            bw.Write(fileBlocks.Keys.Count());
            foreach (var block in fileBlocks.Keys)
            {
                // The copy receives any layer color override, so the drawing's definition is
                // unchanged.
                BlockDefinition refBlock = (BlockDefinition)block.DeepCopy();

                //Set the new color for blocks that are monotone on CAD (black,white)
                if (fileLayerDict.ContainsKey(block.Layer))
                {
                    var clr = entMgr.Layers.GetColorOverride(block.Layer);
                    if (clr != null)
                    {
                        refBlock.Color = clr.Value;
                    }
                }

                bool productName = false;
                // Product blocks are named from the first insert's product label. Other blocks, or
                // products with an empty label, are named by ID.
                if (fileBlocks[block].Count > 0 && fileBlocks[block][0] is ProductInsert) //Generate a block symbol name if its from a product
                {
                    string name = entMgr.GetProductLabel((ProductInsert)fileBlocks[block][0]);
                    if (block.IsLayoutSymbol)
                    {
                        name += "_Layout"; //Append "_Layout" if its a layout presentation symbol
                    }
                    if (!string.IsNullOrEmpty(name))
                    {
                        productName = true;

                        //we can have more then 1 symbol from the same product
                        //in this case every symbol after the first gets the block ID appended so the names stay unique
                        // in addition, since AutoCAD is case insensitive when it comes to block names, we need to monitor uniqueness in a case insensitive manner
                        if (blockNames.Contains(name.ToUpper()))
                        {
                            BinaryFileWriter.WriteRLEString(bw, name + "_" + block.ID.ToString());
                        }
                        else
                        {
                            BinaryFileWriter.WriteRLEString(bw, name);
                            blockNames.Add(name.ToUpper());
                        }
                    }
                }
                if (!productName)
                {
                    BinaryFileWriter.WriteRLEString(bw, block.ID.ToString());
                }

                BinaryFileWriter.WriteInt(bw, block.ID);

                //Gotta write the entities that make up the actual symbol for a single instance of the block
                var circleNoFill = block.Symbol.OfType<Arc>().Where(ent => !ent.Fill.hasFill).ToList();
                // Despite the names, partial arcs (sweep under 360) go to WriteArcs here, and full
                // 360-degree sweeps go to WriteCircles below.
                var fileCircleNoFill = circleNoFill.Where(ent => !(Math.Abs(ent.EndAngle - ent.StartAngle) >= 360)).ToList();
                var fileArcNoFill = circleNoFill.Where(ent => (Math.Abs(ent.EndAngle - ent.StartAngle) >= 360)).ToList();
                var fileSplineNoFill = block.Symbol.OfType<Spline>().ToList();
                var fileLineNoFill = block.Symbol.OfType<Polyline>().ToList();
                // Text is excluded here so that text entities are written only through the text
                // lists below.
                var fileRectNoFill = block.Symbol.OfType<BaseDesigner.Drawing.Rectangle>().Where(ent => !(ent is Text) && !ent.Fill.hasFill).ToList();
                var fileTextNoFill = block.Symbol.OfType<Text>().Where(ent => !string.IsNullOrWhiteSpace(ent.Content)).ToList();
                // Text with a positive width goes out as MText when MText export is on. All other
                // text is written as DText.
                var fileMTextNoFill = fileTextNoFill.Where(ent => ent.Width > 0 && UseMTextExport).ToList();
                var fileDTextNoFill = fileTextNoFill.Where(ent => !(ent.Width > 0) || !UseMTextExport).ToList();

                var fileImgs = block.Symbol.OfType<ImageFrame>().ToList();

                // A fill of fully transparent black marks a shape as a wipeout. These shapes are
                // written as wipeout boundaries and not as drawn geometry.
                var wipeoutArcs = block.Symbol.OfType<Arc>().Where(ent => ent.Fill.hasFill && ent.Fill.Solid == System.Drawing.Color.FromArgb(0, 0, 0, 0)).ToList(); //WIPEOUT
                var wipeoutRects = block.Symbol.OfType<Rectangle>().Where(ent => ent.Fill.hasFill && ent.Fill.Solid == System.Drawing.Color.FromArgb(0, 0, 0, 0)).ToList(); //WIPEOUT

                BreakUpLongSplines(ref fileSplineNoFill);
                GetRectangleLines(fileRectNoFill, ref fileLineNoFill);
                // The section order for a block definition mirrors WriteFile, followed by images,
                // wipeouts and attributes. The converter reads the sections positionally, so the
                // order must not change.
                WriteArcs(bw, fileCircleNoFill, refBlock);
                WriteSplines(bw, fileSplineNoFill, refBlock);
                WriteCircles(bw, fileArcNoFill, refBlock);
                WriteFaces(bw);
                WriteLines(bw, fileLineNoFill, refBlock);
                WriteDText(bw, fileDTextNoFill, refBlock);
                WriteMText(bw, fileMTextNoFill, refBlock);
                WriteRasterImage(bw, fileImgs);
                WriteWipeout(bw, wipeoutArcs, wipeoutRects);
                WriteBlockDefAttributes(bw, refBlock, block); //Write out the attributes on the block symbol which are used as a bounding box for rotation and scale

                //Write out the nested blocks/references
                var keyPair = NestedReferences(block);
                // Each nested definition is written by ID and followed by its own inserts.
                bw.Write(keyPair.Keys.Count());
                foreach (var key in keyPair.Keys)
                {
                    BinaryFileWriter.WriteInt(bw, key.ID);
                    WriteBlockInstances(bw, keyPair[key]);
                }

                //If this blocks is a referenced block of another block which has instances, skip it since the instanecs will already be written
                if (!nestedBlocks.ContainsKey(block))
                {  
                    // Instances are written only for blocks that no other block nests. A nested
                    // definition's inserts are already written inside its parent's
                    // nested-reference section, so writing them here too would place them twice.
                    WriteBlockInstances(bw, fileBlocks[block]);
                }
                else
                {
                    //Per the DWG format we still need to write the size to be ==0
                    bw.Write(0);
                }
            }
        }

        private void WriteWipeout(BinaryWriter bw, List<Arc> blkCircleWipeouts, List<Rectangle> blkRectangleWipeouts)
        {
            int totalWipeouts = blkCircleWipeouts.Count() + blkRectangleWipeouts.Count();

            bw.Write(totalWipeouts);
            foreach (var wipeout in blkCircleWipeouts)
            {
                var verts = wipeout.GetVertices();
                bw.Write(verts.Count());
                foreach (var vert in verts)
                {
                    BinaryFileWriter.Write3D(bw, vert);
                }
            }
            foreach (var wipeout in blkRectangleWipeouts)
            {
                var verts = wipeout.GetVertices();
                bw.Write(verts.Count());
                foreach (var vert in verts)
                {
                    BinaryFileWriter.Write3D(bw, vert);
                }
            }
        }

        private void WriteBlockInstances(BinaryWriter bw, IList<BlockInsert> inserts)
        {
            bw.Write(inserts.Count());
            foreach (var insert in inserts)
            {
                BinaryFileWriter.Write3D(bw, insert.Basepoint);
                bw.Write(insert.Orientation * dtr);
                BinaryFileWriter.Write3D(bw, new Vector3(insert.ShapeScale, insert.ShapeScale, insert.ShapeScale));
                BinaryFileWriter.Write3D(bw, new Vector3(0, 0, 1));
                // Instances always carry black RGB in the alternate mode. Their visible colors
                // come from the definition's entities.
                BinaryFileWriter.WriteColor(bw, System.Drawing.Color.Black, enumColorMode.byRGB, true);

                if (fileLayerDict.ContainsKey(insert.Layer))
                {
                    //If written to file, this should be the name of the refBlock layer
                    BinaryFileWriter.WriteRLEString(bw, fileLayerDict[insert.Layer].Name);
                }
                else
                {
                    // Inserts on a layer not in the export are placed on layer "0".
                    BinaryFileWriter.WriteRLEString(bw, "0");
                }

                WriteBlockInstanceAttributes(bw, insert);

                //Write out the clipping path
                if (insert.ClippingPath != null)
                {
                    // A clipping path writes its vertex count and vertices. A count of 0 means no
                    // clip.
                    bw.Write(insert.ClippingPath.Vertices.Length);
                    BinaryFileWriter.Write3DArray(bw, insert.ClippingPath.Vertices);
                    BinaryFileWriter.WriteBool(bw, false);
                }
                else
                {
                    bw.Write(0);
                }
            }
        }

        /// <summary>
        /// Returns a references that are actually BlockInserts from the symbol that have a base reference to the blkdef
        /// Returns a dictionary instead of a list, so if multiple references were found, they can all be added to the one reference.
        /// </summary>
        /// <param name="blkdef"></param>
        /// <returns></returns>
        private Dictionary<BlockDefinition, List<BlockInsert>> NestedReferences(BlockDefinition blkdef)
        {
            var innerList = new Dictionary<BlockDefinition, List<BlockInsert>>();
            var baseSymbols = entMgr.SensorPatternMgr.GetProductBaseSymbols();
            foreach (var ent in blkdef.Symbol.OfType<BlockInsert>())
            {
                var temp = ent.BlockReference;
                // Keys are deep copies, so reference equality cannot match them. Matching by ID
                // folds a second insert of the same definition into the first copy.
                foreach (var key in innerList.Keys)
                {
                    //ensure that multiple symbols do not get added as keys in our inner dictionary
                    //this happens when adding the new block into the fileblocks list and then checking nested references
                    if (key.ID == temp.ID)
                    {
                        temp = key;
                        break;
                    }
                }

                if (innerList.ContainsKey(temp))
                {
                    innerList[temp].Add(ent);
                }
                else
                {
                    // The key is a deep copy, so clearing its attributes and adding per-insert
                    // attribute templates never changes the drawing's own definition.
                    temp = (BlockDefinition)ent.BlockReference.DeepCopy();
                    // Clearing the attributes keeps the source symbol's attributes out of the
                    // definition. Only templates taken from the inserts are added.
                    temp.Attributes = new Dictionary<string, BlockAttribute>(); //Setting this will keep Symbol Attributes from getting exported to the dwg
                    innerList.Add(temp, new List<BlockInsert>() { ent });
                }


                //Check for attributes on the block inserts
                if (ent is ProductInsert)
                {
                    var prodIns = (ProductInsert)ent;
                    foreach (var key in prodIns.Attributes.Keys)
                    {
                        if (!temp.Attributes.ContainsKey(key))
                        {
                            var clone = prodIns.Attributes[key].DeepCopy();
                            // The definition holds only an empty template for each attribute. The
                            // real values are written per insert by WriteBlockInstanceAttributes.
                            clone.Value = "";
                            // Band attributes keep their own basepoint. For layout symbols, other
                            // alignments are placed on the product's base symbol bounds when one
                            // exists, and otherwise on this copy's bounds.
                            if (clone.Alignment != BlockAttribute.Position.Bottom && blkdef.IsLayoutSymbol) //update position based on block render bounds, unless we are using the special band attribute
                            {
                                if (baseSymbols != null && baseSymbols.ContainsKey(prodIns.ProductID))
                                {
                                    clone.Basepoint = BlockDefinition.DetermineLabelLocationOnBounds(clone.Alignment, baseSymbols[prodIns.ProductID]);
                                }
                                else
                                {
                                    clone.Basepoint = BlockDefinition.DetermineLabelLocationOnBounds(clone.Alignment, temp);
                                }
                            }
                            temp.Attributes.Add(key, clone);
                        }
                    }
                }
            }
            return innerList;
        }

        private void WriteBlockDefAttributes(BinaryWriter bw, BlockDefinition blk, BlockDefinition blkdef)
        {
            // A null attribute dictionary is written as a count of 0.
            if (blk.Attributes == null) { BinaryFileWriter.WriteInt(bw, 0); return; }
            BinaryFileWriter.WriteInt(bw, blk.Attributes.Count()); //Int indicating how many attributes are stored

            foreach (var attribute in blk.Attributes.Keys)
            {
                //Write out the attribute value as text
                var mtext = new Text(-1, blk.Attributes[attribute].Value);

                mtext.HorizontalAlignment = blk.Attributes[attribute].HorizontalAlignment;
                mtext.VerticalAlignment = blk.Attributes[attribute].VerticalAlignment;
                mtext.Basepoint = blk.Attributes[attribute].Basepoint;
                // This size sets the font height, not the cap or letter height.
                mtext.Font = new System.Drawing.Font("Arial", blk.Attributes[attribute].TextHeight); //Note, this is FONT Height, not LETTER height
                // Block color takes precedence. Otherwise the color comes from the block's layer,
                // but only when that layer is in Color mode.
                if (blk.Color != System.Drawing.Color.Empty)
                {
                    mtext.Color = blk.Color; //Not sure if its possible to have multiple entities with mixing colors
                }
                else if (blk.Layer != 0 && fileLayerDict.ContainsKey(blk.Layer))
                {
                    var clrLayer = fileLayerDict[blk.Layer];
                    if (clrLayer.ColorMode == Layer.ColorModes.ByLayer)
                    {
                        mtext.Color = clrLayer.Color; //get color from layer
                    }
                }

                //The attribute is visible if any product insert of this block shows it
                bool invisible = true;
                // Only the first insert is checked to decide whether the inserts are products. An
                // attribute is visible if any product insert shows it.
                if (fileBlocks.ContainsKey(blkdef) && fileBlocks[blkdef] != null && fileBlocks[blkdef][0] is ProductInsert)
                {
                    foreach (var insert in fileBlocks[blkdef])
                    {
                        var prodInsert = insert as ProductInsert;
                        if (prodInsert != null && prodInsert.Attributes.ContainsKey(attribute) && prodInsert.Attributes[attribute].Visible)
                        {
                            invisible = false;
                            break;
                        }
                    }
                }

                // Attribute text is written without the alignment shift.
                WriteSingleText(bw, mtext, blk, false);

                //Write Out Extra Stuff
                BinaryFileWriter.WriteRLEString(bw, blk.Attributes[attribute].Label); //Tag
                BinaryFileWriter.WriteRLEString(bw, ""); //Just make the prompt a blank string
                BinaryFileWriter.WriteInt(bw, invisible ? 1 : 0); //Invisible
                BinaryFileWriter.WriteInt(bw, 0); //Unknown
                BinaryFileWriter.WriteInt(bw, 0);
                BinaryFileWriter.WriteInt(bw, 0);
            }
        }

        private void WriteBlockInstanceAttributes(BinaryWriter bw, BlockInsert blk)
        {
            //Check for attributes on the block inserts
            if (blk is ProductInsert)
            {
                var prodIns = (ProductInsert)blk;
                BinaryFileWriter.WriteInt(bw, prodIns.Attributes.Count()); //Int indicating how many attributes are stored
                foreach (var key in prodIns.Attributes.Keys)
                {
                    BinaryFileWriter.WriteRLEString(bw, prodIns.Attributes[key].Value ?? ""); //Written in a similar method as strings for TEXT objects
                    BinaryFileWriter.WriteRLEString(bw, prodIns.Attributes[key].Label); //Write out the tag/label for the attribute
                    // The visible flag is inverted here, because the field stores 1 for invisible.
                    BinaryFileWriter.WriteInt(bw, prodIns.Attributes[key].Visible ? 0 : 1); //If the attribute is invisible
                }
            }
            else
            {
                // Non-product inserts still write a count of 0 so the record keeps its layout.
                BinaryFileWriter.WriteInt(bw, 0); //Block instances do not have any attributes apparently so we need this number to show that in the output file
            }
        }
    }
}
