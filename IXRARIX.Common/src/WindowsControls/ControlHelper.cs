using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace IXRARIX.Common.WindowsControls
{
    /// <summary>
    /// Wraps WM_SETREDRAW to freeze a control's painting during bulk changes. Calls must be paired,
    /// because a control left with redraw off stops painting.
    /// </summary>
    public static class ControlHelper
    {
        private const int WM_SETREDRAW = 11;

        /// <summary>
        /// Send Windows Message
        /// </summary>
        /// <param name="hWnd">Window Handle</param>
        /// <param name="wMsg">Message</param>
        /// <param name="wParam">wParam</param>
        /// <param name="lParam">lParam</param>
        /// <returns>True</returns>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, // handle to destination window 

                int wMsg, // message 

                bool wParam, // first message parameter 

                int lParam // second message parameter 
                );

        /// <summary>
        /// Stop Redraw
        /// </summary>
        /// <param name="parent">the parent control in which we will suspend drawing</param>
        public static void BegingUpdates(this Control parent)
        {
            try
            {
                // Reading Handle creates the window handle if it does not exist yet.
                // Win32Exception is swallowed.
                ControlHelper.SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
            }
            catch (Win32Exception) { }
        }

        /// <summary>
        /// Allow Redraw
        /// </summary>
        /// <param name="parent">parent</param>
        public static void EndUpdates(this Control parent)
        {
            try
            {
                ControlHelper.SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            }
            catch (Win32Exception) { }

            // Refresh is needed because turning redraw back on does not repaint what changed while
            // it was off.
            parent.Refresh();
        }
    }

    /// <summary>
    /// Entry for combo and list boxes. They display ToString, which returns Text, while Value
    /// carries the payload.
    /// </summary>
    public class ComboboxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public ComboboxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public ComboboxItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
