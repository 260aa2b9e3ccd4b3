using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    /// <summary>
    /// The preview column of the submittal page: the pages of the selected section, one under the
    /// other, as images scaled to the column width.
    /// </summary>
    public class docPreview : UserControl
    {
        private readonly FlowLayoutPanel pages;

        public docPreview()
        {
            pages = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false
            };
            Controls.Add(pages);
        }

        /// <summary>The section shown last; null when the preview is empty.</summary>
        public BaseSubmittalSection LastSection { get; private set; }

        /// <summary>
        /// Shows the pages of the section (rendered off the UI thread); null clears the preview.
        /// </summary>
        public async Task CreatePreview(BaseSubmittalSection section)
        {
            LastSection = section;
            Image[] images = null;
            if (section != null)
            {
                int width = System.Math.Max(50, ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 8);
                images = await Task.Run(() => section.GetPreview(width));
            }
            // a newer request replaced this one while it rendered
            if (section != LastSection)
                return;

            foreach (Control c in pages.Controls)
            {
                (c as PictureBox)?.Image?.Dispose();
            }
            pages.Controls.Clear();
            if (images == null)
                return;
            foreach (var img in images)
            {
                if (img == null) continue;
                pages.Controls.Add(new PictureBox
                {
                    Image = img,
                    SizeMode = PictureBoxSizeMode.AutoSize,
                    BorderStyle = BorderStyle.FixedSingle,
                    Margin = new Padding(4)
                });
            }
        }

        /// <summary>Renders the last section again (e.g. after the submittal date changed).</summary>
        public Task RegeneratePreview()
        {
            return CreatePreview(LastSection);
        }
    }
}
