/*
 * A modal comment dialog: the caller can preset Comment and OkText, show the form and read Comment
 * after ShowDialog returns OK. The Add and Cancel buttons set the DialogResult, which closes the
 * modal form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;

namespace LANVATIA.Cloud.UI
{
    /// <summary>
    /// A small dialog for writing a comment; OK closes it with the text in Comment.
    /// </summary>
    public class CommentEntry : MetroForm
    {
        private readonly TextBox txtComment;
        private readonly ButtonX btnOk;
        private readonly ButtonX btnCancel;

        public CommentEntry()
        {
            Text = "Add Comment";
            // Manual placement means the form opens at its Location, so the caller has to set
            // Location before showing it.
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(320, 150);
            // With a multiline TextBox that does not accept Return, pressing Enter triggers
            // AcceptButton and submits, rather than starting a new line.
            txtComment = new TextBox() { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(8, 8), Size = new Size(304, 100) };
            btnOk = new ButtonX() { Text = "Add", Location = new Point(156, 116), Size = new Size(75, 26), DialogResult = DialogResult.OK };
            btnCancel = new ButtonX() { Text = "Cancel", Location = new Point(237, 116), Size = new Size(75, 26), DialogResult = DialogResult.Cancel };
            Controls.Add(txtComment);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public string Comment
        {
            get { return txtComment.Text; }
            set { txtComment.Text = value; }
        }

        public string OkText
        {
            get { return btnOk.Text; }
            set { btnOk.Text = value; }
        }
    }
}
