/*
 * Flattens the selected entities, or every entity when nothing is selected, as one undoable
 * change, then rebuilds them in the scene and redraws the whole view. Start calls Execute straight
 * away, so the command finishes without waiting for any input.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.SharedData;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class FlattenBackgroundLines : baseOpenGLCommand
    {
        public FlattenBackgroundLines(OpenGLDesigner designer) : base(designer)
        {
            this._id = 55;
            this._name = "FlattenBackgroundLines";
            this._shortcutKey = "tl";
            StatusBarName = "FLATTEN BACKGROUND LINES";
        }

        public override void Start()
        {
            this.Execute();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // The undo snapshot is taken before FlattenEnts and the redo snapshot after it, so the
            // undo item created next covers exactly the flattening.
            undoRedo.CreateUndo(null);

            if (selectedEntities.Count == 0)
            {
                selectedEntities = designer.EntManager.GetAllEntities().ToHashSet();
            }
            designer.EntManager.FlattenEnts(selectedEntities);
            undoRedo.CreateRedo(null);
            CreateUndoItem();

            // Removing and re-adding the same set builds those entities' scene representation
            // again from their flattened state.
            OGdesigner.SceneRemove(selectedEntities);
            OGdesigner.SceneAdd(selectedEntities);
            OGdesigner.ZoomAll();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Success, String.Format("Reset symbols"));
            return true;
        }
    }
}
