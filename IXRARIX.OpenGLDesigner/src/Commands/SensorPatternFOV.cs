/*
 * Toggles beam-style sensor patterns on the active designer and adjusts the pattern visibility
 * flags to match. It then rebuilds the active designer's pattern entities and swaps them into the
 * scene. Finally the resulting flags are copied to every other layout or symbol-group drawing
 * data, and their patterns are not rebuilt here.
 */
using IXRARIX.BaseDesigner.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class SensorPatternFOV : baseOpenGLCommand
    {
        public SensorPatternFOV(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 38;
            _name = "SensorPatternFOV";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "SENSOR PATTERN FOV";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            designer.EntManager.SensorPatternMgr.UseBeams = !designer.EntManager.SensorPatternMgr.UseBeams;

            //when false is set we need to also turn patterns off
            if (!designer.EntManager.SensorPatternMgr.UseBeams && !designer.EntManager.SensorPatternMgr.UseRings)
            {
                designer.EntManager.SensorPatternMgr.PatternsVisible = false;
                designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = false;
            }
            //when true is set turn on patterns if neither rings or patterns are on
            if (designer.EntManager.SensorPatternMgr.UseBeams && !designer.EntManager.SensorPatternMgr.PatternsVisible && !designer.EntManager.SensorPatternMgr.SelectedPatternsVisible)
            {
                designer.EntManager.SensorPatternMgr.PatternsVisible = true;
            }
            designer.EntManager.SyncProductRoomOutlines();

            //Update patterns in eng drawing
            HashSet<int> blockIds = new HashSet<int>();
            // Block IDs go into a set so each product block ID is passed to SceneRemove once, even
            // when several inserts share a block.
            for (int i = 0; i < OGdesigner.EntManager.Products.Length; i++)
            {
                blockIds.Add(((IXRARIX.BaseDesigner.Drawing.BlockInsert)OGdesigner.EntManager.Products[i]).BlockID);
            }
            // The result separates removed-plus-modified from modified-plus-added entities, so
            // modified patterns are taken out and put back in their new form.
            var combinedUpdate = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false);
            //remove old patterns from drawing
            OGdesigner.SceneRemove(combinedUpdate.CombinedRemovedModified);
            OGdesigner.SceneRemove(blockIds.ToList());
            //add new patterns to drawing
            OGdesigner.SceneAdd(combinedUpdate.CombinedModifiedAdded);


            OGdesigner.Draw();
            selectedEntities.Clear();

            //now need to sync up patterns visibility accross all drawing datas
            foreach (var data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // The active designer is skipped because its flags are the source being copied.
                if (data.ID == designer.DesignerID)
                {
                    continue;
                }
                data.EntMgr.SensorPatternMgr.PatternsVisible = designer.EntManager.SensorPatternMgr.PatternsVisible;
                data.EntMgr.SensorPatternMgr.UseRings = designer.EntManager.SensorPatternMgr.UseRings;
                data.EntMgr.SensorPatternMgr.UseBeams = designer.EntManager.SensorPatternMgr.UseBeams;
                data.EntMgr.SensorPatternMgr.FillRings = designer.EntManager.SensorPatternMgr.FillRings;
            }

            RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Toggled sensor pattern visibility"));

            return true;
        }
    }
}
