/*
 * Two commands that turn sensor coverage patterns off or on for products the user picks by click
 * or window selection. Start applies the change at once when products are already selected;
 * otherwise the pick step runs, followed by the repeat step. After each step, StepCompleted
 * rebuilds the product set from selectedEntities, highlights the products and updates the hint
 * count. A right-click or Cancel calls Execute, which sends the set to the pattern manager,
 * rebuilds the affected patterns, swaps the changed entities in the scene, refreshes the pattern
 * UI and clears the selection. Both classes share the same f5 key and tell the two commands apart
 * by modifier.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Shortcut = IXRARIX.BaseDesigner.Commands.Shortcut;

namespace IXRARIX.ControlsDesigner.Commands;

/// <summary>
/// Turns off coverage patterns of picked products; any non-product entities in the selection are
/// ignored.
/// </summary>
[DisplayName( "Coverage Off" )]
internal class PatternOffBySelection : baseOpenGLCommand
{
    private SelectionStep pick;
    /// <summary>
    /// A HashSet, so a product selected twice is counted once in the hint and passed once to the
    /// pattern manager.
    /// </summary>
    private HashSet<ProductInsert> selectedProducts = [];
    /// <summary>
    /// The second step is built over pick, and its hint asks the user to select more or right-click
    /// to finish.
    /// </summary>
    private RepeatStep repeat;

    public PatternOffBySelection( LayoutDesigner designer ) : base( designer )
    {
        _id = 26;
        _name = "PatternOffBySelection";
        _shortcutKey = "f5";
        _shortCutKeyModifier = Shortcut.KeyboardModifiers.SHIFT;
        // Right-click is handled in HandleMouseUp as the finish action, so it does not also repeat
        // the command.
        CanBeRepeatedWithRightClick = false;
        StatusBarName = "PATTERN OFF BY SELECTION";
        showEndButton = true;
        DefineSteps();
    }

    private void DefineSteps()
    {
        pick = new SelectionStep( this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - Left-click to select Products to turn off their pattern", "Select" )
        {
            allowWindowSelect = true, CmdFilter = new EntityManager.SelectionFilter[ 1 ]
        };

        // This hint is built while the set is empty, so it reads "0 selected"; StepCompleted
        // rewrites it with the current count.
        repeat = new RepeatStep( pick, this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - {selectedProducts.Count()} selected: Select more or right-click to complete", "GetBasepoint", 1 );

        steps =
        [
            pick,
            repeat
        ];
    }

    /// <summary>
    /// The selection is rebuilt from selectedEntities each time, so only products stay highlighted
    /// and the count in the hint matches.
    /// </summary>
    protected override void StepCompleted()
    {
        OGdesigner.SelectedClear();
        selectedProducts.Clear();
        foreach( Entity e in selectedEntities )
        {
            if( e is ProductInsert product )
            {
                selectedProducts.Add( product );
            }
        }

        // Only products are highlighted. For example, window-selecting three products and two
        // other entities leaves three highlighted, and the hint reads "3 selected".
        OGdesigner.SelectedAdd( selectedProducts.ToArray() );
        OGdesigner.Draw();

        repeat.hint = pick.hint = $"{StatusBarName} - {selectedProducts.Count()} selected: Select more or right-click to complete";
    }

    public override bool HandleMouseUp( MouseEventArgs e )
    {
        if( e.Button == MouseButtons.Right )
        {
            // Right-click applies the change, then still passes the click to the base handler.
            Execute();
        }

        return base.HandleMouseUp( e );
    }

    public override void Start()
    {
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Started, $"{StatusBarName} - Command Started" );

        // When products are already selected at start, the change is applied at once with no
        // picking.
        if( selectedEntities.Count() > 0 )
        {
            // Non-product entities in the preselection are skipped. If none of them are products,
            // Start falls through to normal picking.
            foreach( Entity e in selectedEntities )
            {
                if( e is ProductInsert product )
                {
                    selectedProducts.Add( product );
                }
            }

            if( selectedProducts.Count > 0 )
            {
                Execute();
                return;
            }
        }

        // Picking begins at the step that stepID points to.
        currentStep = steps[stepID];
        currentStep.Begin();
    }

    public override void Cancel()
    {
        // Cancel clears the set first, so Execute only clears selection and redraws without
        // changing patterns.
        selectedProducts.Clear();
        Execute();
    }

    public override bool Execute()
    {
        if( selectedProducts is { Count: > 0 } )
        {
            // Pattern state is changed first; UpdatePatterns below then returns the entity changes
            // that the scene has to mirror.
            designer.EntManager.SensorPatternMgr.TurnOffIndividualPattern( selectedProducts.ToList() );

            // The products are copied into a List<Entity> because UpdatePatterns takes entities.
            List<Entity> selected = [];
            selected.AddRange( selectedProducts );

            // Patterns are made visible before updating so the affected patterns are rebuilt and
            // shown.
            designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = true;
            EntityChanges pChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns( selected );
            // Removed and modified entities leave the scene before the added and modified ones are
            // put back, so modified ones are not doubled.
            OGdesigner.SceneRemove( pChanges.CombinedRemovedModified );
            OGdesigner.SceneAdd( pChanges.CombinedModifiedAdded, true );

            if( designer is LayoutDesigner layoutDesigner )
            {
                // The pattern controls are refreshed only when the designer is a LayoutDesigner.
                layoutDesigner.SetSensorPatternUI();
            }
        }

        // Selection is cleared and a Complete status is raised in every case, even with an empty
        // set, so Cancel also ends with "Command Finished".
        OGdesigner.SelectedClear();
        OGdesigner.Draw();
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Complete, $"{StatusBarName} - Command Finished" );
        // Execute returns true on every path.
        return true;
    }
}

/// <summary>
/// Same flow as PatternOffBySelection but turns patterns on.
/// </summary>
[DisplayName( "Coverage On" )]
internal class PatternOnBySelection : baseOpenGLCommand
{
    private SelectionStep pick;
    private HashSet<ProductInsert> selectedProducts = [];
    private RepeatStep repeat;

    public PatternOnBySelection( LayoutDesigner designer ) : base( designer )
    {
        _id = 26;
        _name = "PatternOnBySelection";
        _shortcutKey = "f5";
        // CTL separates this command from PatternOffBySelection, which uses SHIFT on the same f5
        // key.
        _shortCutKeyModifier = Shortcut.KeyboardModifiers.CTL;
        CanBeRepeatedWithRightClick = false;
        StatusBarName = "PATTERN ON BY SELECTION";
        showEndButton = true;
        DefineSteps();
    }

    private void DefineSteps()
    {
        pick = new SelectionStep( this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - Left-click to select Products to turn on their pattern", "Select" )
        {
            allowWindowSelect = true, CmdFilter = new EntityManager.SelectionFilter[ 1 ]
        };

        repeat = new RepeatStep( pick, this, BaseCommand.StatusTypes.Input, $"{StatusBarName} - {selectedProducts.Count()} selected: Select more or right-click to complete", "GetBasepoint", 1 );

        steps =
        [
            pick,
            repeat
        ];
    }

    /// <summary>
    /// Rebuilds the product set from selectedEntities after each step, highlights only those
    /// products and puts the new count into both hints.
    /// </summary>
    protected override void StepCompleted()
    {
        OGdesigner.SelectedClear();
        selectedProducts.Clear();
        foreach( Entity e in selectedEntities )
        {
            if( e is ProductInsert product )
            {
                selectedProducts.Add( product );
            }
        }

        OGdesigner.SelectedAdd( selectedProducts.ToArray() );
        OGdesigner.Draw();

        repeat.hint = pick.hint = $"{StatusBarName} - {selectedProducts.Count()} selected: Select more or right-click to complete";
    }

    public override bool HandleMouseUp( MouseEventArgs e )
    {
        if( e.Button == MouseButtons.Right )
        {
            // Right-click applies the pattern change, and the click is still passed to the base
            // handler afterwards.
            Execute();
        }

        return base.HandleMouseUp( e );
    }

    public override void Start()
    {
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Started, $"{StatusBarName} - Command Started" );

        // If products are preselected, the change is applied immediately and no picking step
        // begins.
        if( selectedEntities.Count() > 0 )
        {
            foreach( Entity e in selectedEntities )
            {
                if( e is ProductInsert product )
                {
                    selectedProducts.Add( product );
                }
            }

            if( selectedProducts.Count > 0 )
            {
                Execute();
                return;
            }
        }

        currentStep = steps[stepID];
        currentStep.Begin();
    }

    public override void Cancel()
    {
        selectedProducts.Clear();
        Execute();
    }

    public override bool Execute()
    {
        // An empty set, as after Cancel, skips the pattern change.
        if( selectedProducts is { Count: > 0 } )
        {
            // Each selected product's own pattern is switched on before the patterns are rebuilt.
            designer.EntManager.SensorPatternMgr.TurnOnIndividualPattern( selectedProducts.ToList() );

            List<Entity> selected = [];
            selected.AddRange( selectedProducts );

            // Because visibility is set to true here, the first condition of the next check always
            // holds, so only the ring and beam settings decide it.
            designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = true;
            // If both rings and beams were off, turned-on patterns would show nothing, so both are
            // enabled.
            if( designer.EntManager.SensorPatternMgr.SelectedPatternsVisible && designer.EntManager.SensorPatternMgr.UseRings == false && designer.EntManager.SensorPatternMgr.UseBeams == false )
            {
                designer.EntManager.SensorPatternMgr.UseRings = true;
                designer.EntManager.SensorPatternMgr.UseBeams = true;
            }

            // The returned changes list the removed, modified and added pattern entities. Removing
            // before adding keeps modified entities from appearing twice in the scene.
            EntityChanges pChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns( selected );
            OGdesigner.SceneRemove( pChanges.CombinedRemovedModified );
            OGdesigner.SceneAdd( pChanges.CombinedModifiedAdded, true );

            if( designer is LayoutDesigner layoutDesigner )
            {
                // This refreshes the layout designer's pattern controls, including the ring and
                // beam settings that may have just been turned on.
                layoutDesigner.SetSensorPatternUI();
            }
        }

        // Whether or not patterns changed, the selection is cleared and the command reports that
        // it finished.
        OGdesigner.SelectedClear();
        OGdesigner.Draw();
        RaiseCommandStatusChanged( BaseCommand.StatusTypes.Complete, $"{StatusBarName} - Command Finished" );
        return true;
    }
}
