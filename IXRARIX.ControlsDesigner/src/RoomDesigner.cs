/*
 * Defines the Room designer on the base grid designer; it adds only its name, caption and 16-pixel
 * icon, and both constructors run InitializeComponent for the form layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.ControlsDesigner.Properties;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner
{
    public class RoomDesigner : IXRARIX.BaseDesigner.GridDesigner.BaseGridDesigner
    {
        public RoomDesigner()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor sets DesignerName and Text to "Room"; the parameterless one keeps
        /// the caption set in InitializeComponent.
        /// </summary>
        public RoomDesigner(string title, string summary, int id, Design design)
            : base(title, summary, id, design)
        {
            InitializeComponent();
            DesignerName = "Room";
            Text = "Room";
        }
        public override Image DesignerIcon16
        {
            get
            {
                Image img = Resources.rooms_16;
                return img;
            }
        }
        #region Preserved Functions
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        ///<param name="disposing">true if managed resources should be disposed; otherwise, false</param>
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
            this.SuspendLayout();
            // 
            // RoomDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1183, 858);
            this.Name = "RoomDesigner";
            this.Text = "RoomDesigner";
            this.ResumeLayout(false);

        }
        private IContainer components;


        #endregion


    }
}
