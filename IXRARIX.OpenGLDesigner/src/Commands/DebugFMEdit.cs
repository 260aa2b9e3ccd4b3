/*
 * Shows a dropdown of face material names at the cursor and opens the face material editor for the
 * one picked. The dropdown's close event passes the picked name to DropdownClosed. That handler
 * reads the stored material and hands it to a non-blocking editor window.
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
    [DisplayName("Debug Edit Face Material")]
    public class DebugFMEdit : baseOpenGLCommand
    {
        public DebugFMEdit(OpenGLDesigner designer) : base(designer)
        {
            _id =  46;
            _name = "DebugFMEdit";
            _shortcutKey = "FMEdit";
            _viewOnly = true;
            StatusBarName = "EDIT FACE MATERIAL";
        }

        public DebugFMEdit()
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

            // Nothing is shown while Dropdown.RecentlyClosed is set; only the status is reset.
            if (!IXRARIX.BaseDesigner.DesignerClasses.Dropdown.RecentlyClosed)
            {
                IXRARIX.BaseDesigner.DesignerClasses.Dropdown dropdown = new IXRARIX.BaseDesigner.DesignerClasses.Dropdown();
                var items = new List<Tuple<string, object, System.Drawing.Image>>();
                // allNames is a lazy sorted query, so both the loop and Count() below enumerate
                // it.
                var allNames = OpenGLDesigner.GetAllAppNames(false).OrderBy(x => x, new IXRARIX.Common.CompoundStringCompare());
                foreach (var name in allNames)
                    items.Add(new Tuple<string, object, System.Drawing.Image>(" " + name, name, null));
                if (allNames.Count() > 0)
                {
                    Project.Project.Instance.settings.ThemeAllControls(dropdown);
                    dropdown.DropdownClosed += new IXRARIX.BaseDesigner.DesignerClasses.Dropdown.DropdownClosedHandler(DropdownClosed);
                    // Height covers all rows plus two borders but never exceeds 500: 30 names at
                    // nodeHeight 20 with border 1 give 602, which is capped to 500.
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
            // Closing without a pick gives no usable name, so no editor opens.
            if (!string.IsNullOrWhiteSpace(name))
            {
                string content = OpenGLDesigner.GetMaterial(name);

                // A name with no stored material opens no editor.
                if (content != null)
                {
                    var fmEdit = new DesignerClasses.frmFaceMatEdit();
                    fmEdit.currentAppName = name;
                    // The editor receives the material content string returned by GetMaterial.
                    fmEdit.SetInputsForMaterial(content);
                    fmEdit.Show(designer);
                }
            }
        }
    }
}
