// Stand-in for the DotNetBar UI library: the window classes (plain WinForms forms), message boxes,
// task dialogs, toast notes and the style manager (which keeps the chosen style and changes nothing).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Base window class of the library.</summary>
    public class Office2007Form : Form
    {
        public bool EnableGlass { get; set; }
        public string TitleText { get => Text; set => Text = value; }
        public bool RenderFormIcon { get; set; } = true;
        public bool RenderFormText { get; set; } = true;
    }

    /// <summary>The main window kind that holds a ribbon.</summary>
    public class RibbonForm : Office2007Form
    {
    }

    /// <summary>A message box.</summary>
    public static class MessageBoxEx
    {
        public static bool EnableGlass { get; set; }
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }

    /// <summary>What a task dialog shows.</summary>
    public class TaskDialogInfo
    {
        public TaskDialogInfo() { }
        public TaskDialogInfo(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons)
        { Title = title; TaskDialogIcon = icon; Header = header; Text = text; DialogButtons = buttons; }
        public string Title { get; set; }
        public string Header { get; set; }
        public string Text { get; set; }
        public eTaskDialogIcon TaskDialogIcon { get; set; }
        public eTaskDialogButton DialogButtons { get; set; }
    }

    /// <summary>A task dialog, shown as a message box with the same buttons.</summary>
    public static class TaskDialog
    {
        public static eTaskDialogResult Show(TaskDialogInfo info) => Show(null, info);

        public static eTaskDialogResult Show(IWin32Window owner, TaskDialogInfo info)
        {
            var b = info.DialogButtons;
            bool yes = (b & eTaskDialogButton.Yes) != 0, no = (b & eTaskDialogButton.No) != 0, cancel = (b & eTaskDialogButton.Cancel) != 0;
            // Yes/No buttons appear only when both Yes and No are asked for. Otherwise Cancel
            // gives OK/Cancel and anything else gives OK. So Yes alone comes back as Ok, and Yes
            // with Cancel as Ok or Cancel, while the library's own task dialog shows the buttons
            // named and returns Yes.
            var buttons = yes && no ? (cancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo)
                : cancel ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            var icon = info.TaskDialogIcon == eTaskDialogIcon.Stop ? MessageBoxIcon.Error
                : info.TaskDialogIcon == eTaskDialogIcon.Exclamation ? MessageBoxIcon.Warning
                : info.TaskDialogIcon == eTaskDialogIcon.Information ? MessageBoxIcon.Information
                : info.TaskDialogIcon == eTaskDialogIcon.Help ? MessageBoxIcon.Question : MessageBoxIcon.None;
            string text = string.IsNullOrEmpty(info.Header) ? info.Text : info.Header + Environment.NewLine + Environment.NewLine + info.Text;
            var r = owner != null ? MessageBox.Show(owner, text, info.Title, buttons, icon) : MessageBox.Show(text, info.Title, buttons, icon);
            switch (r)
            {
                case DialogResult.Yes: return eTaskDialogResult.Yes;
                case DialogResult.No: return eTaskDialogResult.No;
                case DialogResult.Cancel: return eTaskDialogResult.Cancel;
                case DialogResult.OK: return eTaskDialogResult.Ok;
                default: return eTaskDialogResult.None;
            }
        }
    }

    /// <summary>A short note shown over a control that goes away by itself.</summary>
    public static class ToastNotification
    {
        public static Color ToastBackColor { get; set; } = Color.FromArgb(64, 64, 64);
        public static Color CustomGlowColor { get; set; }

        public static void Show(Control parent, string message) => Show(parent, message, null, 3000, eToastGlowColor.None, eToastPosition.BottomCenter);
        public static void Show(Control parent, string message, eToastPosition position) => Show(parent, message, null, 3000, eToastGlowColor.None, position);
        public static void Show(Control parent, string message, int timeoutMs, eToastPosition position) => Show(parent, message, null, timeoutMs, eToastGlowColor.None, position);
        public static void Show(Control parent, string message, Image image, int timeoutMs, eToastGlowColor glow, eToastPosition position)
        {
            if (parent == null || parent.IsDisposed) return;
            var l = new Label
            {
                Text = message, Image = image, AutoSize = true, BackColor = ToastBackColor, ForeColor = Color.White,
                Padding = new Padding(10), ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight
            };
            parent.Controls.Add(l);
            // Every position is centred across the parent, and only the Top, Middle or Bottom part
            // of its name picks the height. So TopLeft and BottomRight land where TopCenter and
            // BottomCenter do, unlike the library, which puts the note at the named corner. For
            // example, a parent 400 wide and a label 120 wide give x = 140. The glow argument and
            // CustomGlowColor are never read here.
            l.Location = new Point(Math.Max(0, (parent.ClientSize.Width - l.PreferredWidth) / 2),
                position.ToString().StartsWith("Top") ? 10 : position == eToastPosition.MiddleCenter ? parent.ClientSize.Height / 2 : Math.Max(0, parent.ClientSize.Height - l.PreferredHeight - 20));
            l.BringToFront();
            var t = new Timer { Interval = Math.Max(1, timeoutMs) };
            t.Tick += (s, e) => { t.Dispose(); if (!l.IsDisposed) { l.Parent?.Controls.Remove(l); l.Dispose(); } };
            t.Start();
        }
    }

    public enum eToastGlowColor { None, Red, Blue, Green, Orange, Gray, Custom }

    /// <summary>Keeps the application-wide style; the stand-in draws plain WinForms whatever it is.</summary>
    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container?.Add(this); }
        public eStyle ManagerStyle { get; set; }
        public Color ManagerColorTint { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
        public static eStyle Style { get; set; }
    }

    /// <summary>Gives controls the style manager's style.</summary>
    public class StyleManagerAmbient : Component
    {
        public StyleManagerAmbient() { }
        public StyleManagerAmbient(IContainer container) { container?.Add(this); }
    }

}

namespace DevComponents.DotNetBar.Metro
{
    /// <summary>A plain form.</summary>
    public class MetroForm : Office2007Form
    {
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    /// <summary>Two colours a metro colour table is made from.</summary>
    public struct MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor) { CanvasColor = canvasColor; BaseColor = baseColor; }
        public Color CanvasColor { get; set; }
        public Color BaseColor { get; set; }
    }
}
