/*
 * Shows a borderless, taskbar-less popup list of labels at a given screen position and reports the
 * label the user releases the mouse on. ShowDropdown fills the list from (text, tag, image)
 * tuples, sizes the form and its labels, then turns on EnableEvents, which hooks Deactivate.
 * Hovering highlights one label at a time through selectedLabel. A mouse-up raises DropdownClosed
 * with that label's text and tag; losing activation raises it with two nulls. Either way the form
 * closes and disposes itself, so an instance is not reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.DesignerClasses {
    public class Dropdown : Form {
        public delegate void DropdownClosedHandler(string text, Object clickedItemTag);
        public event DropdownClosedHandler DropdownClosed;

        public bool readOnly = false;
        /// <summary>
        /// Shared by every Dropdown: set when one closes by deactivation and cleared about 10 ms
        /// later by recentlyClosedTmr, so other code can tell that a dropdown was just dismissed.
        /// </summary>
        static bool _RecentlyClosed = false;
        public static bool RecentlyClosed { get { return _RecentlyClosed; } }
        bool _EnableEvents = false;
        /// <summary>
        /// Only a real change of value adds or removes Dropdown_Deactivate, so it is never hooked
        /// twice; the label handlers also ignore input while this is false.
        /// </summary>
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }
            set {
                if (value && !_EnableEvents) {
                    _EnableEvents = true;
                    Deactivate += Dropdown_Deactivate;
                } else if (!value && _EnableEvents) {
                    _EnableEvents = false;
                    Deactivate -= Dropdown_Deactivate;
                }
            }
        }
        public int nodeHeight = 22;
        System.Windows.Forms.Timer recentlyClosedTmr;
        DevComponents.DotNetBar.LabelX selectedLabel;
        System.ComponentModel.IContainer components = null;
        FlowLayoutPanel flowMain;
        public Dropdown() {
            InitializeComponent();
            recentlyClosedTmr = new System.Windows.Forms.Timer();
            recentlyClosedTmr.Interval = 10;
            recentlyClosedTmr.Tick += recentlyClosedTmr_Tick;
        }
        /// <summary>
        /// flowMain fills the client area inside this padding, so the padding is the visible border
        /// and BorderColor, the form background, shows through it. Zero or negative gives no
        /// border.
        /// </summary>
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
        void recentlyClosedTmr_Tick(object sender, EventArgs e) {
            recentlyClosedTmr.Stop();
            _RecentlyClosed = false;
        }
        /// <summary>
        /// EnableEvents goes false first so this handler is unhooked before Close; null text and
        /// tag tell subscribers nothing was chosen.
        /// </summary>
        void Dropdown_Deactivate(object sender, EventArgs e) {
            EnableEvents = false;
            _RecentlyClosed = true;
            recentlyClosedTmr.Start();
            this.Close();
            DropdownClosed?.Invoke(null, null);
            selectedLabel = null;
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
        /// Turning EnableEvents off before Close unhooks Dropdown_Deactivate, so any deactivation
        /// during the close cannot raise DropdownClosed a second time with nulls.
        /// </summary>
        private void DropdownLbl_MouseUp(object sender, MouseEventArgs e) {
            if (!EnableEvents) {
                return;
            }
            EnableEvents = false;
            string text = null;
            object tag = null;
            DevComponents.DotNetBar.LabelX lbl = sender as DevComponents.DotNetBar.LabelX;
            if (lbl != null) {
                text = lbl.Text;
                tag = lbl.Tag;
            }
            DropdownClosed?.Invoke(text, tag);
            selectedLabel = null;
            this.Close();
            this.Dispose();
        }


        /// <summary>
        /// Displays the dropdown on the screen.
        /// </summary>
        public void ShowDropdown(int x, int y, int width, int height, List<Tuple<string, object, Image>> values) {
            SetValues(values);
            int w = width;
            // Keeps at least one pixel inside the border on each axis: with BorderThickness 1 and
            // width 2, 2 >= 2, so w becomes 3 and labels get 1 pixel of width.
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
            foreach (Control ctrl in flowMain.Controls) {
                if (ctrl is Control) {
                    ctrl.Size = new System.Drawing.Size(w - BorderThickness - BorderThickness, nodeHeight);
                }
            }

            Location = new Point(x, y);
            // Events are enabled only now, so Deactivate is hooked just before the form appears.
            EnableEvents = true;
            Show();
        }
        /// <summary>
        /// Each tuple is (text, tag, image), and null text shows as empty. Old labels are unhooked
        /// and disposed first; a null list leaves the dropdown empty. With readOnly set, labels get
        /// no mouse handlers, so nothing highlights or can be picked and only deactivation closes
        /// the form.
        /// </summary>
        void SetValues(List<Tuple<string, object, Image>> values) {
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
            if (values == null) {
                return;
            }
            foreach (Tuple<string, object, Image> tuple in values) {
                DevComponents.DotNetBar.LabelX lbl = new DevComponents.DotNetBar.LabelX();
                lbl.Text = tuple.Item1 ?? "";
                lbl.Tag = tuple.Item2;
                lbl.AutoSize = false;
                lbl.Margin = new Padding(0);
                lbl.Size = new System.Drawing.Size(10, nodeHeight);
                lbl.BackColor = Color.Transparent;
                lbl.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                lbl.Image = tuple.Item3;
                if (!readOnly) {
                    lbl.MouseEnter += DropdownLbl_MouseEnter;
                    lbl.MouseUp += DropdownLbl_MouseUp;
                }
                flowMain.Controls.Add(lbl);
            }
        }

        void DeselectOldLabel() {
            ChangeLblToUnselectedAppearance(selectedLabel);
            selectedLabel = null;
        }
        /// <summary>
        /// The old highlight is cleared before the new one is applied, so at most one label looks
        /// selected.
        /// </summary>
        void SelectLabel(DevComponents.DotNetBar.LabelX lbl) {
            DeselectOldLabel();
            if (flowMain == null || lbl == null) {
                return;
            }
            selectedLabel = lbl;
            ChangeLblToSelectedAppearance(lbl);
        }
        void ChangeLblToUnselectedAppearance(DevComponents.DotNetBar.LabelX lbl) {
            if (lbl != null) {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.None;
                lbl.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
            }
        }
        void ChangeLblToSelectedAppearance(DevComponents.DotNetBar.LabelX lbl) {
            if (lbl != null) {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
                lbl.BackColor = IXRARIX.Project.Project.Instance.settings.ComboSelectedBackColor;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowMain
            // 
            this.flowMain.AutoScroll = true;
            this.flowMain.BackColor = System.Drawing.SystemColors.Control;
            this.flowMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.Location = new System.Drawing.Point(1, 1);
            this.flowMain.Margin = new System.Windows.Forms.Padding(0);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(798, 448);
            this.flowMain.TabIndex = 0;
            this.flowMain.WrapContents = false;
            // 
            // Dropdown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Blue;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ControlBox = false;
            this.Controls.Add(this.flowMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Dropdown";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DropdownWithCheckboxes";
            this.ResumeLayout(false);
        }
    }
}
