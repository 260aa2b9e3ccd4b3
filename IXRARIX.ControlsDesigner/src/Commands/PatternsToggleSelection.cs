/*
 * Flips whether selected sensor patterns are shown, then rebuilds the pattern entities for every
 * product and swaps them into the scene, with no point picking. Start goes straight to Execute, so
 * the Shift+F5 shortcut finishes the toggle at once, and the layout designer's pattern controls
 * are then resynced.
 */
using System;

using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.ControlsDesigner.Commands {
public class PatternsToggleSelection : baseOpenGLCommand {
public PatternsToggleSelection(LayoutDesigner designer) : base(designer)
{
    _id = 37;
    _name = "PatternsToggleSelection";
    _shortcutKey = "f5";
    _shortCutKeyModifier = Shortcut.KeyboardModifiers.SHIFT;
    this.CanBeRepeatedWithRightClick = false;
    this.StatusBarName = "PATTERNS TOGGLE SELECTION";
}

public override void Start()
{
    Execute();
}

public override bool Execute()
{
    this.designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = !this.designer.EntManager.SensorPatternMgr.SelectedPatternsVisible;
    // Turning visibility on while rings and beams are both off would show nothing, so both are
    // switched on: rings=false and beams=false become true and true.
    if (this.designer.EntManager.SensorPatternMgr.SelectedPatternsVisible && !this.designer.EntManager.SensorPatternMgr.UseRings && !this.designer.EntManager.SensorPatternMgr.UseBeams)
    {
        this.designer.EntManager.SensorPatternMgr.UseRings = true;
        this.designer.EntManager.SensorPatternMgr.UseBeams = true;
    }

    BaseDesigner.EntityManager.EntityChanges changes = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products);
    // Removed or modified pattern entities leave the scene before modified or added ones enter, so
    // a modified entity is taken out and put back in its updated form.
    OGdesigner.SceneRemove(changes.CombinedRemovedModified);
    OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);

    OGdesigner.Draw();
    selectedEntities.Clear();

    if (designer is LayoutDesigner)
    {
        ((LayoutDesigner)this.designer).SetSensorPatternUI();
    }
    
    RaiseCommandStatusChanged(StatusTypes.Prompt, String.Format("{0} - Toggled sensor pattern visibility", this.StatusBarName));

    return true;
}
}
}
