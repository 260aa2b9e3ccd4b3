/*
 * Product-placement command that finishes itself: after each completed step the base step logic
 * runs, then Execute fires once placedCount reaches MaxQuantity.
 */
using System.ComponentModel;

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Quantity")]
    public class PlaceSetQty : PlaceOrientProduct
    {
        /// <summary>
        /// The default of 1 ends the command after the first placement.
        /// </summary>
        public int MaxQuantity { get; set; } = 1;

        public PlaceSetQty(OpenGLDesigner designer) : base(designer)
        {
            _id = 6;
            _name = "PlaceSetQty";
            _shortcutKey = "xx";
            StatusBarName = "PLACE QUANTITY";
        }

        protected override void StepCompleted()
        {
            base.StepCompleted();
            if (placedCount >= MaxQuantity) Execute();
        }
    }
}
