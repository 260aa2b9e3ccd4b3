/*
 * Shows or hides sensor patterns in the current designer and copies the visibility, ring and beam
 * flags to every other designer. When the patterns become visible with both rings and beams off,
 * both are enabled so something is drawn. Product room outlines are synced before the patterns are
 * rebuilt for every product. The old pattern entities and each product's block ID are then removed
 * from the scene, and the rebuilt entities are added back.
 */
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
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
    public class ToggleSensorPatterns : baseOpenGLCommand
    {
        public ToggleSensorPatterns(OpenGLDesigner designer) : base(designer)
        {
            this._id = 37;
            this._name = "ToggleSensorPatterns";
            this._shortcutKey = "tgl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "TOGGLE SENSOR PATTERNS";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Each run flips visibility, so two runs in a row restore the original state.
            designer.EntManager.SensorPatternMgr.PatternsVisible = !designer.EntManager.SensorPatternMgr.PatternsVisible;

            // Example: if the patterns were hidden and both flags were false, this run makes them
            // visible and sets UseRings and UseBeams to true.
            if (designer.EntManager.SensorPatternMgr.PatternsVisible && 
                                                (!designer.EntManager.SensorPatternMgr.UseRings && !designer.EntManager.SensorPatternMgr.UseBeams)) {
                designer.EntManager.SensorPatternMgr.UseRings = true;
                designer.EntManager.SensorPatternMgr.UseBeams = true;
            }

            // A set holds each distinct product block ID once, ready for the scene removal below.
            HashSet<int> blockIDs = new HashSet<int>();
            for (int i = 0; i < OGdesigner.EntManager.Products.Length; i++) {
                blockIDs.Add(((BlockInsert)OGdesigner.EntManager.Products[i]).BlockID);
            }
            // Room outlines are synced before UpdatePatterns, so the rebuilt patterns are built
            // after that sync.
            designer.EntManager.SyncProductRoomOutlines();
            EntityChanges patternChanges = (OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false));
            OGdesigner.SceneRemove(patternChanges.CombinedRemovedModified);
            OGdesigner.SceneRemove(new List<int>(blockIDs));            // replace patterns as well
            OGdesigner.SceneAdd(patternChanges.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            // Copies only visibility, ring and beam; other designers are not redrawn here.
            foreach (BaseDesignerData b in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                if (b.ID != designer.DesignerID) {
                    b.EntMgr.SensorPatternMgr.PatternsVisible = designer.EntManager.SensorPatternMgr.PatternsVisible;
                    b.EntMgr.SensorPatternMgr.UseRings = designer.EntManager.SensorPatternMgr.UseRings;
                    b.EntMgr.SensorPatternMgr.UseBeams = designer.EntManager.SensorPatternMgr.UseBeams;
                }
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("Toggled sensor pattern visibility"));
            return true;
        }

    }
}
