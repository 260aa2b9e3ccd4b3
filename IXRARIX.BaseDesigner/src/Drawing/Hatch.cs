/*
 * Hatch is a polyline boundary whose interior is filled with generated line entities. The fill
 * comes either from tiled copies of a stamp (a set of entities) or from PAT-style pattern lines.
 * The result is cached in _pattern and built lazily the first time Pattern is read. Move, Scale
 * and Rotate clear the cache. Generate covers a square, pattern-rotated bounding area with
 * entities and then trims them against this boundary through EntityTrimmer.
 */
#region 
using System;
using System.Linq;
using System.Drawing;
using System.Numerics;
using System.ComponentModel;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.EntityManager;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public class Hatch : Polyline, ILineStylable
{
    /// <summary>
    /// Cached trimmed pattern. A null value means Generate runs on the next read of Pattern.
    /// </summary>
    private Entity[] _pattern;
    /// <summary>
    /// Entities to tile. When set, Generate uses them instead of PAT.
    /// </summary>
    private Entity[] stamp;
    /// <summary>
    /// Starts at 1. The setter ignores values that are not positive, because PATtoEtns divides by
    /// the scale.
    /// </summary>
    double _patternScale = 1;

    /// <summary>
    /// The scale argument becomes the spacing of the single 45° line in MakeOutOfScope.
    /// PatternScale itself stays 1.
    /// </summary>
    public Hatch(int id, Vector3[] verticies, LineStyle style, double scale) : base(id, verticies, true, style) 
    {
        PatternScale = 1;
        PAT = new PATFormat();
        PAT.MakeOutOfScope(scale);
    }

    public Hatch(int id, PATFormat pat, Vector3[] verticies, LineStyle style) : base(id, verticies, true, style) 
    {
        PatternScale = 1;
        PAT = pat;
    }

    /// <summary>
    /// PAT stays null here, so Generate takes the stamp path.
    /// </summary>
    public Hatch(int id, Entity[] stamp, Vector3[] verticies, LineStyle style) : base(id, verticies, true, style) 
    {
        PatternScale = 1;
        this.stamp = stamp;
    }

    private Hatch() : base() { }

    [Browsable(true), DisplayName("Scale"), Category("Hatch")]
    public double PatternScale
    {
        get => _patternScale;
        set { if (value > 0) _patternScale = value; }
    }

    [Browsable(true), DisplayName("Rotation"), Category("Hatch")]
    public double PatternRotation { get; set; }

    PATFormat PAT { get; set; }

    [Browsable(false)]
    public Entity[] Pattern
    { 
        // If trimming returns null, _pattern stays null. The getter then returns null, and
        // Generate runs again on every read.
        get 
        {
            if (_pattern == null) 
                Generate();
            return _pattern;
        }
    }

    Entity[] OutOfScopeStamp() 
    {
        var ents = new List<Entity>();
        ents.Add(new Polyline(1, new Vector3[] { new(0, 0, 0), new(1, 1, 0), }));
        return ents.ToArray();
    }

    /// <summary>
    /// Left and top edges of a unit cell, so tiling it gives a square grid.
    /// </summary>
    Entity[] Grid()
    {
        var ents = new List<Entity>();
        ents.Add(new Polyline(1, new Vector3[] { new(0, 0, 0), new(0, 1, 0), }));
        ents.Add(new Polyline(2, new Vector3[] { new(0, 1, 0), new(1, 1, 0), }));
        return ents.ToArray();
    }

    Entity[] ArcTest()
    {
        var ents = new List<Entity>();
        ents.Add(new Arc(1, new(0, 0, 0), .5, 0, 360));
        return ents.ToArray();
    }

    /// <summary>
    /// Squares the bounds to their larger side so the pattern still covers the area after rotation.
    /// For example, 10 by 4 becomes 10 by 10. The bounds are then rebuilt as a polyline and
    /// measured again with the pattern orientation. If neither stamp nor PAT is set, the entity
    /// list stays empty.
    /// </summary>
    void Generate()
    {
        #region Get hatch bounds
        var bounds = GetBounds();
        bounds.Orientation = PatternRotation;
        bounds.Width = Math.Max(bounds.Width, bounds.Length);
        bounds.Length = bounds.Width;
        var v = bounds.GetVertices();
        var boundsPl = new Polyline(-1, v);
        var plBounds = boundsPl.GetBounds();
        plBounds.Orientation = PatternRotation;
        #endregion
        List<Entity> ents = new();
        if (stamp != null)
            ents = GetPatternFromStamp(plBounds);
        else if (PAT != null)
            ents = PATtoEtns(plBounds);

        // The cache is replaced only when trimming gives a non-null result.
        var trimmed = EntityTrimmer.DoTrimBlockEnts(new Polyline[] { this }, ents, true, false);
        if(trimmed != null)
        _pattern = trimmed;
    }

    /// <summary>
    /// Tiles copies of the stamp over the bounds. The cell size is the stamp's bounds scaled by
    /// PatternScale. Columns step along xTraverse and rows along yTraverse, which are the unit X
    /// and Y axes turned by PatternRotation. IDs count up from 1 across all copies.
    /// </summary>
    private List<Entity> GetPatternFromStamp(Rectangle bounds)
    {
        var basePt = bounds.GetVertices()[0];
        var def = new BlockDefinition(-1, stamp);
        var b = def.GetBounds(false);
        b.Scale(b.Basepoint, PatternScale, PatternScale);
        var xTraverse = new Vector3(Math.Cos(PatternRotation * Math.PI / 180), Math.Sin(PatternRotation * Math.PI / 180), 0);
        var yTraverse = new Vector3(-Math.Sin(PatternRotation * Math.PI / 180), Math.Cos(PatternRotation * Math.PI / 180), 0);
        var bDelta = new Vector3(-b.Width / 2, -b.Length / 2, 0);
        int id = 1;
        var ents = new List<Entity>();
        // The i == 0 test keeps one column when the cell width is 0 and so stops an endless loop.
        // One extra column is allowed. For example, bounds 10 wide with cells 4 wide gives i = 0,
        // 1, 2, 3, because 12 < 14 but 16 is not. Rows use <=, so up to two extra rows are made.
        for (int i = 0; (i == 0 || b.Width > 0) && i * b.Width < bounds.Width + b.Width; i++)
            for(int j = 0; (j == 0 || b.Length > 0) && j * b.Length <= bounds.Length + b.Length; j++)
            {
                foreach (var entity in stamp)
                {
                    var newEnt = entity.DeepCopy();
                    newEnt.ID = id++;
                    // Rotation and scaling are both about the origin with equal factors, so their
                    // order does not change the result. The move then puts the copy in its cell.
                    newEnt.Rotate(new(), PatternRotation);
                    newEnt.Scale(new(), PatternScale, PatternScale);
                    var move = basePt + bDelta + i * b.Width * xTraverse + j * b.Length * yTraverse;
                    newEnt.Move(move);
                    ents.Add(newEnt);
                }
            }
        return ents;
    }

    /// <summary>
    /// Copies the vertex array so the copy's transforms leave the original alone. _pattern, stamp
    /// and PAT stay shared.
    /// </summary>
    public override Entity DeepCopy()
    {
        var newEnt = (Hatch)MemberwiseClone();
        newEnt.Vertices = (Vector3[])Vertices.Clone();
        return newEnt;
    }

    /// <summary>
    /// Each vertex is shifted and the cache is dropped. With no vertices the loop does not run, so
    /// the cache is kept. Scale and Rotate below behave the same way.
    /// </summary>
    public override void Move(Vector3 distance)
    {
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vertices[i] += distance;
            _pattern = null;
        }
    }

    public override void Scale(Vector3 basepoint, double xScale, double yScale)
    {
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vertices[i] = ScalePoint2D(basepoint, Vertices[i], xScale, yScale);
            _pattern = null;
        }
    }

    public override void Rotate(Vector3 rotateAbout, double degreeAngle)
    {
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vertices[i] = RotatePoint2D(rotateAbout, Vertices[i], degreeAngle);
            _pattern = null;
        }
    }

    PATFormat ParsePAT(string patText)
    {
        return null;
    }

    /// <summary>
    /// diag, the bounds' diagonal, is both the length of each continuous line and the distance the
    /// repeats must cover. For example, 6 by 8 gives 10. For each pattern line, lineDirection
    /// points along PatternRotation + Angle, and lineTraversal is that direction turned 90°
    /// counter-clockwise.
    /// </summary>
    private List<Entity> PATtoEtns(Rectangle bounds)
    {
        var diag = Math.Sqrt(bounds.Width * bounds.Width + (bounds.Length * bounds.Length));
        var verts = bounds.GetVertices();
        var startPt = verts[0];
        int id = 0;
        var ents = new List<Entity>();
        // With no PAT or no lines, an empty list comes back.
        if (PAT == null || PAT.Lines == null || PAT.Lines.Length == 0) return ents;
        foreach(var pl in PAT.Lines)
        {
            var lineDirection = new Vector3(Math.Cos((PatternRotation + pl.Angle) * Math.PI / 180), Math.Sin((PatternRotation + pl.Angle) * Math.PI / 180), 0);
            var lineTraversal = new Vector3(-Math.Sin((PatternRotation + pl.Angle) * Math.PI / 180), Math.Cos((PatternRotation + pl.Angle) * Math.PI / 180), 0);
            Vector3 ptA, ptB;
            // Taken when DeltaX is positive. Repeats run while i < diag / (DeltaX * scale); for
            // example, diag 10, DeltaX 2 and scale 1 gives i = 0 to 4. Continuous lines here step
            // only toward +lineTraversal.
            if (pl.DeltaX > 0)
            {
                //maxDimension / spacing
                for (int i = 0; i < (diag / (pl.DeltaX * PatternScale)); i++) //count of lines to get max  dimenstion
                {
                    if (pl.Dash == 0)
                    {
                        ptA = startPt + new Vector3(pl.X, pl.Y, 0) + i * pl.DeltaX * lineTraversal * PatternScale;
                        ptB = lineDirection * diag + ptA;
                        var polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                        ents.Add(polyline);
                    }
                    else
                    {
                        // This divides by Space, so a Space of 0 gives an infinite bound. The
                        // dashes repeat every Dash + |Space| along the line.
                        for (int j = 0; j < (diag / Math.Abs(pl.Space * PatternScale)); j++)
                        {
                            // Row i is shifted along the line by i*DeltaX and across it by
                            // i*DeltaY toward -lineTraversal. Dash j then starts j*(Dash +
                            // |Space|) further along, and each dash is Dash*scale long.
                            ptA = startPt + new Vector3(pl.X, pl.Y, 0) + i * pl.DeltaX * lineDirection * PatternScale + i * pl.DeltaY * -lineTraversal * PatternScale + j * (pl.Dash + Math.Abs(pl.Space)) * PatternScale * lineDirection;
                            ptB = lineDirection * pl.Dash * PatternScale + ptA;
                            var polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                            ents.Add(polyline);
                            if (i != 0)
                            {
                                // For rows past the first, adds a copy shifted backward along the
                                // line by i*DeltaX.
                                ptA = startPt + new Vector3(pl.X, pl.Y, 0) - i * pl.DeltaX * lineDirection * PatternScale + i * pl.DeltaY * -lineTraversal * PatternScale + j * (pl.Dash + Math.Abs(pl.Space)) * PatternScale * lineDirection;
                                ptB = lineDirection * pl.Dash * PatternScale + ptA;
                                polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                                ents.Add(polyline);
                            }
                        }
                    }
                }
            }
            else if (pl.DeltaY > 0)
            {
                for (int i = 0; i < (diag / (pl.DeltaY * PatternScale)); i++) //count of lines to get max  dimenstion
                {
                    if (pl.Dash == 0)
                    {
                        ptA = startPt + new Vector3(pl.X, pl.Y, 0) + i * pl.DeltaY * lineTraversal * PatternScale;
                        ptB = lineDirection * diag + ptA;
                        var polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                        ents.Add(polyline);
                        //backwards
                        if (i != 0)
                        {
                            ptA = startPt + new Vector3(pl.X, pl.Y, 0) - i * pl.DeltaY * lineTraversal * PatternScale;
                            ptB = lineDirection * diag + ptA;
                            polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                            ents.Add(polyline);
                        }
                    }
                    else
                    {
                        // Dashed rows here step toward +lineTraversal and have no backward copy.
                        for (int j = 0; j < (diag / Math.Abs(pl.Space * PatternScale)); j++)
                        {
                            ptA = startPt + new Vector3(pl.X, pl.Y, 0) + i * pl.DeltaX * lineDirection * PatternScale + i * pl.DeltaY * lineTraversal * PatternScale + j * (pl.Dash + Math.Abs(pl.Space)) * PatternScale * lineDirection;
                            ptB = lineDirection * pl.Dash * PatternScale + ptA;
                            var polyline = new Polyline(id++, new Vector3[] { ptA, ptB });
                            ents.Add(polyline);
                        }
                    }
                }
            }
        }
        return ents;
    }

    public class PATFormat
    {
        public string Name;
        public PatternLine[] Lines;

        public PATFormat() { }
        public void MakeBrick()
        {
            Name = "Brick";
            Lines = new PatternLine[2];
            Lines[0] = new PatternLine(0, 0, 0, 0, 8, 0, 0);
            Lines[1] = new PatternLine(90, 0, 0, 8, 8, 8, -8);
        }

        public void MakeOutOfScope(double scale)
        {
            Name = "Out Of Scope";
            Lines = new PatternLine[1];
            Lines[0] = new PatternLine(45, 0, 0, 0, scale, 0, 0);
        }
    }

    /// <summary>
    /// Angle is in degrees and is added to PatternRotation. X and Y offset the start. DeltaX and
    /// DeltaY space the repeats. A Dash of 0 means a continuous line. Only the size of Space is
    /// used.
    /// </summary>
    public class PatternLine
    {
        public double Angle;
        public double X;
        public double Y;
        public double DeltaX;
        public double DeltaY;
        public double Dash;
        public double Space;

        public PatternLine(double angle, double x, double y, double deltaX, double deltaY, double dash, double space)
        {
            Angle = angle;
            X = x;
            Y = y;
            DeltaX = deltaX;
            DeltaY = deltaY;
            Dash = dash;
            Space = space;
        }

        private PatternLine() : base() { }
    }
}
