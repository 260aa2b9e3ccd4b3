/*
 * Lists every defined face material in a dropdown at the cursor and deletes the one the user
 * clicks, then redraws the active OpenGL designer. Execute only builds and shows the dropdown. The
 * deletion happens later in DropdownClosed, which the dropdown raises when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner;
using System.ComponentModel;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Debug Delete Face Material")]
    public class DebugFMDelete : baseOpenGLCommand
    {
        public DebugFMDelete(OpenGLDesigner designer) : base(designer)
        {
            _id = 46;
            _name = "DebugFMDelete";
            _shortcutKey = "FMDelete";
            _viewOnly = true;
            StatusBarName = "DELETE FACE MATERIAL";
        }

        public DebugFMDelete()
            : base()
        {

        }

        protected override void StepCompleted()
        {

        }

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {

            base.Cancel();
        }

        public override bool Execute()
        {
            OpenGLDesigner.InitializeFMProps();

            // While Dropdown.RecentlyClosed is set, no dropdown is opened and only the status is
            // reset.
            if (!IXRARIX.BaseDesigner.DesignerClasses.Dropdown.RecentlyClosed)
            {
                IXRARIX.BaseDesigner.DesignerClasses.Dropdown dropdown = new IXRARIX.BaseDesigner.DesignerClasses.Dropdown();
                var items = new List<Tuple<string, object, System.Drawing.Image>>();
                // Names are sorted with CompoundStringCompare; each item shows the name with a
                // leading space and carries the bare name as its tag.
                var allNames = OpenGLDesigner.GetAllAppNames(false).OrderBy(x => x, new IXRARIX.Common.CompoundStringCompare()).ToList();
                foreach (var name in allNames)
                    items.Add(new Tuple<string, object, System.Drawing.Image>(" " + name, name, null));
                if (allNames.Count > 0)
                {
                    Project.Project.Instance.settings.ThemeAllControls(dropdown);
                    dropdown.DropdownClosed += new IXRARIX.BaseDesigner.DesignerClasses.Dropdown.DropdownClosedHandler(DropdownClosed);
                    // Height covers all rows plus top and bottom borders, capped at 500: 10 names
                    // with nodeHeight 20 and border 1 give 10*20 + 2 = 202.
                    int height = Math.Min(500, items.Count * dropdown.nodeHeight + 2 * dropdown.BorderThickness);
                    dropdown.ShowDropdown(Cursor.Position.X, Cursor.Position.Y, 128, height, items);
                }
                else
                {
                    Project.Project.Instance.UI.ShowNotificationBar("There are no face materials currently defined.", BaseDesigner.AppUIController.NotificationType.Warning);
                }
            }

            base.RaiseCommandStatusChanged(StatusTypes.Normal, "");

            return true;
        }

        void DropdownClosed(string text, object clickedItemTag)
        {
            string name = clickedItemTag as string;
            // A null or blank tag, as when the dropdown closes without a pick, deletes nothing.
            if (!string.IsNullOrWhiteSpace(name))
            {
                OpenGLDesigner.RemoveFaceMaterial(name);

                // Redraws only when the active designer is an OpenGLDesigner.
                OpenGLDesigner designer = Project.Project.Instance.ActiveDesigner as OpenGLDesigner;
                if (designer != null)
                    designer.RenderWindow.Draw();
            }
        }
    }
}
