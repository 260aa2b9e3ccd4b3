/*
 * Implements an interactive two-point distance measurement in the OpenGL designer, reporting the
 * result as architectural text. Mouse moves rebuild a preview dimension (line, distance text and
 * end ticks) through DrawDimenson, and mouse-ups feed picked points into the step sequence run by
 * the base command. When both points are complete, Execute pushes the distance to the layout
 * designer's label. If LeaveLine is set, it also adds a permanent dimension wrapped in undo/redo.
 * Unless the command was canceled, it then resets to a new measurement, so measuring repeats until
 * a right-click or Cancel sets the shared canceled flag.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands;

[DisplayName( "Measure Distance" )]
internal class Distance : baseOpenGLCommand
{
    [Browsable( true )]
    [DisplayName( "Color" )]
    [Description( "Color of line" )]
    public Color LineColor { get; set; }

    [Browsable( true )]
    [DisplayName( "Align Text" )]
    [Description( "Force distance along line" )]
    public bool AlignText { get; set; } = true;

    [Browsable( true )]
    [DisplayName( "Leave Linework" )]
    [Description( "Allow measurement Line to remain" )]
    public bool LeaveLine { get; set; }

    [Browsable( true )]
    [DisplayName( "Fractional Inch" )]
    [Description( "Show fractional inches" )]
    public bool ShowFractions { get; set; }

    /// <summary>
    /// Set by a right-click or Cancel. Execute reads it to choose between restarting the
    /// measurement and raising Complete.
    /// </summary>
    private bool canceled;

    private BasepointStep basepoint;
    private BasepointStep destinationpoint;
    private BasepointStep offset;
    protected IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData currentPickPoint;
    /// <summary>
    /// Points already picked are passed back into every PickGetPointData call.
    /// </summary>
    protected List<IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData> pickPointDatas = [];

    public Distance( LayoutDesigner designer ) : base( designer )
    {
        _id = 26;
        _name = "Distance";
        _shortcutKey = "distance";
        StatusBarName = "MEASURE DISTANCE";

        LineColor = Color.Red;

        DefineSteps();
    }

    /// <summary>
    /// The offset step is built here but only enters the step list through StepCompleted, so
    /// LeaveLine can be toggled mid-command.
    /// </summary>
    private void DefineSteps()
    {
        basepoint = new BasepointStep( this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - Left-click start point", "GetBasepoint" );
        destinationpoint = new BasepointStep( this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - Left-click end point", "GetBasepoint" );
        offset = new BasepointStep( this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - Left-click to select offset", "GetBasepoint" );

        steps =
        [
            basepoint,
            destinationpoint
        ];
    }

    /// <summary>
    /// Keeps the step list in line with LeaveLine after each step: a third offset step exists only
    /// while linework is to remain.
    /// </summary>
    protected override void StepCompleted()
    {
        if( LeaveLine && steps.Count == 2 )
        {
            steps.Add( offset );
        }

        if( LeaveLine == false && steps.Count == 3 )
        {
            steps.RemoveAt( 2 );
        }
    }

    /// <summary>
    /// Clears completion and reference points on all three steps and rewinds to the first step.
    /// Execute uses this to start the next measurement without ending the command.
    /// </summary>
    private void ResetCmd()
    {
        basepoint.Complete = false;
        destinationpoint.Complete = false;
        destinationpoint.ReferencePoints.Clear();
        offset.ReferencePoints.Clear();
        offset.Complete = false;
        currentStep = basepoint;
        stepID = 0;
        OGdesigner.Draw();
        currentStep.Begin();
    }

    public override bool HandleMouseUp( MouseEventArgs e )
    {
        // Right-click ends the command through Execute with canceled set, so a finished
        // measurement is reported as Complete instead of restarting.
        if( e.Button == MouseButtons.Right )
        {
            canceled = true;
            return Execute();
        }

        // Reuses the point found by the last mouse move when there is one, then records it as
        // picked.
        currentPickPoint ??= OGdesigner.PickGetPointData( e.X, e.Y, pickPointDatas );
        pickPointDatas.Add( currentPickPoint );

        destinationpoint.ReferencePoints.Add( OGdesigner.PickGetPointData( e.X, e.Y, pickPointDatas ).Point );
        // The offset step gets the destination's reference points, so the offset click can pick
        // against the measured points too.
        offset.ReferencePoints = destinationpoint.ReferencePoints;
        return base.HandleMouseUp( e );
    }

    public override void Cancel()
    {
        canceled = true;
        base.Cancel();
    }

    public override bool HandleMouseMove( MouseEventArgs e )
    {
        OGdesigner.PreviewStart();

        currentPickPoint = OGdesigner.PickGetPointData( e.X, e.Y, pickPointDatas );
        PickPointDisplay( currentPickPoint );

        if( basepoint.Complete == false )
        {
            // Until a start point exists there is nothing to dimension, so only the pick marker is
            // shown.
            return base.HandleMouseMove( e );
        }

        // The end follows the cursor until the destination is fixed. After that the cursor drives
        // the offset; before then the offset equals the start, which gives zero displacement.
        List<Entity> preview = DrawDimenson( basepoint.Location, destinationpoint.Complete ? destinationpoint.Location : currentPickPoint.Point, basepoint.Complete && destinationpoint.Complete ? currentPickPoint.Point : basepoint.Location, true, designer.EntManager.ProductLabelHeight );

        OGdesigner.PreviewAdd( preview );

        OGdesigner.Draw();
        // Shows the live start-to-cursor distance. Fractions are always on here, whatever
        // ShowFractions says.
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Input, StatusBarName + " - " + Common.StringHelper.ToArchitectural( Vector3.Distance( basepoint.Location, currentPickPoint.Point ), true, Project.Project.Instance.Units.IsImperial ) + " - Right-click or press Esc to cancel" );
        return true;
    }

    /// <summary>
    /// Builds a tick 0.5 units long, centred on location and running along perp.
    /// </summary>
    private Polyline CreateTick( Vector3 location, Vector3 perp, bool isPreview )
    {
        Vector3 start = location - ( perp * .25 );
        Vector3 end = location + ( perp * .25 );
        if( isPreview )
        {
            Polyline l = new( OGdesigner.PreviewId(), [ start, end ] ) { Color = LineColor };
            return l;
        }

        return designer.EntManager.CreateLine( [ start, end ], LineColor );
    }

    /// <summary>
    /// Returns the line, the distance text and two end ticks, all flattened to Z=0. They are
    /// preview entities or entity-manager entities depending on isPreview.
    /// </summary>
    public List<Entity> DrawDimenson( Vector3 start, Vector3 end, Vector3 offset, bool isPreview, float textHeight )
    {
        start.Z = 0;
        end.Z = 0;

        List<Entity> dim = [];

        if( isPreview )
        {
            Polyline pline = new( OGdesigner.PreviewId(), [ start, end ] ) { Color = LineColor };
            dim.Add( pline );
        }
        else
        {
            dim.Add( designer.EntManager.CreateLine( [ start, end ], LineColor ) );
        }

        Text distance;
        if( isPreview )
        {
            distance = new Text( OGdesigner.PreviewId(), Common.StringHelper.ToArchitectural( Vector3.Distance( start, end ), ShowFractions, Project.Project.Instance.Units.IsImperial ) );
        }
        else
        {
            distance = designer.EntManager.CreateText( new Vector3(), Common.StringHelper.ToArchitectural( Vector3.Distance( start, end ), ShowFractions, Project.Project.Instance.Units.IsImperial ),
                default, default, -1, EntityManager.Bucket.Uncategorized );
        }

        distance.VerticalAlignment = Text.VAlign.Bottom;
        distance.HorizontalAlignment = Text.HAlign.Center;
        // The wipeout is used only when the line is longer than four text heights; with a text
        // height of 6, that means longer than 24.
        distance.HasWipeout = Vector3.Distance( start, end ) > ( 4 * textHeight );
        distance.Color = LineColor;
        distance.Font = new Font( "Arial", textHeight );

        if( AlignText )
        {
            distance.Orientation = GetAngle( end, start );
        }

        dim.Add( distance );

        Vector3 jline = end - start;
        double magnitude = jline.Magnitude;
        // A zero-length measurement keeps only the line and text: no ticks, no midpoint placement
        // and no offset shift.
        if( jline.Magnitude > 0 )
        {
            jline.Normalize();
            distance.Basepoint = start + ( ( jline * magnitude ) / 2 );
            // perp is the unit direction rotated 90° counter-clockwise; for a direction of (1,0)
            // it is (0,1).
            Vector3 perp = new( -jline.Y, jline.X, 0 );

            dim.Add( CreateTick( start, perp, isPreview ) );
            dim.Add( CreateTick( end, perp, isPreview ) );

            Vector3 ofset = offset - start;
            if( ofset.Magnitude > 0 )
            {
                // Only the offset's perpendicular component counts. With start (0,0), end (10,0)
                // and offset (3,4), dp is 4, so every entity moves up 4 and the text midpoint
                // (5,0) becomes (5,4).
                double dp = Vector3.DotProduct( ofset, perp );
                foreach( Entity e in dim )
                {
                    e.Move( dp * perp );
                }
            }
        }

        return dim;
    }

    private void SetDistance( string distance )
    {
        // The label is updated only when the host is a LayoutDesigner; for other designers nothing
        // happens.
        if( designer is LayoutDesigner layoutDesigner )
        {
            layoutDesigner.SetDistanceLabel( distance );
        }
    }

    public override void Start()
    {
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Started, $"{StatusBarName} - Command Started" );
        currentStep = steps[stepID];
        currentStep.Begin();
    }

    public override bool Execute()
    {
        OGdesigner.PreviewEnd();

        // Both points are needed for a result; otherwise the command ends with a canceled status.
        if( basepoint.Complete && destinationpoint.Complete )
        {
            SetDistance( Common.StringHelper.ToArchitectural( Vector3.Distance( basepoint.Location, destinationpoint.Location ), ShowFractions, Project.Project.Instance.Units.IsImperial ) );

            if( LeaveLine )
            {
                undoRedo.CreateUndo( null );
                // The offset is used only if the offset step finished; otherwise the base point is
                // passed, which means no shift.
                List<Entity> preview = DrawDimenson( basepoint.Location, destinationpoint.Location, offset.Complete ? offset.Location : basepoint.Location, false, designer.EntManager.ProductLabelHeight );
                OGdesigner.SceneAdd( preview, true );
                undoRedo.CreateRedo( preview );
                CreateUndoItem();
            }

            if( canceled == false )
            {
                ResetCmd();
                // Returning false after the reset keeps the command alive for another measurement.
                return false;
            }

            RaiseCommandStatusChanged( BaseCommand.StatusTypes.Complete, Common.StringHelper.ToArchitectural( Vector3.Distance( basepoint.Location, destinationpoint.Location ), ShowFractions, Project.Project.Instance.Units.IsImperial ) );
        }
        else
        {
            RaiseCommandStatusChanged( BaseCommand.StatusTypes.Complete, $"{StatusBarName} - Command Canceled" );
        }

        OGdesigner.Draw();
        return true;
    }
}
