/*
 * Runs a one-shot bulk assignment when the dialog first appears, then closes itself. A caller
 * opens it with ShowDialog and afterwards reads FailedCount and ErrorMessage. For each room in the
 * drawing that owns the RF manager, it takes the first radio from the manager's sorted candidate
 * list. It then asks the project's air connection tree to add that single room to that radio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.RadioFrequency;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Assigns every room of the RF manager's drawing to its best radio, showing progress.
    /// Rooms with no candidate radio are counted in FailedCount; an exception ends the run and
    /// leaves its text in ErrorMessage.
    /// </summary>
    public class frmRFAssignAll : Form
    {
        private readonly RFManager rfManager;
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Fill };

        public string ErrorMessage { get; private set; }
        public int FailedCount { get; private set; }

        public frmRFAssignAll(RFManager manager)
        {
            rfManager = manager;
            Text = "Assigning rooms to radios";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 30);
            Controls.Add(progress);
            // The work runs in Shown, not in the constructor, so the window and progress bar are
            // already visible. Close follows whether the run finished or caught an exception.
            Shown += (s, e) => { AssignAll(); Close(); };
        }

        private void AssignAll()
        {
            try
            {
                var project = IXRARIX.Project.Project.Instance;
                int drawingID = rfManager.ParentDesignerID;
                // A missing drawing or entity manager gives an empty list instead of an exception.
                // Nothing is assigned then, and FailedCount stays 0.
                List<Room> rooms = project.GetDrawingData(drawingID)?.EntMgr?.GetAllRooms().ToList() ?? new List<Room>();
                // Max keeps the bar's range at least 1 when there are no rooms. With 4 rooms, each
                // room adds 1 until the bar reaches 4.
                progress.Maximum = Math.Max(1, rooms.Count);
                foreach (Room room in rooms)
                {
                    ProductInsert radio = rfManager.GetSortedPossibleRadiosForRoom(room.ID)?.FirstOrDefault();
                    if (radio == null)
                        FailedCount++;
                    else
                        project.Connections.AirConnectionTree.AddRoomsToAccessPoint(radio.ID, drawingID, drawingID, new List<Room> { room }, true, false, false);
                    progress.Value = Math.Min(progress.Maximum, progress.Value + 1);
                    // The loop runs on the window thread, so DoEvents lets the bar repaint between
                    // rooms. It also processes any other queued window messages.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // Rooms handled before the exception keep their assignments. FailedCount holds
                // only the misses counted up to that point.
                ErrorMessage = ex.Message;
            }
        }
    }
}
