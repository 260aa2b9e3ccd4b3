/*
 * Registers the Redo command on Ctrl+R. Running it reapplies the designer's pending redo, ends any
 * preview, clears both the designer's and the command's selection and invalidates entity lookups.
 * It then reports completion and defers to the base Execute.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Project;

using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    class Redo : baseOpenGLCommand
    {
        public Redo(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 201;
            _name = "Redo";
            _shortcutKey = "R";
            _shortCutKeyModifier = Shortcut.KeyboardModifiers.CTL;
            CanBeRepeatedWithRightClick = false;
            focusOpenGLStart = false;
            StatusBarName = "REDO";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Without an undo/redo manager nothing is reapplied, but the command still reports
            // completion and runs the base Execute.
            if (OGdesigner.UndoRedo != null)
            {
                OGdesigner.UndoRedo.ApplyRedo();
                OGdesigner.PreviewEnd();
                OGdesigner.SelectedClear();
                selectedEntities.Clear();
                designer.EntManager.InvalidateLookups();                
            }

            RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("Redo"));
            return base.Execute();
        }
    }
}
