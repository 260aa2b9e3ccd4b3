/*
 * A wired-to-wireless options dialog built with the shared OptionsForm layout: three check boxes
 * whose states are read through properties after the dialog closes.
 */
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// Options of the wired-to-wireless product swap.
    /// </summary>
    public class frmNWiredToAir : Form
    {
        private readonly CheckBox chkUseFavorites = new CheckBox { Text = "Use favorite products", AutoSize = true };
        private readonly CheckBox chkBatPoweredSwitches = new CheckBox { Text = "Use battery-powered switches", AutoSize = true };
        /// <summary>
        /// Only the wall-switch option starts checked.
        /// </summary>
        private readonly CheckBox chkSwapNWSX = new CheckBox { Text = "Swap wired wall switches", Checked = true, AutoSize = true };

        /// <summary>
        /// Read live from the check boxes, so the values reflect the last state even after Cancel.
        /// </summary>
        public bool UseFavorites => chkUseFavorites.Checked;
        public bool BatPoweredSwitches => chkBatPoweredSwitches.Checked;
        public bool SwapNWSX => chkSwapNWSX.Checked;

        public frmNWiredToAir()
        {
            Text = "Wired to Wireless";
            OptionsForm.Build(this, chkUseFavorites, chkBatPoweredSwitches, chkSwapNWSX);
        }
    }
}
