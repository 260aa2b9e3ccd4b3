/*
 * Static helpers that read primitive values, 3D points, length-prefixed UTF-8 strings, byte arrays
 * and vertex lists from a BinaryReader. Every counted read first takes an Int32 count through
 * ReadCount, before any allocation. A negative count, or one that would run past the end of a
 * seekable stream, throws InvalidDataException instead of allocating a large array.
 */
using System;
using System.IO;
using IXRARIX.BaseDesigner.Drawing;
using System.Text;

namespace IXRARIX.CADImportExport
{
    public class BinaryFileReader
    {
        public static Byte ReadByte( BinaryReader br ) {
            return br.ReadByte();
        }

        /// <summary>
        /// Returns the raw four-byte integer rather than a bool, the same width WriteBool writes.
        /// </summary>
        public static Int32 ReadBoolean( BinaryReader br ) {
            return br.ReadInt32();
        }

        public static Vector3 Read3DFromDouble( BinaryReader br ) {
            return new Vector3 { X = br.ReadDouble(), Y = br.ReadDouble(), Z = br.ReadDouble() };
        }

        /// <summary>
        /// Reads X, Y and Z as three four-byte floats, 12 bytes in all. Read3DFromDouble reads
        /// eight-byte values instead, 24 bytes in all.
        /// </summary>
        public static Vector3 Read3DFromSingle( BinaryReader br ) {
            return new Vector3 { X = br.ReadSingle(), Y = br.ReadSingle(), Z = br.ReadSingle() };
        }

        public static Int32 ReadLong( BinaryReader br ) {
            return br.ReadInt32();
        }

        /// <summary>
        /// Reads an Int32 element count and rejects it when it is negative, or, on a seekable
        /// stream, when count × elementSize exceeds the bytes left. The product is computed as
        /// Int64 so large counts cannot overflow. For example, 10 vertices of 12 bytes need 120
        /// remaining bytes. A non-seekable stream gets only the sign check.
        /// </summary>
        private static Int32 ReadCount( BinaryReader br, Int32 elementSize ) {
            Int32 count = br.ReadInt32();
            if ( count < 0 ) {
                throw new InvalidDataException( "Negative element count in binary data." );
            }
            Stream s = br.BaseStream;
            if ( s.CanSeek && (Int64)count * elementSize > s.Length - s.Position ) {
                throw new InvalidDataException( "Element count exceeds the remaining binary data." );
            }
            return count;
        }

        /// <summary>
        /// Reads an Int32 byte length followed by that many UTF-8 bytes, which is the layout
        /// WriteRLEString writes.
        /// </summary>
        public static String ReadRLEChars( BinaryReader br ) {
            Int32 length = ReadCount( br, 1 );
            return Encoding.UTF8.GetString( br.ReadBytes( length ) );
        }

        public static Double ReadDouble( BinaryReader br ) {
            return br.ReadDouble();
        }

        public static Single ReadSingle( BinaryReader br ) {
            return br.ReadSingle();
        }

        /// <summary>
        /// Each vertex is validated as 12 bytes, matching what Read3DFromSingle consumes.
        /// </summary>
        public static Vector3[] readPolylineVerts( BinaryReader br ) {
            var nVerts = ReadCount( br, 3 * sizeof( Single ) );
            Vector3[] verts = new Vector3[nVerts];
            for ( var i = 0; i < nVerts; i++ ) {
                verts[i] = Read3DFromSingle( br );
            }

            return verts;
        }

        /// <summary>
        /// Returns one more slot than the stored count and copies the first vertex into it to close
        /// the ring. For example, 4 stored vertices give 5 entries, the last equal to the first. A
        /// stored count of 0 yields a single element that was never read from the stream.
        /// </summary>
        public static Vector3[] readPolygonVerts( BinaryReader br ) {
            var nVerts = ReadCount( br, 3 * sizeof( Single ) );
            Vector3[] verts = new Vector3[nVerts + 1];
            for ( var i = 0; i < nVerts; i++ ) {
                verts[i] = Read3DFromSingle( br );
            }

            nVerts++;
            verts[nVerts - 1] = verts[0];
            return verts;
        }

        public static Byte[] ReadByteArray( BinaryReader br ) {
            Int32 length = ReadCount( br, 1 );
            return br.ReadBytes( length );
        }
    }
}
