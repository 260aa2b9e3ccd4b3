/*
 * Drives mouse navigation of the OpenGL render window (pan, rotate, camera rotate, wheel zoom),
 * saves and restores camera positions, and keeps the snap and selection-filter toolbar buttons in
 * step with the designer's point-pick flags and the project settings. A mouse move picks a mode
 * from the buttons and modifier keys and applies the pixel delta since lastMouse to the view; with
 * no drag it reports the cursor's 3D position, rounded to the grid when grid snapping is on. Each
 * pan or zoom restarts a 750 ms timer whose tick pushes the settled camera onto a history stack.
 * Snap buttons are read into LocalSnapSetting and LocalGridSnapIncrement, and
 * UpdateOpenGLSnapSettings must run afterwards to turn those into PointPickSnap flags. Filter
 * buttons are read from and written to Project.Project.Instance.settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Display;
using Display.Math;
using DevComponents.DotNetBar;
using System.Security.Permissions;
using System.IO.Compression;
using DevComponents.DotNetBar.SuperGrid;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using static IXRARIX.BaseDesigner.EntityManager.EntityManager;
using IXRARIX.OpenGLDesigner.DesignerClasses;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        #region Mouse

        /// <summary>
        /// Chooses a mode on every move. Middle button or Ctrl+right pans. Right button with
        /// mouseRotate rotates, and Shift makes it rotate the camera instead. Anything else is OFF
        /// and is passed to HandleMouseMove. lastMouse is updated only in the drag modes, so each
        /// drag step is measured from the previous event.
        /// </summary>
        private void OpenGLCtl_MouseMove(object sender, MouseEventArgs e)
        {
            // Every later step uses renderWindow, so the handler stops when the designer is
            // inactive or the control is disposed or disposing.
            if (!active || IsRenderWindowValid() == false)
            {
                return;
            }

            if (e.Button == MouseButtons.Middle || (Control.ModifierKeys == Keys.Control && e.Button == MouseButtons.Right))
            {
                dynamicMouse = OpenGLDesigner.MouseMode.PAN;
            }
            else if (this.mouseRotate && e.Button == MouseButtons.Right)
            {
                if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
                    dynamicMouse = OpenGLDesigner.MouseMode.ROTATE_CAMERA;
                else
                    dynamicMouse = OpenGLDesigner.MouseMode.ROTATE;
            }
            else
            {
                dynamicMouse = OpenGLDesigner.MouseMode.OFF;
                HandleMouseMove(e);
            }

            Vector2 newMouse = new Vector2(e.X, e.Y);
            renderWindow.SetMouseLocation(new Vector2(e.X, e.Y));

            switch (dynamicMouse)
            {
                case OpenGLDesigner.MouseMode.ROTATE:
                    {
                        // The delta is in pixels. For example, moving from (100,50) to (104,47)
                        // gives dx 4 and dy -3.
                        float dx = e.X - (float)lastMouse.X;
                        float dy = e.Y - (float)lastMouse.Y;
                        if (rotateAboutPoint)
                        {
                            renderWindow.View.Rotate(dx, dy);
                        }
                        else
                        {
                            renderWindow.View.Rotate(dx, dy);
                        }
                        lastMouse = newMouse;
                        UI.RaiseUpdateUIStatus2(dx, dy, -1d);
                        break;
                    }
                case OpenGLDesigner.MouseMode.ROTATE_CAMERA:
                    {
                        float dx = e.X - (float)lastMouse.X;
                        float dy = e.Y - (float)lastMouse.Y;
                        renderWindow.View.RotateCamera(dx, dy);
                        lastMouse = newMouse;
                        UI.RaiseUpdateUIStatus2(dx, dy, -1d);
                        break;
                    }
                case OpenGLDesigner.MouseMode.PAN:
                    {
                        // Pan deltas are computed as doubles from the Vector2 positions and go to
                        // DoPan. DoPan also needs e so it can report the world position under the
                        // cursor.
                        double dx = newMouse.X - lastMouse.X;
                        double dy = newMouse.Y - lastMouse.Y;
                        this.DoPan(dx, dy, e);
                        lastMouse = newMouse;
                        break;
                    }
                case OpenGLDesigner.MouseMode.OFF:
                    // The view is redrawn only while a cursor or selection-window overlay is
                    // shown, because those overlays follow the mouse.
                    if (this.MouseDisplay || this.SelectionWindowDisplay)
                    {
                        renderWindow.Draw();
                    }
                    Vector3 screen = renderWindow.PixelLocationTo3D(e.X, e.Y);

                    if (PointPickSnapCoord)
                    {
                        // A NaN coordinate is replaced by 0 so the rounding below yields a number.
                        if (Double.IsNaN(screen.X) || Double.IsNaN(screen.Y))
                        {
                            screen.X = 0.0;
                            screen.Y = 0.0;
                        }

                        // Rounds to the nearest multiple of the spacing, with halves going away
                        // from zero: it adds half a step in the sign's direction, divides, and
                        // truncates toward zero. With spacing 1, 2.6 becomes 3.1, then 3; -2.6
                        // becomes -3.1, then -3. With spacing 0.25, 0.3 becomes 1.7, then 1, then
                        // 0.25. Math.Sign(0) is 0, so zero counts as positive.
                        double distX = PointPickSnapCoordSpacing / 2;
                        double directionX = (Math.Sign(screen.X) > -1) ? 1 : -1;
                        double directionY = (Math.Sign(screen.Y) > -1) ? 1 : -1;
                        // X
                        screen.X = (screen.X + (directionX * distX)) / PointPickSnapCoordSpacing;
                        screen.X = (int)screen.X * PointPickSnapCoordSpacing;

                        // Y
                        screen.Y = (screen.Y + (directionY * distX)) / PointPickSnapCoordSpacing;
                        screen.Y = (int)screen.Y * PointPickSnapCoordSpacing;

                    }

                    // Reports the coordinates, snapped when grid snap is on.
                    UpdateViewStatus(screen.X, screen.Y);
                    break;
            }
        }


        /// <summary>
        /// Zooms about the cursor pixel. A forward wheel step (Delta &gt; 0) passes -0.1 to Zoom
        /// and a backward step passes 0.1111. The status line then gets the cursor's pixel
        /// position, and the history timer is restarted.
        /// </summary>
        private void OpenGLCtl_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!active || IsRenderWindowValid() == false)
                return;
            HandleMouseWheel(e);

            Vector2 center = new Vector2(e.X, e.Y);

            float speed;
            if (e.Delta > 0)
                speed = -0.1f;
            else
                speed = 0.1111f;
            renderWindow.View.Zoom(speed, center);

            // Keeps the extents after the zoom in lastExtents.
            this.lastExtents = renderWindow.Extents;
            UpdateViewStatus(center.X, center.Y);
            StartLastViewTimer();
        }

        /// <summary>
        /// A middle-button double-click zooms to fit everything with animation. Every other button
        /// goes to the base designer's handler.
        /// </summary>
        private void HandleMouseDblClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)
            {
                ZoomAll_Animate();
            }
            else
            {
                base.HandleMouseDblClick(e);
            }
        }

        public bool IsOpenGLCtlValid()
        {
            if (OpenGLCtl != null && !OpenGLCtl.IsDisposed && !OpenGLCtl.Disposing)
                return true;
            return false;
        }
        /// <summary>
        /// Valid needs a live control, a created render window and the active flag. The mouse
        /// handlers check this before touching renderWindow.
        /// </summary>
        public bool IsRenderWindowValid()
        {
            if (IsOpenGLCtlValid() && renderWindow != null && active)
                return true;
            return false;
        }

        protected void UpdateViewStatus(double X, double Y)
        {
            UI.RaiseUpdateUIStatus2(X, Y, renderWindow.Extents);
        }

        /// <summary>
        /// Stops itself before acting, so each Start gives one ActivateOpenGLWindow call.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Stop();
            ActivateOpenGLWindow();
        }

        /// <summary>
        /// Stores this designer's camera and extents under its DesignerID, replacing any earlier
        /// entry. The active scene is recorded only when it is not Default; otherwise the
        /// CameraPosition is built without one.
        /// </summary>
        protected void SaveCamera()
        {
            if (renderWindow != null)
            {
                if (this.ViewManager != null && this.ViewManager.ActiveView != BaseDesigner.ViewModifier.Scenes.Default)
                {
                    SavedCameras[this.DesignerID] = new DesignerClasses.CameraPosition(renderWindow.View.Camera, renderWindow.Extents, this.ViewManager.ActiveView);
                }
                else
                {
                    SavedCameras[this.DesignerID] = new DesignerClasses.CameraPosition(renderWindow.View.Camera, renderWindow.Extents);
                }
            }
        }
        /// <summary>
        /// Clears highlights before panning, then reports the world position under the cursor after
        /// the view has moved. It restarts the history timer so the pan is recorded once it stops.
        /// </summary>
        internal void DoPan(double deltaX, double deltaY, MouseEventArgs e)
        {
            HiLiteClear();
            renderWindow.View.Pan(deltaX, deltaY);

            Vector3 screen = renderWindow.PixelLocationTo3D(e.X, e.Y);
            UpdateViewStatus(screen.X, screen.Y);
            StartLastViewTimer();
        }

        /// <summary>
        /// One-shot: it stops the timer, then pushes the current camera and extents onto lastView,
        /// which was created with a size of 10.
        /// </summary>
        private void lastViewTimer_Tick(object sender, EventArgs e)
        {
            if (lastViewTimer != null && renderWindow != null)
            {
                lastViewTimer.Stop();
                lastView.Push(new DesignerClasses.CameraPosition(renderWindow.View.Camera, renderWindow.Extents));
                System.Diagnostics.Debug.WriteLine("Push " + lastView.Count);
            }
        }

        /// <summary>
        /// Creates the timer and the history stack on the first call. Stop then Start restarts the
        /// 750 ms interval, so a burst of pan or zoom events leads to a single push 750 ms after
        /// the last one.
        /// </summary>
        protected void StartLastViewTimer()
        {
            if (lastViewTimer == null)
            {
                lastViewTimer = new System.Windows.Forms.Timer();
                lastViewTimer.Interval = 750;
                lastViewTimer.Tick += new EventHandler(lastViewTimer_Tick);
                lastView = new Common.DropOutStack<CameraPosition>(10);
            }
            lastViewTimer.Stop();
            lastViewTimer.Start();
        }

        /// <summary>
        /// Restores the camera and extents saved under this DesignerID and returns false when none
        /// are saved or there is no render window. If the saved scene is no longer visible in the
        /// UI, the stored entry is reset to Default before SetScene applies it.
        /// </summary>
        protected bool LoadCamera()
        {
            if (renderWindow != null && SavedCameras.ContainsKey(this.DesignerID))
            {
                renderWindow.View.Camera = SavedCameras[this.DesignerID].Camera;
                renderWindow.Extents = SavedCameras[this.DesignerID].Extents;

                if (this.ViewManager != null)
                {
                    if (this.ViewManager.SceneVisibleInUI(SavedCameras[this.DesignerID].View) == false)
                    {
                        SavedCameras[this.DesignerID].View = BaseDesigner.ViewModifier.Scenes.Default;
                    }

                    this.ViewManager.SetScene(SavedCameras[this.DesignerID].View, true);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies a given position without touching the scene. It returns false only for a null
        /// position; renderWindow is not checked here.
        /// </summary>
        internal bool LoadCamera(CameraPosition camera)
        {
            if (camera != null)
            {
                renderWindow.View.Camera = camera.Camera;
                renderWindow.Extents = camera.Extents;
                return true;
            }
            return false;
        }

        public RenderWindow RenderWindow
        {
            get { return renderWindow; }
        }
        #endregion
        /// <summary>
        /// Gets the current object snapping setting.
        /// </summary>
        public bool IsUsingSnap { get => this.LocalUseSnap; }

        /// <summary>
        /// Gives the centre container whatever bar width the left and right containers do not use,
        /// less 8 px. For example, a bar of 800 with containers of 200 and 300 leaves 292.
        /// </summary>
        private void ResizeHUD()
        {
            int contRight_w = contLeft.DisplayRectangle.Width + contRight.DisplayRectangle.Width;
            int w = bar1.Width - contRight_w - 8;
            this.contCenter.FixedSize = new Size(w, 0);

            this.NotificationBarHeight = this.bar1.Height;
        }

        /// <summary>
        /// The handler is detached while the list is refilled and the text set to "1", so setup
        /// does not run CmbSnapDistance_LostFocus. It is attached again at the end.
        /// </summary>
        private void SetGridSnap()
        {
            cmbSnapDistance.Items.Clear();
            cmbSnapDistance.SelectedIndexChanged -= CmbSnapDistance_SelectedIndexChanged;
            foreach (string str in new string[] { ".1", ".25", ".5", "1", "2", "5", "10" })
            {
                cmbSnapDistance.Items.Add(str);
            }
            cmbSnapDistance.ComboWidth = 45;
            cmbSnapDistance.DropDownWidth = 45;
            cmbSnapDistance.Text = "1";
            cmbSnapDistance.SelectedIndexChanged += CmbSnapDistance_SelectedIndexChanged;
        }

        #region Selection Filter HUD
        /// <summary>
        /// Adds up the width plus item spacing of each visible ButtonItem and skips other
        /// sub-items. Two visible 30 px buttons with spacing 4 give 68.
        /// </summary>
        private int containerSubItemWidth(ItemContainer container)
        {
            int result = 0;
            foreach (object o in container.SubItems)
            {
                ButtonItem b = o as ButtonItem;
                if (b != null && b.Visible)
                {
                    result += b.DisplayRectangle.Width;
                    result += container.ItemSpacing;
                }
            }
            return result;
        }

        /// <summary>
        /// contRight holds the filter buttons. While it is hidden, SetFilterBtns no longer writes
        /// UseSelectionFilters to the project.
        /// </summary>
        protected void HideSelectionFilters(bool visible)
        {
            contRight.Visible = visible;
        }
        /// <summary>
        /// Builds a new map on every call. SNAP_ADJ has no button here, so it is never checked,
        /// read or persisted through the HUD.
        /// </summary>
        private Dictionary<ObjectSnap, ButtonItem> SnapBinding()
        {
            return new System.Collections.Generic.Dictionary<ObjectSnap, ButtonItem>()
            {
                {ObjectSnap.SNAP_END, btnSnapEndpoint },
                {ObjectSnap.SNAP_MID, btnSnapMidpoint },
                {ObjectSnap.SNAP_INT, btnSnapIntersection },
                {ObjectSnap.SNAP_CEN, btnSnapCenter },
                {ObjectSnap.SNAP_PERP, btnSnapPerp },
                {ObjectSnap.SNAP_GRID, btnSnapGrid }
            };
        }

        /// <summary>
        /// Object-snap buttons are checked only when on is true and they are listed, and they are
        /// enabled exactly when on. The grid button follows the list alone and its Enabled state is
        /// left as is. UpdateOpenGLSnapSettings reads LocalUseSnap and LocalSnapSetting, not these
        /// arguments, so the flags match the buttons only once those fields are updated.
        /// </summary>
        protected void SetSnapBtns(ObjectSnap[] settings, bool on)
        {
            foreach (var kvp in SnapBinding())
            {
                if (kvp.Key != ObjectSnap.SNAP_GRID)
                {
                    // Only toggle if on
                    if (on && settings.Contains(kvp.Key))
                    {
                        kvp.Value.Checked = true;
                    }
                    else
                    {
                        kvp.Value.Checked = false;
                    }

                    kvp.Value.Enabled = on;
                }
                else
                {
                    if (settings.Contains(kvp.Key))
                        kvp.Value.Checked = true;
                    else
                        kvp.Value.Checked = false;
                }
            }
            this.btnSnapOnOff.Image = on ? toggleOn : toggleOff;

            // The on/off state is saved to the project only while its button is shown.
            if (this.btnSnapOnOff.Visible)
            {
                Project.Project.Instance.settings.UseObjectSnap = on;
            }

            UpdateOpenGLSnapSettings();
        }

        /// <summary>
        /// The order matters. The buttons are set first, then LocalUseSnap, so ReadSnapBtns (which
        /// depends on LocalUseSnap) sees the new state. The flags are then rebuilt from the
        /// refreshed fields.
        /// </summary>
        public void ForceSnapSettings(ObjectSnap[] settings, bool on)
        {
            SetSnapBtns(settings, on);
            LocalUseSnap = on;
            LocalSnapSetting = ReadSnapBtns();
            UpdateOpenGLSnapSettings();
        }

        /// <summary>
        /// Builds two lists. The first holds every checked button and is saved to the project while
        /// the on/off button is visible. The returned list holds only visible, checked buttons.
        /// Object snaps count only while LocalUseSnap is on; grid counts either way. With snap off
        /// and End and Grid checked, it returns only SNAP_GRID.
        /// </summary>
        internal ObjectSnap[] ReadSnapBtns()
        {
            var binding = SnapBinding();
            List<ObjectSnap> HUDSetting = new List<ObjectSnap>();
            List<ObjectSnap> UserSetting = new List<ObjectSnap>();

            foreach (var kvp in binding)
            {
                if (kvp.Key != ObjectSnap.SNAP_GRID && LocalUseSnap)
                {
                    if (kvp.Value.Checked) HUDSetting.Add(kvp.Key);
                    if (kvp.Value.Visible && kvp.Value.Checked)
                        UserSetting.Add(kvp.Key);
                }
                else if (kvp.Key == ObjectSnap.SNAP_GRID)
                {
                    if (kvp.Value.Checked) HUDSetting.Add(kvp.Key);
                    if (kvp.Value.Visible && kvp.Value.Checked)
                        UserSetting.Add(kvp.Key);
                }
            }

            if (this.btnSnapOnOff.Visible)
                Project.Project.Instance.settings.ObjectSnapSettings = HUDSetting.ToArray();

            return UserSetting.ToArray();
        }
        internal bool GetSnapOnOffSetting()
        {
            return Project.Project.Instance.settings.UseObjectSnap;
        }

        /// <summary>
        /// Prefers a checked sub-item of the grid button whose text parses; if several are checked,
        /// the last one wins. Otherwise it parses the combo text and clears the combo when the text
        /// is not a number or is not positive. It falls back to 1. For example, "2.5" gives 2.5 and
        /// "abc" gives 1.
        /// </summary>
        private double GetGridSnapIncrement()
        {
            double result = 0d;
            foreach (object o in btnSnapGrid.SubItems)
            {
                if (o is ButtonItem)
                {
                    ButtonItem b = (ButtonItem)o;
                    if (b.Checked)
                    {
                        // A failed TryParse sets result to 0, so the combo is tried next.
                        double.TryParse(b.Text, out result);
                    }
                }
            }
            if(result == 0d)
            {
                if(!double.TryParse(cmbSnapDistance.Text, out result))
                {
                    cmbSnapDistance.Text = "";
                }
                if(result <= 0d)
                {
                    cmbSnapDistance.Text = "";
                }
            }
            if(result > 0d)
            {
                return result;
            }
            return 1d;
        }

        /// <summary>
        /// A non-positive value is replaced by 1 so the increment is always positive. Sub-items
        /// before the first exact match are unchecked and the match is checked. The loop stops
        /// there, so items after the match keep their state.
        /// </summary>
        private void SetGridSnapIncrement(double val)
        {
            bool no_match = false;
            // Range
            if (val <= 0d)
            {
                val = 1d;
            }

            foreach (object o in btnSnapGrid.SubItems)
            {
                if (o is ButtonItem)
                {
                    ButtonItem b = (ButtonItem)o;

                    // double.Parse throws a FormatException if a sub-item's text is not a number.
                    // The comparison is exact, so 0.50 matches "0.5" but 0.499 matches nothing.
                    if (double.Parse(b.Text) == val)
                    {
                        b.Checked = true;
                        cmbSnapDistance.Text = "";
                        no_match = true;
                        break;
                    }
                    else
                    {
                        b.Checked = false;
                    }
                }
            }
            if (no_match == false)
            {
                cmbSnapDistance.Text = String.Format(" {0:#.##}", val);
            }
            // "0.##" keeps a leading zero and at most two decimals, so 0.5 shows as " 0.5" and 2
            // as " 2".
            cmbSnapDistance.Text = String.Format(" {0:0.##}", val);
            this.LocalGridSnapIncrement = val;
        }

        /// <summary>
        /// Reads the buttons and the increment into the local fields first, because
        /// UpdateOpenGLSnapSettings builds the flags from them.
        /// </summary>
        private void btnSnapSetting_Click(object sender, EventArgs e)
        {
            this.LocalSnapSetting = ReadSnapBtns();
            this.LocalGridSnapIncrement = GetGridSnapIncrement();
            UpdateOpenGLSnapSettings();
        }
        /// <summary>
        /// Clears every object-snap flag, then rebuilds them from LocalUseSnap and
        /// LocalSnapSetting. Grid coordinate snapping follows SNAP_GRID whether or not object snap
        /// is on.
        /// </summary>
        private void UpdateOpenGLSnapSettings()
        {
            this.PointPickSnapCritical = LocalUseSnap;
            this.PointPickSnapCoordSpacing = LocalGridSnapIncrement;
            this.PointPickSnapCenter = false;
            this.PointPickSnapEnd = false;
            this.PointPickSnapMiddle = false;
            this.PointPickSnapOnEntity = false;
            this.PointPickSnapQuadrant = false;
            this.PointPickSnapPerpendicular = false;
            this.PointPickSnapIntersection = false;
            this.PointPickSnapSmart = false;
            this.PointPickAdjacentProduct = false;

            bool flag = false;

            // While snapping is on, snapping onto entities is always enabled. Center also turns on
            // quadrant snapping.
            if (LocalUseSnap)
            {
                this.PointPickSnapOnEntity = true;
                foreach (var kvp in LocalSnapSetting)
                {
                    switch (kvp)
                    {
                        case ObjectSnap.SNAP_CEN:
                            flag = true;
                            this.PointPickSnapCenter = true;
                            this.PointPickSnapQuadrant = true;
                            break;
                        case ObjectSnap.SNAP_END:
                            flag = true;
                            this.PointPickSnapEnd = true;
                            break;
                        case ObjectSnap.SNAP_MID:
                            flag = true;
                            this.PointPickSnapMiddle = true;
                            break;
                        case ObjectSnap.SNAP_INT:
                            flag = true;
                            this.PointPickSnapIntersection = true;
                            break;
                        case ObjectSnap.SNAP_PERP:
                            flag = true;
                            this.PointPickSnapPerpendicular = true;
                            break;
                        case ObjectSnap.SNAP_ADJ:
                            flag = true;
                            this.PointPickAdjacentProduct = true;
                            break;
                    }
                }
                // If no object mode was listed, smart snapping is used. With snap on and only
                // SNAP_GRID set, OnEntity, Smart and Coord all end up true.
                if (!flag)
                {
                    this.PointPickSnapSmart = true;
                }
            }

            // LocalSnapSetting must not be null here, because Contains is called on it.
            this.PointPickSnapCoord = (LocalSnapSetting.Contains(ObjectSnap.SNAP_GRID)) ? true : false;
        }

        /// <summary>
        /// Toggles object snap and reapplies the stored mode list to the buttons. It then re-syncs
        /// the grid sub-items and combo with the current increment.
        /// </summary>
        private void btnSnapOnOff_Click(object sender, EventArgs e)
        {
            this.LocalUseSnap = !LocalUseSnap;
            this.PointPickSnapCritical = LocalUseSnap;
            this.SetSnapBtns(LocalSnapSetting, LocalUseSnap);
            this.SetGridSnapIncrement(this.LocalGridSnapIncrement);
        }

        /// <summary>
        /// The grid button is checked before the read, so SNAP_GRID is in LocalSnapSetting. The
        /// coordinate flags are set directly. The caption uses "#.##", so 0.5 shows as " .5".
        /// </summary>
        private void btnSnapGridSettingClick(object sender, EventArgs e)
        {
            btnSnapGrid.Checked = true;
            this.LocalGridSnapIncrement = GetGridSnapIncrement();
            this.LocalSnapSetting = ReadSnapBtns();

            this.PointPickSnapCoord = true;
            this.PointPickSnapCoordSpacing = LocalGridSnapIncrement;
            this.btnSnapGrid.Text = String.Format(" {0:#.##}", LocalGridSnapIncrement);
        }

        // Selection Filters
        private Dictionary<SelectionFilter, ButtonItem> FilterBinding()
        {
            return new System.Collections.Generic.Dictionary<SelectionFilter, ButtonItem>()
            {
                {SelectionFilter.PRODUCT, btnFilterProduct },
                {SelectionFilter.CONNECTOR, btnFilterConnection },
                {SelectionFilter.BACKGROUND, btnFilterBackground },
                {SelectionFilter.ROOMS, btnFilterRooms },
                {SelectionFilter.Images, btnFilterImage }
            };
        }
        public void SetSelectionFilter(bool on)
        {
            // ReadFilterBtns returns an empty array while the project has filters off, so the
            // stored filter list is used in that state.
            var setting = Project.Project.Instance.settings.UseSelectionFilters ? ReadFilterBtns() : Project.Project.Instance.settings.SelectionFilter;
            SetFilterBtns(setting, on);
        }
        /// <summary>
        /// When turning on, the current buttons are read if snap is already on; otherwise the
        /// remembered setting is used. When turning off, LocalUseSnap and LocalSnapSetting are kept
        /// for a later restore. The two flags are cleared after SetSnapBtns because its
        /// UpdateOpenGLSnapSettings call sets them again from the kept fields.
        /// </summary>
        public void SetObjectSnap(bool on)
        {
            if (on)
            {
                var setting = LocalUseSnap ? this.ReadSnapBtns() : this.LocalSnapSetting;
                ForceSnapSettings(setting, on);
            }
            else
            {
                SetSnapBtns(new ObjectSnap[0], false);
                this.PointPickSnapCritical = false;
                this.PointPickSnapCoord = false;
            }
        }

        /// <summary>
        /// Shows a toast and pulses each filter button once. Any exception from the toast or the
        /// pulses is discarded.
        /// </summary>
        public void PulseFilterUI()
        {
            int pulse = 1;
            try
            {
                UI.ShowToastNote("Select Filter prevented selection", true);
                this.btnFilterRooms.Pulse(pulse);
                this.btnFilterProduct.Pulse(pulse);
                this.btnFilterConnection.Pulse(pulse);
                this.btnFilterBackground.Pulse(pulse);
                this.btnFilterImage.Pulse(pulse);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Works like SetSnapBtns for filters: buttons are checked only when on is true and they
        /// are listed, and enabled exactly when on. It also records LocalSelectionFilter. The
        /// project flag is written only while the filter container is visible.
        /// </summary>
        private void SetFilterBtns(SelectionFilter[] settings, bool on)
        {
            foreach (var kvp in FilterBinding())
            {
                // Only toggle if on
                if (on && settings.Contains(kvp.Key))
                {
                    kvp.Value.Checked = true;
                }
                else
                {
                    kvp.Value.Checked = false;
                }

                kvp.Value.Enabled = on;
            }

            this.btnFilterOnOff.Image = on ? toggleOn : toggleOff;
            this.LocalSelectionFilter = on;

            if (this.contRight.Visible)
                Project.Project.Instance.settings.UseSelectionFilters = on;
        }

        /// <summary>
        /// Returns the checked filters only while the project has filters turned on. Otherwise the
        /// array is empty.
        /// </summary>
        private SelectionFilter[] ReadFilterBtns()
        {
            var binding = FilterBinding();

            List<SelectionFilter> UserSetting = new List<SelectionFilter>();

            if (Project.Project.Instance.settings.UseSelectionFilters)
            {
                foreach (var kvp in binding)
                {
                    if (kvp.Value.Checked)
                        UserSetting.Add(kvp.Key);
                }

                return UserSetting.ToArray();
            }

            return UserSetting.ToArray();
        }

        /// <summary>
        /// Saves the filter list on each filter button click. While filters are off, this stores an
        /// empty list.
        /// </summary>
        private void btnFilterSetting_Click(object sender, EventArgs e)
        {
            Project.Project.Instance.settings.SelectionFilter = ReadFilterBtns();
        }

        /// <summary>
        /// Flips the project flag and the local flag together, then redraws the buttons from the
        /// stored filter list rather than reading them.
        /// </summary>
        private void btnFilterOnOff_Click(object sender, EventArgs e)
        {
            this.LocalSelectionFilter = Project.Project.Instance.settings.UseSelectionFilters = !Project.Project.Instance.settings.UseSelectionFilters;
            this.SetFilterBtns(Project.Project.Instance.settings.SelectionFilter, Project.Project.Instance.settings.UseSelectionFilters);
        }
        #endregion

        private void BtnOrthoOnOff_Click(object sender, EventArgs e)
        {
            this.PointPickSnapOrtho = this.btnOrthoOnOff.Checked;
        }

        /// <summary>
        /// Applies GridSnap
        /// </summary>
        private void CmbSnapDistance_LostFocus(object sender, EventArgs e)
        {
            // Commits the combo value: it resolves the increment (falling back to 1) and shows it
            // with "#.##". It checks the grid button so the read includes SNAP_GRID, then stores
            // the increment and rebuilds the flags.
            double t = this.GetGridSnapIncrement();
            this.cmbSnapDistance.Text = String.Format(" {0:#.##}", t);
            this.btnSnapGrid.Checked = true;
            this.LocalSnapSetting = this.ReadSnapBtns();
            this.LocalGridSnapIncrement = t;

            this.UpdateOpenGLSnapSettings();
        }

        /// <summary>
        /// Calls the focused lost method
        /// </summary>
        private void CmbSnapDistance_SelectedIndexChanged(object sender, EventArgs e)
        {
            CmbSnapDistance_LostFocus(sender, e);
        }

        public override void ResetOriginalTextInTextEditCommand()
        {
            // Only a TextEdit command has text to reset; any other command is left alone.
            if (currentCommand is Commands.TextEdit)
            {
                ((Commands.TextEdit)currentCommand).ResetOriginalText();
            }
        }

        public void SetShowSyncChanges(bool show)
        {
            ShowSyncChanges = show;
        }

        /// <summary>
        /// Disposes the designer's components container before the base class disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
