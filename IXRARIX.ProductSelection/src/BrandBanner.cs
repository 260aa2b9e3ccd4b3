/*
 * Builds a clickable brand tile. The second constructor fills the labels and picture from its
 * arguments, colours the control from a comma-separated RGB string, and routes clicks on every
 * child into the single Selected event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DevComponents.DotNetBar;

namespace IXRARIX.ProductSelection
{
    public partial class BrandBanner : UserControl
    {
        public delegate void BannerClicked(object sender, EventArgs e);
        public event BannerClicked Selected;

        public BrandBanner()
        {
            InitializeComponent();
        }

        public BrandBanner(string brand, string description, string color, string imgPath)
        {
            InitializeComponent();
            lblBrand.Text = brand;
            // Each "|" in the description becomes a line break, so "Fast|Bright" shows on two
            // lines.
            lblDescription.Text = description.Replace("|", Environment.NewLine);

            int[] rgb = new int[3];
            int i = 0;
            // Only parts that parse as integers are stored, in order. For "200,abc,50", rgb
            // becomes 200, 50, 0, because unfilled slots stay 0.
            foreach (string s in color.Split(new char[] { ',' }))
            {
                int n = 0;
                if (int.TryParse(s, out n))
                {
                    rgb[i++] = n;
                }
            }

            this.BackColor = Color.FromArgb(rgb[0], rgb[1], rgb[2]);

            // A missing image file leaves the picture box empty rather than failing.
            if (File.Exists(imgPath))
            {
                pictureBox1.Image = new Bitmap(imgPath);
            }

            panel1.BackColor = labelX1.ForeColor = Color.White;
            lblBrand.ForeColor = lblDescription.ForeColor = Color.Black;

            lblBrand.Click += AnythingClicked;
            pictureBox1.Click += AnythingClicked;
            lblDescription.Click += AnythingClicked;
            panel1.Click += AnythingClicked;
            labelX1.Click += AnythingClicked;

            labelX1.Cursor = lblBrand.Cursor = panel1.Cursor = pictureBox1.Cursor = lblDescription.Cursor = this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Reports the banner itself as sender, whichever child was clicked.
        /// </summary>
        private void AnythingClicked(object sender, EventArgs e)
        {
            if (Selected != null)
            {
                Selected(this, e);
            }
        }
    }
}
