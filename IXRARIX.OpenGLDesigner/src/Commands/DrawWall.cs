/*
 * Finishes a wall drawn with the inherited line tool. When at least two points were picked, it
 * creates one line entity from them with cmdType Wall, adds it to the scene, records undo and
 * redo, and updates any visible sensor patterns against the new entity. With fewer points it
 * reports a cancel instead.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Project;
using LineStyle = IXRARIX.BaseDesigner.Drawing.LineStyle;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class DrawWall : Line
    {
        public DrawWall(OpenGLDesigner designer) :  base(designer)
        {
            _id = 4;
            _name = "DrawWall";
            _shortcutKey = "wall";
            StatusBarName = "CLIP";
            // This type is passed to CreateLine along with the points and sets the kind of entity
            // created.
            cmdType = typeof(Wall);
            Points = new List<Vector3>();
            LineColor = Color.Black;
            LineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
        }

        public override bool Execute()
        {
            // The undo snapshot is taken before any entity is added.
            undoRedo.CreateUndo();
            OGdesigner.PreviewEnd();
            if (Points.Count > 1)
            {


                var line = designer.EntManager.CreateLine(cmdType, Points.ToArray(), LineColor, LineStyle);
                
                OGdesigner.SceneAdd(new Entity[] { line }, true);

                // The selection is reset to just the new line, so the redo step and the pattern
                // update both work on it alone.
                selectedEntities.Clear();

                selectedEntities.Add(line);
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finish,
                    string.Format("{1} - Line or Polygon Created with {0} vertices", Points.Count(), StatusBarName));

                //recalculate any patterns created while the line tool was running
                if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                {
                    // Patterns are recomputed only when some are visible; the changed ones are
                    // removed from the scene before their updated versions are added.
                    EntityChanges changesPatterns =
                        designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities, false);
                    //remove any changed patterns
                    OGdesigner.SceneRemove(changesPatterns.CombinedRemovedModified);
                    //add the updated patterns
                    OGdesigner.SceneAdd(changesPatterns.CombinedModifiedAdded, true);
                }

                designer.UI.RaiseDesignerPropsChanged(designer);
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finish,
                    string.Format("{0} - Command Canceled", StatusBarName));
            }

            // The view is redrawn in both branches.
            OGdesigner.Draw();

            return true;
        }
    }
}
