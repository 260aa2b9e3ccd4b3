/*
 * Reads a binary scene file and turns its material meshes into colored faces in a render window's
 * scene. The constructor keeps the window and path and parses at once. The file is read in one
 * forward pass through three sections: layers, materials and transforms. Only the materials
 * section produces output: each mesh record becomes one Face, built from its vertex list, one flat
 * normal per triangle and a color whose alpha comes from the record's intensity value. The layer
 * and transform records are read and discarded.
 */
using Display.Entities;
using IXRARIX.CADImportExport;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXRARIX.OpenGLDesigner
{
    class DI_Revit
    {
        private string _fileName;
        private Display.RenderWindow _renderWindow;

        /// <summary>
        /// Parsing runs inside the constructor, so faces are in the scene as soon as construction
        /// returns, and any read or format exception comes out of the constructor.
        /// </summary>
        public DI_Revit(Display.RenderWindow renderWindow, string fileName)
        {
            _renderWindow = renderWindow;
            _fileName = fileName;
            ReadR2VFile(_fileName);
        }

        private void ReadR2VFile(string _fileName)
        {
            // The file is opened read-only and shared, so a file held open by another process can
            // still be read.
            using (BinaryReader reader = new BinaryReader(File.Open(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                int numLayers, numMaterials, numTransforms;

                // Each layer record is read field by field and discarded, only to move the stream
                // to the materials section.
                numLayers = BinaryFileReader.ReadLong(reader);
                {
                    for (int i = 0; i < numLayers; i++)
                    {
                        BinaryFileReader.ReadRLEChars(reader);
                        BinaryFileReader.ReadSingle(reader);
                        BinaryFileReader.ReadSingle(reader);
                        int numElays = BinaryFileReader.ReadLong(reader);
                        for (int j = 0; j < numElays; j++)
                        {
                            BinaryFileReader.ReadRLEChars(reader);
                            BinaryFileReader.ReadLong(reader);
                        }
                    }
                }

                numMaterials = BinaryFileReader.ReadLong(reader);
                {
                    for (int i = 0; i < numMaterials; i++)
                    {
                        // The material id is passed to every Face built from this material, so
                        // several faces can share one id.
                        int id = BinaryFileReader.ReadLong(reader);
                        BinaryFileReader.ReadRLEChars(reader);
                        BinaryFileReader.ReadRLEChars(reader);

                        {
                            // Number of mesh records in this material; each one becomes its own
                            // Face.
                            int length = BinaryFileReader.ReadLong(reader);
                            for (int k = 0; k < length; k++)
                            {
                                // This first byte is read to keep the stream aligned; the variable
                                // is reassigned from the intensity further down.
                                byte intensityI = reader.ReadByte();
                                byte r = reader.ReadByte();
                                byte g = reader.ReadByte();
                                byte b = reader.ReadByte();
                                BinaryFileReader.ReadSingle(reader);
                                BinaryFileReader.ReadSingle(reader);
                                // The intensity single is truncated toward zero before it is
                                // remapped, so 42.9 becomes 42.
                                int Intencity = (int)BinaryFileReader.ReadSingle(reader);
                                int Intencity1 = reader.ReadInt32();
                                // A negative count, or one larger than the bytes left in the
                                // stream, cannot be valid, so it fails here before the array is
                                // allocated.
                                if (Intencity1 < 0 || Intencity1 > reader.BaseStream.Length - reader.BaseStream.Position)
                                {
                                    throw new InvalidDataException("Vertex count " + Intencity1 + " does not fit the remaining file data.");
                                }
                                IXRARIX.BaseDesigner.Drawing.Vector3[] verticesMaterial = new IXRARIX.BaseDesigner.Drawing.Vector3[Intencity1];

                                for (int y = 0; y < Intencity1; y++)
                                {
                                    verticesMaterial[y] = BinaryFileReader.Read3DFromSingle(reader);
                                }
                                #region Create Revit Edges
                                // Maps intensity 0..100 onto alpha 255..0, so higher intensity is
                                // more transparent: 25 gives 25/100 * -255 + 255 = 191.25, stored
                                // as 191.
                                intensityI = Remap(Intencity, 0, 100, 255, 0);
                                Display.Entities.Data.ColorRGBA color = new Display.Entities.Data.ColorRGBA(r, g, b, intensityI);
                                var vertices = new List<Display.Math.Vector3>();
                                var normals = new List<Display.Math.Vector3>();
                                var indexes = new List<int>();

                                // Indexes are simply 0..n-1, so vertices are not shared and each
                                // consecutive triple is one triangle.
                                int ix = 0;
                                foreach (var vert in verticesMaterial)
                                {
                                    vertices.Add(new Display.Math.Vector3(vert.X, vert.Y, vert.Z));
                                    indexes.Add(ix++);
                                }

                                // For each triple a, b, c the normal is cross(b - a, c - a),
                                // normalized and added three times so normals stay parallel to
                                // vertices; if the count is not a multiple of three, the one or
                                // two trailing vertices get no normal.
                                for (int vIndex = 2; vIndex < vertices.Count; vIndex += 3)
                                {
                                    var v1 = vertices[vIndex - 1] - vertices[vIndex - 2];
                                    var v2 = vertices[vIndex] - vertices[vIndex - 2];
                                    var normal = Display.Math.Vector3.Cross(v1, v2);
                                    normal.Normalize();

                                    normals.Add(normal);
                                    normals.Add(normal);
                                    normals.Add(normal);
                                }

                                Display.AttributeSystem.FaceAt officeShellAttribute = new Display.AttributeSystem.FaceAt(color);
                                Display.Entities.Face triangle = new Display.Entities.Face(id, vertices, normals, indexes, officeShellAttribute);
                                _renderWindow.Scene.Add(triangle);

                                #endregion

                            }



                        }
                    }
                }


                // Each transform record and its element records are read and discarded; nothing
                // from this section reaches the scene.
                numTransforms = BinaryFileReader.ReadLong(reader);
                {
                    for (int i = 0; i < numTransforms; i++)
                    {
                        BinaryFileReader.ReadLong(reader);
                        BinaryFileReader.ReadRLEChars(reader);
                        BinaryFileReader.ReadSingle(reader);
                        BinaryFileReader.ReadSingle(reader);
                        BinaryFileReader.ReadRLEChars(reader);
                        BinaryFileReader.ReadByteArray(reader);
                        int numElts = BinaryFileReader.ReadLong(reader);
                        for (int j = 0; j < numElts; j++)
                        {
                            BinaryFileReader.ReadLong(reader);
                            BinaryFileReader.ReadRLEChars(reader);
                            BinaryFileReader.Read3DFromSingle(reader);
                            BinaryFileReader.ReadSingle(reader);
                            BinaryFileReader.ReadSingle(reader);
                            BinaryFileReader.ReadSingle(reader);
                            BinaryFileReader.ReadSingle(reader);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Linear interpolation: value at from1 gives from2 and value at to1 gives to2. The input
        /// is expected to lie between from1 and to1 so that the result fits in a byte.
        /// </summary>
        private byte Remap(float value, int from1, int to1, int from2, int to2)
        {
            return (byte)(((value - from1) / (to1 - from1) * (to2 - from2)) + from2);
        }
    }
}
