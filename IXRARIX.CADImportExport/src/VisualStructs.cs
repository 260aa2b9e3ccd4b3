using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Runtime.InteropServices;


namespace IXRARIX.CADImportExport
{
    /// <summary>
    /// AcDbArc AcGiArc
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ArcStruct
    {
        /// <summary>
        /// With LayoutKind.Sequential the field order is the marshalled layout. Inserting, removing
        /// or reordering a field moves every later offset, so keep the order as it stands even
        /// where it is not logical, such as EndAngle before StartAngle.
        /// </summary>
        public Vector3 Center;      // Center.
        public double EndAngle;         // End angle in radians.
        public Vector3 Normal;      // Normal.
        public double Radius;           // Radius.
        public double StartAngle;       // Start angle in radians.
        public double Thickness;        // Thickness.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    /// <summary>
    /// AcDbCircle AcGiCircle
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CircleStruct
    {
        public Vector3 Center;      // Center.
        /// <summary>
        /// Circumference and Radius are separate fields. Nothing here keeps Circumference at 2πr;
        /// radius 2 would give about 12.566.
        /// </summary>
        public double Circumference;    // Circumference.
        public Vector3 Normal;      // Normal.
        public double Radius;           // Radius.
        public double Thickness;        // Thickness.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    /// <summary>
    /// Nothing here checks that the three axes are unit length or at right angles.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CoordinateSystem3D
    {
        public Vector3 XAxis;
        public Vector3 YAxis;
        public Vector3 ZAxis;
    }

    /// <summary>
    /// AcDbText
    /// </summary>
    public struct DBTextStruct
    {
        /// <summary>
        /// This struct has no StructLayout attribute, but C# structs are sequential by default, so
        /// the same ordering rule applies.
        /// </summary>
        public Vector3 AlignmentPoint;          // Alignment point (if different from 0,0,0).
        public double Height;                       // Text height.
        public int HorizontalMode;                  // Horizontal text justification.
        public int IsDefaultAlignment;              // Is default alignment (ignore aligmentPoint).
        public int IsMirrorX;                       // Mirrored in X.
        public int IsMirrorY;                       // Mirrored in Y.
        public int Justify;                         // Text justification.
        public Vector3 Normal;                  // Normal
        public double Oblique;                      // Angle of oblique.
        public Vector3 Position;                // Position of text.
        public double Rotation;                     // Text rotation (radians).
        public string TextString;                   // Text string.
        public double Thickness;                    // Thickness.
        public int VerticalMode;                    // Vertical text justification.
        public double WidthFactor;                  // Scale factor.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;

        /// <summary>
        /// This field is last, so adding it left the offsets of every earlier field unchanged.
        /// </summary>
        public double Width;	//custom parameter
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EllipseStruct
    {
        public Vector3 Center;      // Center.
        public double EndAngle;         // End angle in radians.
        public Vector3 Normal;      // Normal.
        public double RadiusRatio;		// Ratio of major to minor radius.
        public double StartAngle;       // Start angle in radians.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    /// <summary>
    /// There are no string or char fields here, so CharSet has no effect on this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct EntColorProperties
    {
        public int Blue;
        public int Green;
        public int Red;
        public int Alpha;
        /// <summary>
        /// The enum's underlying type is int, so this field takes four bytes.
        /// </summary>
        public enumColorMode ColorMode;
        public int TrueColor;
    }
    /// <summary>
    /// The explicit numbers are the values that are exchanged, so renumbering a member changes what
    /// the other side reads.
    /// </summary>
    public enum enumColorMode
    {
        byLayer = 0,
        byBlock = 1,
        byRGB = 2,
        byACI = 3,
        byPen = 4,
        byForeground = 5,
        byLayerOff = 6,
        byNone = 7,
    }

    /// <summary>
    /// CharSet.Auto marshals these strings as Unicode on Windows. BlockID and LinetypeID are 8-byte
    /// longs while LayerID is a 4-byte int, and both sides must use the same widths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct EntProperties
    {
        public string BlockName;            // BlockName.
        public long BlockID;                // BlockID.
        public string Layer;                // Layer.
        public int LayerID;                 // LayerID.
        public string Linetype;             // Linetype.
        public long LinetypeID;             // LinetypeID.
        public int LineWeight;              // Lineweight.
        public int Visible;                 // Entity visibility
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FaceStruct
    {
        /// <summary>
        /// Nothing here ties NumberVertices to Vertex.Length, so code that loops over vertices
        /// should stay within the array length.
        /// </summary>
        public int NumberVertices;      // Number of vertices.
        public Vector3[] Vertex;            // List of vertices.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FaceVertex
    {
        public Vector3 Position;    // Vertex position.
        /// <summary>
        /// By default a bool field marshals as a 4-byte Win32 BOOL, not as one byte.
        /// </summary>
        public bool IsEdgeVisible;      // Is edge visible.
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LineStruct
    {
        public Vector3 EndPoint;	// End point coordinates.
        public Vector3 Normal;		// Normal.
        public Vector3 StartPoint;	// Start point coordinates.
        public double Thickness;		// Thickness.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    /// <summary>
    /// AcDbMText AcDbMText::AttachmentPoint
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MTextStruct
    {
        public double ActualHeight;                 // Actual height (read only). 
        public double ActualWidth;                  // Actual width (read only). 
        public int Attachment;                      // ATTACHMENTPOINT. Defines location of the text and direction of the text flow in the drawing area.
        public Vector3 Direction;               // Direction of text flow (get only).
        public int FlowDirection;                   // DRAWINGDIRECTION. Direction of text flow in floating text window (different than in drawing area) below 2007.
        public double Height;                       // Text height.
        public double LineSpacingFactor;            // A factor used to multiply text height when spacing out lines of multi-line text.
        public int LineSpacingStyle;                // LINESPACINGSTYLE. Sets the gap between lines. normaly it is (LinSpacingFactor x your font size)
        public Vector3 Location;                // Location of the text.
        public Vector3 Normal;                  // Normal.
        public double Rotation;                     // Rotation angle in radians.
        public string Text;                         // String of text in the entity. To split text into several lines, insert "\P" in the text.
        public double TextHeight;                   // Height of default text (MTEXT initial text height). 

        public double Width;                        // Maximum width of the text.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Polyline3DStruct
    {
        public int Closed;      // CLosed polyline.
        public int PolyType;        // eCustomPoly-0, ePolyline2d-1, ePolyline3d-2, ePolyFaceMesh-3, ePolygonMesh-4
        public Vector3 Normal;      // Normal (Only if PolyType = ePolyline2d and it is closed ).
        public int NumberVertices;      // Number of vertices.
        public double Thickness;            // Thickness (Only if PolyType = ePolyline2d ).
        public Vector3[] Vertex;            // List of vertices.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PolylineVertex
    {
        public Vector3 Position;    // Vertex position.
        /// <summary>
        /// Every non-zero value listed is a distinct power of two, so the values can be tested as
        /// separate bits.
        /// </summary>
        public int VertexType;	// 0-regular, 16-extra vertex created by curve-fitting, 32-curve fit tangent defined, 64-spline vertex created by spline-fitting, 128-spline frame control point, 1-extra vertex created for the mesh.
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Solid3DFaceStruct
    {
        public Vector3 Normal;      // Normal.
        public int NumberVertices;      // Number of vertices.
        public FaceVertex[] Vertex;         // List of vertices.
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Solid3DStruct
    {
        /// <summary>
        /// Each face keeps its own NumberVertices, separate from its Vertex array.
        /// </summary>
        public int NumberFaces;                 // Number of faces.
        public Solid3DFaceStruct[] Face;            // List of faces.
        public int SolidType;                   // Polygon mesh type: 1-box, 2-cone, 3-sphere, 4-torus, 0-other.
        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    /// <summary>
    /// AcGeVector3d
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3D
    {
        public double X;
        public double Y;
        public double Z;
        public Vector3 XAxis;
        public Vector3 YAxis;
        public Vector3 ZAxis;
    }

    /// <summary>
    /// AcDbReferenceIsolation
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct XREFStruct
    {
        /// <summary>
        /// XREFTransform is embedded inline, so all of its fields, including the nested
        /// CoordinateSystem3D, are part of this layout.
        /// </summary>
        public XREFTransform BlockTransform;
        public bool IsDynamicBlock;
        public bool IsFromExternalReference;
        public bool IsFromOverlayReference;
        public bool IsLayout;
        public string Name;                 // Block name.
        public Vector3 Normal;          // Normal.
        public string PathName;             // Block path name.
        public Vector3 Position;        // Block position.
        public double Rotation;             // Block rotation.
        public Vector3 ScaleFactors;        // Block scale factors.
        public double UnitFactor;
        /// <summary>
        /// The members start at 1, so a zero-initialised struct holds 0 here, which names no
        /// member.
        /// </summary>
        public enumXREFStatus XREFStatus;

        public EntColorProperties EntColor;
        public EntProperties EntProperties;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct XREFTransform
    {
        public Vector3 Normal;
        public Vector3 Translation;
        public CoordinateSystem3D CoordinateSystem;
    }

    /// <summary>
    /// enum Database.LUnits
    /// </summary>
    public enum enumLUnits
    {
        /// <summary>
        /// The members start at 1, so default(enumLUnits) is 0 and names no member. The same holds
        /// for the text alignment and XREF status enums.
        /// </summary>
        Scientific = 1,
        Decimal = 2,
        Engineering = 3,	// feet and decimal inches
        Architectural = 4,	// feet and fractional inches
        Fractional = 5,		// fractional
    }
    /// <summary>
    /// enum DatabaseServices.Units
    /// </summary>
    public enum enumInsUnits
    {
        kUnitsUndefined = 0,
        kUnitsInches = 1,
        kUnitsFeet = 2,
        kUnitsMiles = 3,
        kUnitsMillimeters = 4,
        kUnitsCentimeters = 5,
        kUnitsMeters = 6,
        kUnitsKilometers = 7,
        kUnitsMicroinches = 8,
        kUnitsMils = 9,
        kUnitsYards = 10,
        kUnitsAngstroms = 11,
        kUnitsNanometers = 12,
        kUnitsMicrons = 13,
        kUnitsDecimeters = 14,
        kUnitsDekameters = 15,
        kUnitsHectometers = 16,
        kUnitsGigameters = 17,
        kUnitsAstronomical = 18,
        kUnitsLightYears = 19,
        kUnitsParsecs = 20,
        /// <summary>
        /// kUnitsMax has the same value as kUnitsParsecs, so 20 converts to either name with
        /// ToString. The defined range is 0 to 20.
        /// </summary>
        kUnitsMax = 20
    }

    /// <summary>
    /// enum DatabaseServices.TextHorizontalMode
    /// </summary>
    public enum enumTextHorizontalMode
    {
        TextAlign = 1,
        TextCenter = 2,
        TextFit = 3,
        TextLeft = 4,
        TextMid = 5,
        TextRight = 6,
    }
    /// <summary>
    /// enum DatabaseServices.TextVerticalMode
    /// </summary>
    public enum enumTextVerticalMode
    {
        TextBase = 1,
        TextBottom = 2,
        TextTop = 3,
        TextVerticalMid = 4,
    }
    /// <summary>
    /// enum AcDb.AcDbReferenceStatus
    /// </summary>
    public enum enumXREFStatus
    {
        FileNotFound = 1,
        NotAnXref = 2,
        Resolved = 3,
        Unloaded = 4,
        Unreferenced = 5,
        Unresolved = 6,
    }
}
