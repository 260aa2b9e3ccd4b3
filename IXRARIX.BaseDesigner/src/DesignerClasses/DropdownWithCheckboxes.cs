/*
 * Shows a borderless, always-on-top popup list of checkable labels and reports every entry's
 * checked state when it closes. ShowDropdown builds one label per (text, checked, tag) tuple
 * through SetValues, which also fills two dictionaries keyed by list position: labels and
 * checkedValues. A click toggles an entry through ToggleDropdownLbl, which keeps the stored bool
 * and the label's check image in step and raises DropdownLabelCheckChanged only while EnableEvents
 * is true; the form stays open for more clicks. CheckAll, UncheckAll and ToggleCheckbox change
 * states from code with that event silenced. On deactivation DropdownClosed receives GetAllValues
 * and the form disposes itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.DesignerClasses {
    // <summary>
    // Allows user to check off items from a list of items.
    // </summary>
    public class DropdownWithCheckboxes : Form {
        /// <summary>
        /// Receives one (text, checked, tag) tuple per entry, in the same shape ShowDropdown
        /// accepts.
        /// </summary>
        public delegate void DropdownClosedHandler(List<Tuple<string, bool, object>> values);
        public event DropdownClosedHandler DropdownClosed;
        /// <summary>
        /// Raised for each toggle made while events are on, with the label's tag, text and new
        /// state.
        /// </summary>
        public delegate void DropdownLabelCheckChangedHandler(object tag, string text, bool newValue);
        public event DropdownLabelCheckChangedHandler DropdownLabelCheckChanged;

        public bool readOnly = false;
        /// <summary>
        /// Shared by every DropdownWithCheckboxes and separate from Dropdown's flag: true for about
        /// 10 ms after a deactivation close.
        /// </summary>
        static bool _RecentlyClosed = false;
        public static bool RecentlyClosed { get { return _RecentlyClosed; } }
        bool _EnableEvents = false;
        /// <summary>
        /// Adds or removes DropdownWithCheckboxes_Deactivate only on a real change, so it is never
        /// hooked twice. It also gates the label handlers and whether ToggleDropdownLbl raises
        /// DropdownLabelCheckChanged.
        /// </summary>
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }
            set {
                if (value && !_EnableEvents) {
                    _EnableEvents = true;
                    Deactivate += DropdownWithCheckboxes_Deactivate;
                } else if(!value && _EnableEvents) {
                    _EnableEvents = false;
                    Deactivate -= DropdownWithCheckboxes_Deactivate;
                }
            }
        }
        public int nodeHeight = 22;
        /// <summary>
        /// Both are keyed by an entry's position in the list given to SetValues, 0 to count minus
        /// 1, and are rebuilt on every call.
        /// </summary>
        Dictionary<int, DevComponents.DotNetBar.LabelX> labels;
        Dictionary<int, bool> checkedValues;
        System.Windows.Forms.Timer recentlyClosedTmr;
        int selectedLblIndex = -1;
        System.ComponentModel.IContainer components = null;
        FlowLayoutPanel flowMain;

        public DropdownWithCheckboxes() {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ShowInTaskbar = false;
            recentlyClosedTmr = new System.Windows.Forms.Timer();
            recentlyClosedTmr.Interval = 10;
            recentlyClosedTmr.Tick += recentlyClosedTmr_Tick;
            // These close handlers stay attached for the form's whole life, whatever EnableEvents
            // is; exceptions from this close are swallowed.
            Deactivate += (s, e) => {
                try {
                    Close();
                } catch { }
            };
            // Bounds and Cursor.Position are both screen coordinates for this top-level form, so a
            // press outside it closes the form.
            MouseDown += (s, e) => {
                if (!Bounds.Contains(Cursor.Position)) {
                    Close();
                }
            };
            // Only direct children are hooked, which here is flowMain; losing focus closes the
            // form unless the cursor is still over it.
            Load += (s, e) => {
                foreach (Control c in Controls) {
                    c.LostFocus += (s2, e2) => { if (!Bounds.Contains(Cursor.Position)) { Close(); } };
                }
            };
        }
        public int BorderThickness {
            get { return this.Padding.All; }
            set {
                if (value <= 0) {
                    this.Padding = new Padding(0);
                } else {
                    this.Padding = new Padding(value);
                }
            }
        }
        public Color BorderColor {
            get { return this.BackColor; }
            set { this.BackColor = value; }
        }
        public Color BackgroundColor {
            get { return flowMain.BackColor; }
            set { flowMain.BackColor = value; }
        }
        /// <summary>
        /// Returns a 19 by 20 transparent bitmap. When checked it draws a box whose edges stop one
        /// pixel short of each corner, in the dropdown border color, and a two-pixel-wide tick in
        /// the font color; unchecked it stays blank, so both states take the same space beside the
        /// text.
        /// </summary>
        public static Image GetCheckedImage(bool isChecked = true) {
            Bitmap bmp = new Bitmap(19, 20);
            using (Graphics gfx = Graphics.FromImage(bmp)) {
                gfx.Clear(Color.Transparent);
                if (isChecked) {
                    Pen pen = new Pen(IXRARIX.Project.Project.Instance.settings.ComboDropdownFormBorderColor);
                    gfx.DrawLine(pen, new Point(0, 1), new Point(0, 18));
                    gfx.DrawLine(pen, new Point(1, 0), new Point(17, 0));
                    gfx.DrawLine(pen, new Point(18, 1), new Point(18, 18));
                    gfx.DrawLine(pen, new Point(1, 19), new Point(17, 19));
                    pen.Dispose();
                    pen = new Pen(IXRARIX.Project.Project.Instance.settings.FontColor);
                    gfx.DrawLine(pen, new Point(6, 10), new Point(8, 12));
                    gfx.DrawLine(pen, new Point(7, 10), new Point(9, 12));
                    gfx.DrawLine(pen, new Point(9, 11), new Point(12, 8));
                    gfx.DrawLine(pen, new Point(10, 11), new Point(13, 8));
                    pen.Dispose();
                }
            }
            return bmp;
        }
        /// <summary>
        /// Draws a downward arrow of 5, 3 and 1 pixels centred on the bitmap, or returns null below
        /// 5 by 3. Odd sizes round up before halving: widths 9 and 10 both give cx 4, heights 7 and
        /// 8 both give cy 5, so the rows sit at y 3, 4 and 5. Width 5 gives cx 2, so the top row
        /// spans x 0 to 4.
        /// </summary>
        public static Image GetDropdownImage(int width, int height, Color color) {
            if (width >= 5 && height >= 3) {
                int cx = (int)(((double)width + (width % 2)) / 2.0) - 1;
                int cy = (int)(((double)height + (height % 2)) / 2.0) + 1;
                Bitmap bmp = new Bitmap(width, height);
                using (Graphics gfx = Graphics.FromImage(bmp)) {
                    gfx.Clear(Color.Transparent);
                    Pen pen = new Pen(color);
                    // arrow:
                    //   *****
                    //    ***
                    //     *
                    gfx.DrawLine(pen, new Point(cx, cy), new Point(cx, cy - 2));
                    gfx.DrawLine(pen, new Point(cx - 1, cy - 1), new Point(cx + 1, cy - 1));
                    gfx.DrawLine(pen, new Point(cx - 2, cy - 2), new Point(cx + 2, cy - 2));
                    pen.Dispose();
                }
                return bmp;
            }
            return null;
        }
        void recentlyClosedTmr_Tick(object sender, EventArgs e) {
            recentlyClosedTmr.Stop();
            _RecentlyClosed = false;
        }
        /// <summary>
        /// EnableEvents goes false first so this handler unhooks itself; DropdownClosed then gets
        /// the final states, read after Close and before Dispose.
        /// </summary>
        void DropdownWithCheckboxes_Deactivate(object sender, EventArgs e) {
            EnableEvents = false;
            _RecentlyClosed = true;
            recentlyClosedTmr.Start();
            this.Close();
            DropdownClosed?.Invoke(GetAllValues());
            this.Dispose();
        }

        private void DropdownLbl_MouseEnter(object sender, EventArgs e) {
            if (!EnableEvents) {
                return;
            }
            DevComponents.DotNetBar.LabelX lbl = sender as DevComponents.DotNetBar.LabelX;
            if (lbl != null) {
                SelectLabel(lbl);
            }
        }
        /// <summary>
        /// Unlike Dropdown, a click only toggles the entry and leaves the form open.
        /// </summary>
        private void DropdownLbl_MouseUp(object sender, MouseEventArgs e) {
            if (!EnableEvents) {
                return;
            }
            ToggleDropdownLbl(sender as DevComponents.DotNetBar.LabelX);
        }

        /// <summary>
        /// Checks off all of the dropdown items. (Does nothing if visual elements are null.)
        /// </summary>
        public void CheckAll() {
            if (flowMain == null || checkedValues == null) {
                return;
            }
            // Events are off during the loop so ToggleDropdownLbl raises no
            // DropdownLabelCheckChanged and the Deactivate handler is unhooked; the earlier value
            // is restored afterwards. UncheckAll works the same way.
            bool prev = EnableEvents;
            EnableEvents = false;
            foreach (Control ctrl in flowMain.Controls) {
                DevComponents.DotNetBar.LabelX lbl = ctrl as DevComponents.DotNetBar.LabelX;
                if (lbl != null) {
                    int idx = GetDropdownIndex(lbl);
                    if (checkedValues.ContainsKey(idx) && !checkedValues[idx]) {
                        ToggleDropdownLbl(lbl);
                    }
                }
            }
            EnableEvents = prev;
        }
        /// <summary>
        /// Unchecks all of the dropdown items. (Does nothing if visual elements are null.)
        /// </summary>
        public void UncheckAll() {
            if (flowMain == null || checkedValues == null) {
                return;
            }
            bool prev = EnableEvents;
            EnableEvents = false;
            foreach (Control ctrl in flowMain.Controls) {
                DevComponents.DotNetBar.LabelX lbl = ctrl as DevComponents.DotNetBar.LabelX;
                if (lbl != null) {
                    int idx = GetDropdownIndex(lbl);
                    if (checkedValues.ContainsKey(idx) && checkedValues[idx]) {
                        ToggleDropdownLbl(lbl);
                    }
                }
            }
            EnableEvents = prev;
        }
        /// <summary>
        /// Checks/Unchecks the checkbox at the specified index. (Does nothing if visual elements are null.)
        /// </summary>
        public void ToggleCheckbox(int index) {
            // The index is the entry's position in the last list passed to ShowDropdown; an
            // unknown index does nothing.
            DevComponents.DotNetBar.LabelX lbl = GetDropdownLabel(index);
            if (lbl != null) {
                bool prev = EnableEvents;
                EnableEvents = false;
                ToggleDropdownLbl(lbl);
                EnableEvents = prev;
            }
        }

        /// <summary>
        /// Displays the dropdown on the screen.
        /// </summary>
        public void ShowDropdown(int x, int y, int width, int height, List<Tuple<string, bool, object>> values) {
            // Sizing matches Dropdown.ShowDropdown: each side is at least twice the border plus
            // one, and labels span the inner width.
            SetValues(values);
            int w = width;
            if (BorderThickness + BorderThickness >= width) {
                w = BorderThickness + BorderThickness + 1;
            }
            int h = height;
            if (BorderThickness + BorderThickness >= height) {
                h = BorderThickness + BorderThickness + 1;
            }
            Size = new Size(w, h);
            this.MinimumSize = new Size(w, h);
            this.MaximumSize = new Size(w, h);
            foreach(Control ctrl in flowMain.Controls) {
                if (ctrl is Control) {
                    int labelw = w - BorderThickness - BorderThickness;
                    // When the list scrolls vertically, labels lose 20 pixels for the scrollbar
                    // but never go below 16: with w 120 and border 1, 118 becomes 98; with w 30,
                    // 28 would become 8 and is raised to 16.
                    if (flowMain.VerticalScroll.Visible) { // see if there is scrolling in labels
                        labelw -= 20; // if so, make labels narrower
                        if (labelw < 16) {
                            labelw = 16;
                        }
                    }
                    ctrl.Size = new System.Drawing.Size(labelw, nodeHeight);
                }
            }
            this.HScroll = false;
            flowMain.HorizontalScroll.Visible = false;
            // These settings colors replace any BorderColor or BackgroundColor set before this
            // call.
            BackColor = IXRARIX.Project.Project.Instance.settings.ComboSelectedBorderColor;
            flowMain.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
            Location = new Point(x, y);
            EnableEvents = true;
            // Show, BringToFront and Focus put the form in front with focus, so a later switch
            // elsewhere deactivates it and runs the close handlers.
            Show();
            BringToFront();
            Focus();
        }
        /// <summary>
        /// Each tuple is (text, checked, tag), which differs from Dropdown's order. Old labels are
        /// unhooked and disposed, and both dictionaries are replaced even for a null list. Each new
        /// label gets key i, its list position. With readOnly set, labels get no mouse handlers, so
        /// the user cannot toggle them, though CheckAll and the other methods still can.
        /// </summary>
        void SetValues(List<Tuple<string, bool, object>> values) {
            foreach (Control ctrl in flowMain.Controls) {
                if (ctrl is Control) {
                    DevComponents.DotNetBar.LabelX lbl = ctrl as DevComponents.DotNetBar.LabelX;
                    if (lbl != null && !readOnly) {
                        lbl.MouseEnter -= DropdownLbl_MouseEnter;
                        lbl.MouseUp -= DropdownLbl_MouseUp;
                    }
                    ctrl.Dispose();
                }
            }
            flowMain.Controls.Clear();
            labels = new Dictionary<int, DevComponents.DotNetBar.LabelX>();
            checkedValues = new Dictionary<int, bool>();
            if (values == null) {
                return;
            }
            int i = 0;
            foreach (Tuple<string, bool, object> tuple in values) {
                DevComponents.DotNetBar.LabelX lbl = new DevComponents.DotNetBar.LabelX();
                lbl.Text = tuple.Item1 ?? "";
                lbl.Tag = tuple.Item3;
                lbl.AutoSize = false;
                lbl.Margin = new Padding(0);
                lbl.Size = new System.Drawing.Size(10, nodeHeight);
                lbl.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                lbl.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                lbl.BackgroundStyle.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                lbl.BackgroundStyle.BackColor2 = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                lbl.Image = GetCheckedImage(tuple.Item2);
                if (!readOnly) {
                    lbl.MouseEnter += DropdownLbl_MouseEnter;
                    lbl.MouseUp += DropdownLbl_MouseUp;
                }
                flowMain.Controls.Add(lbl);
                labels.Add(i, lbl);
                checkedValues.Add(i, tuple.Item2);
                i++;
            }
        }
        /// <summary>
        /// Builds one tuple per key present in both dictionaries, with text and tag from the label
        /// and the state from checkedValues; returns an empty list before SetValues has run.
        /// </summary>
        public List<Tuple<string, bool, object>> GetAllValues() {
            List<Tuple<string, bool, object>> returnList = new List<Tuple<string, bool, object>>();
            if (labels != null && checkedValues != null) {
                foreach (int key in labels.Keys) {
                    if (labels[key] != null && checkedValues.ContainsKey(key)) {
                        returnList.Add(new Tuple<string, bool, object>(labels[key].Text, checkedValues[key], labels[key].Tag));
                    }
                }
            }
            return returnList;
        }
        /// <summary>
        /// Finds a label's key by reference with a linear scan; returns -1 for null, an unknown
        /// label, or no list yet.
        /// </summary>
        int GetDropdownIndex(DevComponents.DotNetBar.LabelX lbl) {
            if (lbl == null || labels == null) {
                return -1;
            }
            foreach (int key in labels.Keys) {
                if (labels[key] == lbl) {
                    return key;
                }
            }
            return -1;
        }
        DevComponents.DotNetBar.LabelX GetDropdownLabel(int index) {
            if (labels == null || !labels.ContainsKey(index)) {
                return null;
            }
            return labels[index];
        }
        /// <summary>
        /// Returns silently if the label has no key or stored state. The event fires only while
        /// EnableEvents is true, so toggles made with events turned off stay silent, and so do any
        /// before ShowDropdown.
        /// </summary>
        void ToggleDropdownLbl(DevComponents.DotNetBar.LabelX lbl) {
            int index = GetDropdownIndex(lbl);
            if (index < 0) {
                return;
            }
            if (checkedValues == null) {
                return;
            }
            if (!checkedValues.ContainsKey(index)) {
                return;
            }
            if (checkedValues[index]) {
                checkedValues[index] = false;
                lbl.Image = GetCheckedImage(false);
                if (EnableEvents) {
                    DropdownLabelCheckChanged?.Invoke(lbl.Tag, lbl.Text, false);
                }
            } else {
                checkedValues[index] = true;
                lbl.Image = GetCheckedImage(true);
                if (EnableEvents) {
                    DropdownLabelCheckChanged?.Invoke(lbl.Tag, lbl.Text, true);
                }
            }
        }

        /// <summary>
        /// Resets selectedLblIndex to -1 on every path, and restyles the old label only when the
        /// index is below flowMain's control count.
        /// </summary>
        void DeselectOldLabel() {
            if (selectedLblIndex < 0 || flowMain == null) {
                selectedLblIndex = -1;
                return;
            }
            if (selectedLblIndex >= flowMain.Controls.Count) {
                selectedLblIndex = -1;
                return;
            }
            ChangeLblToUnselectedAppearance(GetDropdownLabel(selectedLblIndex));
            selectedLblIndex = -1;
        }
        /// <summary>
        /// A failed lookup leaves selectedLblIndex at -1 and nothing highlighted.
        /// </summary>
        void SelectLabel(DevComponents.DotNetBar.LabelX lbl) {
            DeselectOldLabel();
            if (flowMain == null) {
                return;
            }
            selectedLblIndex = GetDropdownIndex(lbl);
            if (selectedLblIndex < 0) {
                return;
            }
            ChangeLblToSelectedAppearance(GetDropdownLabel(selectedLblIndex));
        }
        void ChangeLblToUnselectedAppearance(DevComponents.DotNetBar.LabelX lbl) {
            if (lbl != null) {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.None;
                lbl.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                lbl.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
            }
        }
        /// <summary>
        /// Besides the colors Dropdown uses, this also sets the background style's border color.
        /// </summary>
        void ChangeLblToSelectedAppearance(DevComponents.DotNetBar.LabelX lbl) {
            if (lbl != null) {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
                lbl.BackColor = IXRARIX.Project.Project.Instance.settings.ComboSelectedBackColor;
                lbl.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                lbl.BackgroundStyle.BorderColor = IXRARIX.Project.Project.Instance.settings.ComboSelectedBorderColor;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// flowMain fills the form inside a 1-pixel padding that serves as the border; the
        /// constructor and ShowDropdown override several of these values.
        /// </summary>
        private void InitializeComponent() {
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowMain
            // 
            this.flowMain.AutoScroll = true;
            this.flowMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.Location = new System.Drawing.Point(1, 1);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(798, 448);
            this.flowMain.TabIndex = 0;
            this.flowMain.WrapContents = false;
            // 
            // DropdownWithCheckboxes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.flowMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DropdownWithCheckboxes";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DropdownWithCheckboxes";
            this.ResumeLayout(false);
        }
    }
}
