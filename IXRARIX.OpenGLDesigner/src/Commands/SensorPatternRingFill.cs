/*
 * Toggles ring filling for sensor patterns as a one-shot command and rebuilds the affected
 * patterns in the scene. Execute flips FillRings and adjusts pattern visibility. It then has the
 * sensor pattern manager recompute patterns for all products and swaps the changed entities in the
 * scene. Finally it copies the visibility and ring/beam settings to every other layout or
 * symbol-group designer so they match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class SensorPatternRingFill : SensorPatternRing
    {
        public SensorPatternRingFill(OpenGLDesigner designer) : base(designer)
        {
            _id = 38;
            _name = "SensorPatternRingFill";
            _shortcutKey = "tl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "SENSOR PATTERN RING FILL";
        }

        public override void Start()
        {
            // Runs at once with no operation steps, so starting the command applies the toggle
            // immediately.
            this.Execute();
        }

        public override bool Execute()
        {
            this.designer.EntManager.SensorPatternMgr.FillRings = !this.designer.EntManager.SensorPatternMgr.FillRings;
            // With neither beams nor rings enabled there is nothing to show, so both visibility
            // flags are switched off.
            if (designer.EntManager.SensorPatternMgr.UseBeams == false && designer.EntManager.SensorPatternMgr.UseRings == false)
            {
                designer.EntManager.SensorPatternMgr.PatternsVisible = false;
                designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = false;
            }
            // With rings enabled but both flags off, the patterns are made visible so the fill
            // change can be seen.
            if (designer.EntManager.SensorPatternMgr.UseRings == true &&
                designer.EntManager.SensorPatternMgr.PatternsVisible == false &&
                designer.EntManager.SensorPatternMgr.SelectedPatternsVisible == false)
                designer.EntManager.SensorPatternMgr.PatternsVisible = true;

            // Each product is cast to BlockInsert for its BlockID; those block scene objects are
            // removed along with the changed patterns before the new ones are added.
            HashSet<int> modifiedBlockIDs = new HashSet<int>();
            for (int i = 0; i < OGdesigner.EntManager.Products.Length; i++)
                modifiedBlockIDs.Add((OGdesigner.EntManager.Products[i] as BlockInsert).BlockID);
            EntityChanges patterns = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false);
            OGdesigner.SceneRemove(patterns.CombinedRemovedModified);
            OGdesigner.SceneRemove(modifiedBlockIDs.ToList());
            OGdesigner.SceneAdd(patterns.CombinedModifiedAdded);
            OGdesigner.Draw();
            this.selectedEntities.Clear();

            foreach (BaseDesignerData designerData in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // The current designer is skipped because its manager already holds these values.
                if (designerData.ID != designer.DesignerID)
                {
                    designerData.EntMgr.SensorPatternMgr.PatternsVisible = designer.EntManager.SensorPatternMgr.PatternsVisible;
                    designerData.EntMgr.SensorPatternMgr.UseRings = designer.EntManager.SensorPatternMgr.UseRings;
                    designerData.EntMgr.SensorPatternMgr.UseBeams = designer.EntManager.SensorPatternMgr.UseBeams;
                    designerData.EntMgr.SensorPatternMgr.FillRings = designer.EntManager.SensorPatternMgr.FillRings;
                }
            }

            base.RaiseCommandStatusChanged(BaseCommand.StatusTypes.COMPLETED, String.Format("Toggled sensor pattern visibility"));
            return true;
        }
    }
}
