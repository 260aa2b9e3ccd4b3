/*
 * Turns ring-style sensor patterns on or off and copies the pattern settings to all other
 * designers. When rings and beams are both off, pattern visibility and selected-pattern visibility
 * are hidden. When rings come on with nothing visible, patterns are shown. Patterns are then
 * regenerated for every product, and the old pattern entities and each product's block ID are
 * removed from the scene. The regenerated entities are added back, and the view is redrawn.
 */
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.Common;
using IXRARIX.CADImportExport;
using IXRARIX.BaseDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class SensorPatternRing : baseOpenGLCommand
    {
        public SensorPatternRing(OpenGLDesigner designer) : base(designer)
        {
            this._id = 38;
            this._name = "SensorPatternRing";
            this._shortcutKey = "tl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "SENSOR PATTERN RING";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Each run flips the ring flag, so running the command twice restores the original
            // state.
            designer.EntManager.SensorPatternMgr.UseRings = !designer.EntManager.SensorPatternMgr.UseRings;

            // Example: with UseBeams false and UseRings true, the flip makes both false, so both
            // visibility flags are cleared.
            if (!designer.EntManager.SensorPatternMgr.UseBeams && !designer.EntManager.SensorPatternMgr.UseRings) {
                designer.EntManager.SensorPatternMgr.PatternsVisible = false;
                designer.EntManager.SensorPatternMgr.SelectedPatternsVisible = false;
            }

            // Turning rings on while nothing is visible makes all patterns visible, so the change
            // can be seen at once.
            if (designer.EntManager.SensorPatternMgr.UseRings && !designer.EntManager.SensorPatternMgr.PatternsVisible 
																											&& !designer.EntManager.SensorPatternMgr.SelectedPatternsVisible) 
																												designer.EntManager.SensorPatternMgr.PatternsVisible = true;

            // A set holds each product block ID once even when several products share one block.
            HashSet<int> blockIDs = new HashSet<int>();
			for (int i = 0; i < OGdesigner.EntManager.Products.Length; i++) {
                blockIDs.Add(((BlockInsert)OGdesigner.EntManager.Products[i]).BlockID);
            }

            EntityChanges patternChanges = (OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false));
            OGdesigner.SceneRemove(patternChanges.CombinedRemovedModified);
            // Each collected block ID is also removed from the scene, besides the entities
            // reported as removed or modified.
            OGdesigner.SceneRemove(blockIDs.ToList());
            OGdesigner.SceneAdd(patternChanges.CombinedModifiedAdded, true);
            OGdesigner.Draw();
			selectedEntities.Clear();

            // Copies visibility, ring, beam and fill settings to every other designer, but they
            // are not redrawn here.
            foreach (BaseDesignerData b in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                if (b.ID != designer.DesignerID) {
                    b.EntMgr.SensorPatternMgr.PatternsVisible = designer.EntManager.SensorPatternMgr.PatternsVisible;
                    b.EntMgr.SensorPatternMgr.UseRings = designer.EntManager.SensorPatternMgr.UseRings;
                    b.EntMgr.SensorPatternMgr.UseBeams = designer.EntManager.SensorPatternMgr.UseBeams;
                    b.EntMgr.SensorPatternMgr.FillRings = designer.EntManager.SensorPatternMgr.FillRings;
                }

			this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, 
				String.Format("Toggled sensor pattern visibility"));
			return true;
		}
    }
}
