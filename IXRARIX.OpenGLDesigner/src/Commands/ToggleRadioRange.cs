/*
 * Toggles radio range visibility on the active designer, rebuilds its sensor pattern entities, and
 * swaps them into the scene. It then copies the flag to every other layout or symbol-group drawing
 * data without rebuilding their patterns.
 */
using IXRARIX.BaseDesigner.Commands;
using System;
using System.Linq;
using IXRARIX.Project;


namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ToggleRadioRange : baseOpenGLCommand
    {

        public ToggleRadioRange(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 37;
            _name = "ToggleRadioRange";
            _shortcutKey = "tgl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE RADIO RANGE";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Flipped before UpdatePatterns so the rebuild reflects the new visibility.
            designer.EntManager.SensorPatternMgr.RadioRangeVisible = !designer.EntManager.SensorPatternMgr.RadioRangeVisible;

            //Update patterns in eng drawing
            var combinedUpdate = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false);
            //remove old patterns from drawing
            OGdesigner.SceneRemove(combinedUpdate.CombinedRemovedModified);
            //add new patterns to drawing
            OGdesigner.SceneAdd(combinedUpdate.CombinedModifiedAdded);

            OGdesigner.Draw();
            selectedEntities.Clear();

            //now need to sync up patterns visibility accross all drawing datas
            foreach (var data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // The active designer is the source of the flag, so it is skipped.
                if (data.ID == designer.DesignerID)
                {
                    continue;
                }
                // Only the flag is copied here; those drawings pick up the change whenever their
                // patterns are next updated.
                data.EntMgr.SensorPatternMgr.RadioRangeVisible = designer.EntManager.SensorPatternMgr.RadioRangeVisible;
            }


            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled radio visibility"));
            return true;
        }
    }
}
