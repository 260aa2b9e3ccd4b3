/*
 * Defines three outcome kinds: success, warning and error.
 */
using System.Windows.Forms;

namespace VisualControls.Dialogs
{
    public enum TypeOfMessage
    {
        Success,
        Warning,
        Error
    }
}
