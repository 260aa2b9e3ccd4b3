using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class RoomAssignment : UserControl
    {
        #region Public Properties
        /// <summary>
        /// The ID for the current drawing
        /// </summary>
        public int DrawingID { get; set; }

        /// <summary>
        /// The ID for the current room
        /// </summary>
        public int RoomID { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Set the drawing and room ID so we can search for more information
        /// </summary>
        /// <param name="drawingID">ID for the current drawing</param>
        /// <param name="roomID">ID for the current room</param>
        public void SetRoom(int drawingID, int roomID)
        {
        }
        #endregion

        #region Control Events
        /// <summary>
        /// InitializeComponent creates the room name box, the S.O.O. type dropdown, which shows
        /// each item's Text member, and the OK button.
        /// </summary>
        public RoomAssignment()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Wired to the OK button's Click event in InitializeComponent.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {

        }
    }
}
