/*
 * Resizes the print page from an optional parameter written as width, the letter x, then height.
 * Start parses that text into the two size fields and calls Execute at once. Execute returns false
 * for a non-positive size, for a designer that is not exactly a PrintDesigner, or for an unchanged
 * size. Otherwise it applies the new size and marks the project dirty.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Change Page Size")]
    public class ChangePageSize : basePrintCommand
    {
        /// <summary>
        /// Requested page width and height. Each stays 0 when its part is missing or fails to
        /// parse, and Execute then returns false.
        /// </summary>
        int new_width;
        int new_height;
        public ChangePageSize(IXRARIX.PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "ChangePageSize";
            StatusBarName = "CHANGE PAGE SIZE";
        }
        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter) )
            {
                // For example, "850x1100" gives width 850 and height 1100. Text like "850" or
                // "8x5x1" does not split into two parts, so both fields keep their previous
                // values.
                string[] pts = OptionalParameter.Split('x');
                if (pts.Length == 2)
                {
                    int.TryParse(pts[0], out new_width);
                    int.TryParse(pts[1], out new_height);
                }
            }
            Execute();
        }

        public override bool Execute()
        {
            // The type test is exact, so a subclass of PrintDesigner is also rejected.
            if (new_width <= 0 || new_height <= 0 || designer.GetType() != typeof(PrintDesigner))
            {
                return false;
            }
            int old_width = designer.PrintController.Settings.PageWidth;
            int old_height = designer.PrintController.Settings.PageHeight;

            // An unchanged size returns false early, so the project is not marked dirty.
            if (new_width == old_width && new_height == old_height)
            {
                return false;
            }

            ((PrintDesigner)designer).UpdatePageSize(new_width, new_height);
            // Both the project flag and the UI indicator are set, so the UI shows the unsaved
            // change.
            Project.Project.Instance.IsDirty = true;
            Project.Project.Instance.UI.SetIsDirty();
            return true;
        }
    }
}
