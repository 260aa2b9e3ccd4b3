/*
 * Reverts the last recorded change on Ctrl+Z. Start runs Execute at once. Execute applies the
 * designer's undo, ends any preview, clears the designer and command selections, and invalidates
 * entity lookups. It then reports the status and returns the base result.
 */
using IXRARIX.OpenGLDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    class Undo : baseOpenGLCommand
    {
        public Undo(OpenGLDesigner designer) : base(designer)
        {
            _id = 200;
            _name = "Undo";
            _shortcutKey = "Z";
            _shortCutKeyModifier = IXRARIX.BaseDesigner.Commands.Shortcut.KeyboardModifiers.CTL;
            CanBeRepeatedWithRightClick = false;
            focusOpenGLStart = false;
            StatusBarName = "UNDO";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            // Without an UndoRedo instance, only the status is raised.
            if (OGdesigner.UndoRedo != null)
            {
                OGdesigner.UndoRedo.ApplyUndo();
                OGdesigner.PreviewEnd();
                OGdesigner.SelectedClear();
                selectedEntities.Clear();
                // these make sure we maintain correct references on undo/redo
                designer.EntManager.InvalidateLookups();
            }

            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format($"Undo"));
            return base.Execute();
        }
    }
}
