/*
 * Renumbers product display IDs after asking the user to confirm. The ordering comes from the
 * Sorting field, which Start can set from the optional parameter. On confirmation, PID labels are
 * forced on, numbering is reset, and the active designer's label entities are rebuilt and swapped
 * into the scene. The project is marked dirty, and no undo item is recorded.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ResetPIDDisplay : baseOpenGLCommand
    {
        /// <summary>
        /// Ordering handed to ResetNumbering; when no parameter is given it keeps whatever value it
        /// already had.
        /// </summary>
        public UniqueDisplayID.Odering Sorting;

        public ResetPIDDisplay(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "ResetPIDDisplay";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "RESET PID DISPLAY";
        }

        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                UniqueDisplayID.Odering ord;
                // On a failed parse TryParse sets ord to the enum's default value, so an
                // unparsable parameter replaces Sorting with that default.
                Enum.TryParse(OptionalParameter, out ord);
                Sorting = ord;
            }

            Execute();
        }

        public override bool Execute()
        {            
            // Only a Yes answer changes anything; any other answer still completes the command,
            // with a no-change message.
            if(OGdesigner.UI.ShowMessageBox("Reset Product IDs", "Are you sure you want to reset this product numbering? This will remove any gaps in numbers and cannot be undone", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // PID display is switched on so the new numbers are visible even if labels were
                // hidden.
                designer.EntManager.ShowPID = true;
                Project.Project.Instance.DisplayIDManager.ResetNumbering(Sorting);
                List<Entity> ents = AddPIDLable();
                Project.Project.Instance.IsDirty = true;
                Project.Project.Instance.UI.SetIsDirty();
                // Removing and then re-adding the returned entities replaces their previous scene
                // copies with the renumbered labels.
                OGdesigner.SceneRemove(ents);
                OGdesigner.SceneAdd(ents, true);
                OGdesigner.Draw();
                selectedEntities.Clear();
                base.RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Reset Product ID numbering"));
            }
            else
            {
                base.RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("No changes made to product numbering"));
            }

            return true;
        }

        public List<Entity> AddPIDLable()
        {
            ProductInsert[] prods = designer.EntManager.Products;
            return designer.EntManager.AddPIDLable(prods);
        }
    }
}
