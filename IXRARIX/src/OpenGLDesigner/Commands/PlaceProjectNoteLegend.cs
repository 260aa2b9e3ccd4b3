/*
 * A note legend command that keeps everything from PlaceNoteLegend except its id, name, shortcut
 * and status text. It also sets the inherited projectNotes flag to true.
 */
using Display.Entities;
using Display.Entities.Data;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Note Legend")]
    public class PlaceProjectNoteLegend : PlaceNoteLegend
    {
        public PlaceProjectNoteLegend(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceProjectNoteLegend";
            _shortcutKey = "xx";

            StatusBarName = "PLACE LEGEND";
            projectNotes = true;
        }
    }
}
