using System.Drawing;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// One message of the notification bar: its text, icon, colours, how long it stays
    /// (milliseconds, 0 or less: until closed) and whether the close buttons show. Blank is
    /// the "nothing shown" note.
    /// </summary>
    public class Notification
    {
        public static readonly Notification Blank = new Notification(null, null, 0, Color.Empty, Color.Empty, Color.Empty, false) { isBlank = true };

        public string Text { get; set; }
        public Image Icon { get; set; }
        public int AutoTimeout { get; set; }
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public Color FontColor { get; set; }
        public bool ShowCloseBtns { get; set; }
        public bool isBlank { get; private set; }

        public Notification(string text, Image icon, int timeout, Color backgroundColor, Color borderColor, Color fontColor, bool showCloseButtons = true)
        {
            Text = text;
            Icon = icon;
            AutoTimeout = timeout;
            BackgroundColor = backgroundColor;
            BorderColor = borderColor;
            FontColor = fontColor;
            ShowCloseBtns = showCloseButtons;
        }
    }
}
