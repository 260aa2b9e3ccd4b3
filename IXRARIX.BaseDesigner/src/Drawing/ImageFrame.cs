/*
 * ImageFrame is a rectangle that places a raster image, optionally cropped, in the drawing. It
 * keeps its own width and height so that changing the width keeps the aspect ratio. It also holds
 * a clamped fade, the image's source file names, and a plan type with an integer mirror for
 * storage.
 */
#region Using Directives
using System;
using System.Drawing;
using System.ComponentModel;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public class ImageFrame : Rectangle
{
    /// <summary>
    /// PlanSerialize only accepts values defined here.
    /// </summary>
    public enum ReferenceType
    {
        Unknown,
        Lighting,
        Power,
        HVAC,
    }

    /// <summary>
    /// These fields back Width and Length. Scale writes them directly, so the setters'
    /// positive-only checks do not apply there.
    /// </summary>
    double _width;
    double _length;
    double _fade;

    public ImageFrame(int id) : base(id) { }

    private ImageFrame() : base() { }

    [Browsable(false)]
    public bool Symbol { get; set; }

    [Browsable(false)]
    public Image File { get; set; }

    [Browsable(false), DisplayName("File")]
    public string Filename { get; set; }

    [Browsable(true), DisplayName("Fade %"), Category("IMAGE")]
    public int FadePercent
    {
        get => (int)(_fade * 100);
        set { if (value > -1 && value < 95) Fade = value / 100.0; }
    }
    [Browsable(true), DisplayName("Use Transparency"), Category("IMAGE")]
    public bool UseTransparency { get; set; }

    [Browsable(false), DisplayName("DPI used in Rasterization")]
    public int DPI { get; set; }

    [Browsable(false), DisplayName("Source PDF")]
    public string SourcePDFFile { get; set; }

    [Browsable(false), DisplayName("Crop File")]
    public string CroppedFilename { get; set; }

    [Browsable(false), DisplayName("Crop Bounds")]
    public Rectangle CropBounds { get; set; }

    [Browsable(false), DisplayName("Color")]
    public override Color Color { get; set; }

    [Browsable(true), DisplayName("Location"), Category("POSITION"), Editor("3d", "")]
    public override Vector3 Basepoint { get; set; }

    [Browsable(true), DisplayName("Orientation"), Category("POSITION")]
    public override double Orientation
    {
        get => base.Orientation;
        set => base.Orientation = value;
    }

    /// <summary>
    /// Values that are not positive are ignored.
    /// </summary>
    [Browsable(true), DisplayName("Scale"), Category("IMAGE")]
    public double ShapeScale
    {
        get => _shapescale;
        set { if (value > 0) _shapescale = value; }
    }

    [Browsable(true), DisplayName("Width"), Category("IMAGE")]
    public override double Width 
    {
        get => _width;
        set
        {
            // The height follows the width to keep the aspect ratio. While _width is still 0, the
            // ratio works out to NaN or infinity, and _length is left as it is.
            if (value > 0)
            {
                // For example, with length 50 and width 100, setting the width to 200 gives a
                // ratio of 0.5 and a new length of 100.
                var ratio = _length / _width;
                _width = value;
                if (!double.IsNaN(ratio) && !double.IsInfinity(ratio)) _length = _width * ratio;
            }
        }
    }

    [Browsable(false), DisplayName("Height")]
    public override double Length
    {
        get => _length;
        set
        {
            if (value > 0)
            {
                _length = value;
            }
        }
    }

    [Browsable(false), DisplayName("Fade2"), Category("IMAGE")]
    public double Fade 
    {
        get => _fade;
        set => _fade = Math.Max(Math.Min(value, 0.95), 0);
    }

    /// <summary>
    /// Moves the base point and multiplies the sizes. Orientation is left unchanged.
    /// </summary>
    public override void Scale(Vector3 basepoint, double xScale, double yScale)
    {
        Basepoint = ScalePoint2D(basepoint, Basepoint, xScale, yScale);
        _width *= xScale;
        _length *= yScale;
    }

    [Browsable(false)]
    public LineStyle Style { get; set; }

    /// <summary>
    /// Returns 1, not 0, when the file does not exist. The long length is cast to int.
    /// </summary>
    public int FileSize()
    {
        if (!System.IO.File.Exists(Filename)) return 1;
        var fileInfo = new System.IO.FileInfo(Filename);
        return (int)fileInfo.Length;
    }

    [Browsable(false)]
    public string GetActiveImagePath 
    { 
        get
        {
            if (!string.IsNullOrEmpty(CroppedFilename))
            {
                return CroppedFilename;
            }
            else
            {
                return Filename;
            }
        }
    }
    [Browsable(true), DisplayName("Plan Type"), Category("IMAGE")]
    public ReferenceType PlanType { get; set; }

    /// <summary>
    /// Integer form of PlanType. A value outside the enum leaves PlanType unchanged.
    /// </summary>
    [Browsable(false)]
    public int PlanSerialize 
    {
        get => (int)PlanType;
        set { if (Enum.IsDefined(typeof(ReferenceType), value)) PlanType = (ReferenceType)value; }
    }
    
}
