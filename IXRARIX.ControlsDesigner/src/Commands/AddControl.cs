/*
 * Runs at once on Start with no interactive steps. If the designer has a toolbox panel, it
 * switches that panel to its tools and asks the UI to show the Tools side panel. It then posts a
 * status message and reports success.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using ICollection = System.Collections.ICollection;

namespace IXRARIX.ControlsDesigner.Commands
{
    internal class AddControl : baseOpenGLCommand
    {
        public AddControl(BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "AddControl";
            _shortcutKey = "";
            StatusBarName = "Add Control";
            CanBeRepeatedWithRightClick = false;
        }

        public override void Start()
        {
            // Start does no work of its own; it passes straight to Execute, so the command
            // finishes in this one call.
            Execute();

        }

        public override bool Execute()
        {
            if (designer.ToolBoxPanel != null)
            {
                designer.ToolBoxPanel.ChooseTools();
                designer.UI.RaiseUISelectSidePanel(BaseDesigner.AppUIController.SidePanelTypes.Tools);
            }
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Message, String.Format("{0} - Add Control", StatusBarName));
            return true;
        }
    }
}
