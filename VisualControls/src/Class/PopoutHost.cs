using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;

namespace VisualControls
{
    /// <summary>
    /// Hosts a popped-out designer in a window of its own; closing the window tells the main
    /// window that the designer is no longer popped out.
    /// </summary>
    public static class PopoutHost
    {
        public static void HostDesigner(this RibbonForm form, BaseDesigner doc, frmMain mainForm)
        {
            form.Text = doc.Title;
            doc.MdiParent = null;
            doc.TopLevel = false;
            doc.FormBorderStyle = FormBorderStyle.None;
            doc.Dock = DockStyle.Fill;
            form.Controls.Add(doc);
            doc.Show();
            form.FormClosed += (s, e) => mainForm.PopOutClosed(doc);
        }
    }
}
