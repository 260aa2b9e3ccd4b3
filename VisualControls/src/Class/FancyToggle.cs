/*
 * Shows a picture between an Off and an On label. Clicking the picture flips On, whose setter
 * swaps the image and dims the inactive label, and then ToggleChanged is raised. Images and label
 * texts are plain properties that can be set before or after load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VisualControls.Class
{
    public class FancyToggle : UserControl
    {
        private IContainer components = null;
        private DevComponents.DotNetBar.LabelX lblOff;
        private DevComponents.DotNetBar.LabelX lblOn;
        private FlowLayoutPanel flowLayoutPanel1;
        private PictureBox btnToggle;

        public FancyToggle()
        {
            InitializeComponent();
        }

        public Image OffImage { get; set; }
        public Image OnImage { get; set; }

        public string OffLabel { get => lblOff.Text; set => lblOff.Text = value; }
        public string OnLabel { get => lblOn.Text; set => lblOn.Text = value; }


        /// <summary>
        /// Starts on, so a new control shows OnImage with the On label enabled.
        /// </summary>
        bool on = true;
        public bool On
        {
            get => on;
            set
            {
                on = value;
                SetImages();
            }
        }

        /// <summary>
        /// The state is applied again at load, so images assigned after On was set still appear.
        /// </summary>
        private void FancyToggle_Load(object sender, EventArgs e)
        {
            SetImages();
        }

        void SetImages()
        {
            // The picture box takes OnImage's size in both states, so OffImage is shown in a box
            // of that size.
            if (OnImage != null) btnToggle.Size = OnImage.Size;
            btnToggle.Image = On ? OnImage : OffImage;
            lblOn.Enabled = On;
            lblOff.Enabled = !On;
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            On = !On;
            SetImages();
            // The sender passed on is the clicked picture box, not this control.
            ToggleChanged?.Invoke(sender, e);
        }

        public event Toggle ToggleChanged;
        public delegate void Toggle(object sender, EventArgs e);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblOff = new DevComponents.DotNetBar.LabelX();
            this.lblOn = new DevComponents.DotNetBar.LabelX();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnToggle = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggle)).BeginInit();
            this.SuspendLayout();
            // 
            // lblOff
            // 
            this.lblOff.AutoSize = true;
            this.lblOff.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblOff.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOff.Location = new System.Drawing.Point(3, 3);
            this.lblOff.Name = "lblOff";
            this.lblOff.Size = new System.Drawing.Size(19, 18);
            this.lblOff.TabIndex = 1;
            this.lblOff.Text = "Off";
            this.lblOff.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblOn
            // 
            this.lblOn.AutoSize = true;
            this.lblOn.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblOn.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOn.Location = new System.Drawing.Point(74, 3);
            this.lblOn.Name = "lblOn";
            this.lblOn.Size = new System.Drawing.Size(18, 18);
            this.lblOn.TabIndex = 2;
            this.lblOn.Text = "On";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblOff);
            this.flowLayoutPanel1.Controls.Add(this.btnToggle);
            this.flowLayoutPanel1.Controls.Add(this.lblOn);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(99, 22);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // btnToggle
            // 
            this.btnToggle.Location = new System.Drawing.Point(28, 3);
            this.btnToggle.Name = "btnToggle";
            this.btnToggle.Size = new System.Drawing.Size(40, 17);
            this.btnToggle.TabIndex = 3;
            this.btnToggle.TabStop = false;
            this.btnToggle.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // FancyToggle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "FancyToggle";
            this.Size = new System.Drawing.Size(99, 22);
            this.Load += new System.EventHandler(this.FancyToggle_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnToggle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
