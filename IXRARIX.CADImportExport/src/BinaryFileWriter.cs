/*
 * Static helpers that write vectors, colours, entity properties and integers through a
 * BinaryWriter. Strings go out as an Int32 byte count followed by UTF-8 bytes, and booleans as
 * Int32 values. Every field is written at a fixed width in BinaryWriter's little-endian form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using System.Drawing;



namespace IXRARIX.CADImportExport
{
    static class BinaryFileWriter
    {
        public static void Write3D( BinaryWriter bw, Vector3 v ) {
            bw.Write( v.X );
            bw.Write( v.Y );
            bw.Write( v.Z );
        }

        public static void Write3DArray( BinaryWriter bw, IList<Vector3> verts ) {
            foreach ( var s in verts ) {
                Write3D( bw, s );
            }
        }

        /// <summary>
        /// In RGB mode, pure black and pure white are written as the fixed pair 3 and 250 instead
        /// of the mode and ARGB value, unless ignoreSpecialColor is set. Every other colour, and
        /// every colour in other modes, writes the mode as an Int32 followed by its ARGB value.
        /// </summary>
        public static void WriteColor( BinaryWriter bw, Color c, enumColorMode colorModeEnum, Boolean ignoreSpecialColor = false ) {
            if ( colorModeEnum == enumColorMode.byRGB ) {

                if ( !ignoreSpecialColor ) {
                    if ( ( c.R == 0 && c.G == 0 && c.B == 0 ) || ( c.R == 255 && c.G == 255 && c.B == 255 ) ) {
                        bw.Write( 3 );
                        bw.Write( 250 );
                        return;
                    }
                }

                bw.Write( (Int32)colorModeEnum );
                bw.Write( c.ToArgb() );
            }
            else {
                bw.Write( (Int32)colorModeEnum );
                bw.Write( c.ToArgb() );
            }
        }

        /// <summary>
        /// Writes, in this order: block name, layer name and ID, the fixed line-type name SOLID,
        /// the line style's thickness, and visibility as an Int32. A null layer writes the name "0"
        /// and ID 0 instead.
        /// </summary>
        public static void WriteProperties( BinaryWriter bw, Entity ent, Layer layer, LineStyle ls, String blkName = "" ) {
            WriteRLEString( bw, blkName );
            if ( layer != null ) {
                WriteRLEString( bw, layer.Name );
                bw.Write( layer.ID );
            }
            else {
                WriteRLEString( bw, "0" );
                bw.Write( (Int32)0 );
            }

            WriteRLEString( bw, "SOLID" );
            bw.Write( ls.Thickness );
            bw.Write( Convert.ToInt32( ent.Visible ) );
        }

        /// <summary>
        /// An empty string writes only the zero length, which ReadRLEChars reads back as an empty
        /// string.
        /// </summary>
        public static void WriteRLEString( BinaryWriter bw, String s ) {
            Byte[] b = System.Text.Encoding.UTF8.GetBytes( s );
            WriteInt( bw, b.Length );
            if ( b.Length > 0 ) {
                bw.Write( b );
            }
        }

        public static void WriteBool( BinaryWriter bw, Boolean b ) {
            bw.Write( Convert.ToInt32( b ) );
        }

        public static void WriteInt( BinaryWriter bw, Int32 i ) {
            bw.Write( Convert.ToInt32( i ) );
        }

        /// <summary>
        /// Widens the Int32 to eight bytes.
        /// </summary>
        public static void WriteIntLong( BinaryWriter bw, Int32 i ) {
            bw.Write( Convert.ToInt64( i ) );
        }
    }
}
