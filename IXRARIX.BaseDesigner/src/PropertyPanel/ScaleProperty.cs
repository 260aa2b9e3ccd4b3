/*
 * Edits a scale property in the property panel through a "To Scale" check box and two combo boxes
 * read as "to size = from size". RenderPropertyValue loads a ScaleEntry into the controls while
 * handlers are unwired and isUpdating is set. A user change in either combo or the check box sets
 * ValueChanged and calls HasPropertyChanges, which builds a new ScaleEntry from the controls' text
 * and passes it to SaveToSelectedObjects. The EnableEvents property attaches and detaches the
 * handlers, and code that changes controls itself saves and restores its previous value. The combo
 * lists depend on whether the project units are imperial.
 */
using IXRARIX.Common.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class ScaleProperty : BaseProperty
    {
        /// <summary>
        /// Records whether the handlers are attached, so the EnableEvents setter never adds or
        /// removes them twice.
        /// </summary>
        private bool _EnableEvents;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboTo;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkUseScale;
        private DevComponents.DotNetBar.LabelX lblEquals;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboFrom;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Immutable scale value. When UseScale is false the stored strings are forced to the
        /// defaults, and equality ignores them.
        /// </summary>
        public struct ScaleEntry
        {
            private readonly bool _UseScale;
            private readonly string _FromScale;
            private readonly string _ToScale;

            /// <summary>
            /// Blank or whitespace values fall back to defaults only when the scale is used. For
            /// example, ScaleEntry(true, "", "1/4\"") gives FromScale "1'" and ToScale "1/4\"".
            /// ScaleEntry(false, "5", "2") stores "1'" and "1/8\"".
            /// </summary>
            public ScaleEntry(bool useScale, string fromScale, string toScale)
            {
                if (useScale)
                {
                    _UseScale = true;
                    _FromScale = string.IsNullOrWhiteSpace(fromScale) ? "1'" : fromScale;
                    _ToScale = string.IsNullOrWhiteSpace(toScale) ? "1/8\"" : toScale;
                }
                else
                {
                    _UseScale = false;
                    _FromScale = "1'";
                    _ToScale = "1/8\"";
                }
            }

            public bool UseScale => _UseScale;
            public string FromScale => _FromScale;
            public string ToScale => _ToScale;

            public override bool Equals(object obj)
            {
                // Any object that is not a ScaleEntry, including null, is unequal; otherwise the
                // == operator decides.
                return obj is ScaleEntry entry && this == (ScaleEntry)obj;
            }

            public override int GetHashCode()
            {
                // Null strings, as in a default-initialized struct, are hashed as empty strings.
                return Tuple.Create(_UseScale, FromScale ?? "", ToScale ?? "").GetHashCode();
            }

            public static bool operator ==(ScaleEntry x, ScaleEntry y)
            {
                // The flag is compared first; two no-scale entries are equal whatever text they
                // hold, and two scaled entries must match on both strings.
                if (x.UseScale != y.UseScale)
                    return false;
                else if (!x.UseScale) //we don't care about the values since they are no scale
                    return true;
                else
                    return x.ToScale == y.ToScale && x.FromScale == y.FromScale;
            }

            public static bool operator !=(ScaleEntry x, ScaleEntry y)
            {
                return !(x == y);
            }

            /// <summary>
            /// The "to" size comes first, so an entry built with from "1'" and to "1/8\"" prints as
            /// 1/8" = 1'.
            /// </summary>
            public override string ToString()
            {
                if (!UseScale)
                    return "No Scale";

                return $"{ToScale} = {FromScale}";
            }
        }

        public ScaleProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Events are wired last, so theming, labeling and filling the combos run without
        /// triggering the change handlers. All three controls stay disabled when the property is
        /// read-only.
        /// </summary>
        public ScaleProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            IXRARIX.Project.Project.Instance.settings.ThemeControl(cmboTo);
            IXRARIX.Project.Project.Instance.settings.ThemeControl(cmboFrom);

            ApplyLabel(MyProperty.Name);
            InitializeCombos();

            chkUseScale.Enabled = false;
            cmboTo.Enabled = false;
            cmboFrom.Enabled = false;
            if (!MyProperty.ReadOnly)
            {
                chkUseScale.Enabled = true;
                cmboTo.Enabled = true;
                cmboFrom.Enabled = true;
            }

            EnableEvents = true;
        }

        /// <summary>
        /// Adding or removing handlers only happens on a real change of state, so setting the same
        /// value twice has no effect.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    //wire events
                    cmboTo.SelectedIndexChanged += ComboBoxEx1_SelectedIndexChanged;
                    cmboTo.KeyDown += ComboBoxEx1_KeyDown;
                    cmboFrom.SelectedIndexChanged += ComboBoxEx1_SelectedIndexChanged;
                    cmboFrom.KeyDown += ComboBoxEx1_KeyDown;
                    chkUseScale.CheckValueChanged += chkUseScale_CheckValueChanged;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    // unwire events
                    cmboTo.SelectedIndexChanged -= ComboBoxEx1_SelectedIndexChanged;
                    cmboTo.KeyDown -= ComboBoxEx1_KeyDown;
                    cmboFrom.SelectedIndexChanged -= ComboBoxEx1_SelectedIndexChanged;
                    cmboFrom.KeyDown -= ComboBoxEx1_KeyDown;
                    chkUseScale.CheckValueChanged -= chkUseScale_CheckValueChanged;
                }
            }
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            // The caller's event state is restored at the end rather than forced on, so nested
            // calls keep their own state.
            bool prevVal = EnableEvents;
            //turn off events so the control does not take ownership and move the property
            EnableEvents = false;

            base.RenderPropertyValue(value, allSelectionsTheSame);

            // The handlers also check isUpdating, so a change made here is never treated as a user
            // edit.
            isUpdating = true;

            //update scale
            chkUseScale.Enabled = false;
            // Everything starts disabled, and each branch re-enables only what applies; a mixed
            // selection leaves all three disabled.
            cmboTo.Enabled = false;
            cmboFrom.Enabled = false;

            if (allSelectionsTheSame)
            {
                if (value is ScaleEntry)
                {
                    var scale = (ScaleEntry)value;

                    if (scale.UseScale)
                    {
                        //allow user to change the scale
                        cmboTo.Enabled = !MyProperty.ReadOnly;
                        cmboFrom.Enabled = !MyProperty.ReadOnly;
                        chkUseScale.Enabled = !MyProperty.ReadOnly;

                        // The combos are switched back to DropDownList, which undoes the DropDown
                        // style a mixed selection sets.
                        cmboTo.DropDownStyle = ComboBoxStyle.DropDownList;
                        cmboFrom.DropDownStyle = ComboBoxStyle.DropDownList;
                        cmboTo.Update();
                        cmboFrom.Update();

                        //update values
                        chkUseScale.Checked = true;

                        //pick right scale in **To** combo
                        bool itemSelected = false;
                        // Items are matched by display text, which carries the unit mark, e.g.
                        // "1/4\"" and not "1/4".
                        foreach (var item in cmboTo.Items)
                        {
                            var entry = item as ComboboxItem;
                            if (entry != null && entry.Text == scale.ToScale)
                            {
                                cmboTo.SelectedItem = entry;
                                itemSelected = true;
                                break;
                            }
                        }
                        // If the stored text matches no item, "1/8\"" is chosen. Metric items have
                        // no such text, so in metric mode the selection stays as it was.
                        if (!itemSelected)//default item
                        {
                            foreach (var item in cmboTo.Items)
                            {
                                var entry = item as ComboboxItem;
                                if (entry != null && entry.Text == "1/8\"")
                                {
                                    cmboTo.SelectedItem = entry;
                                    break;
                                }
                            }
                        }

                        //pick right scale in **From** combo
                        itemSelected = false;
                        foreach (var item in cmboFrom.Items)
                        {
                            var entry = item as ComboboxItem;
                            if (entry != null && entry.Text == scale.FromScale)
                            {
                                cmboFrom.SelectedItem = entry;
                                itemSelected = true;
                                break;
                            }
                        }
                        if (!itemSelected)//default item
                        {
                            foreach (var item in cmboFrom.Items)
                            {
                                var entry = item as ComboboxItem;
                                if (entry != null && entry.Text == "1'")
                                {
                                    cmboFrom.SelectedItem = entry;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        //if the object is the same in the selection and the object has no scale
                        //We need to allow the user to change it to have a scale, and then if the scale is changed it will need to be updated across all other objects selected
                        chkUseScale.Enabled = !MyProperty.ReadOnly;
                        chkUseScale.Checked = false;

                        // Defaults are filled only when nothing is selected, so a previous choice
                        // survives and is ready if the user ticks the box.
                        if (cmboTo.SelectedItem == null)
                        {
                            foreach (var item in cmboTo.Items)
                            {
                                var entry = item as ComboboxItem;
                                if (entry != null && entry.Text == "1/8\"")
                                {
                                    cmboTo.SelectedItem = entry;
                                    break;
                                }
                            }
                        }
                        if (cmboFrom.SelectedItem == null)
                        {
                            foreach (var item in cmboFrom.Items)
                            {
                                var entry = item as ComboboxItem;
                                if (entry != null && entry.Text == "1'")
                                {
                                    cmboFrom.SelectedItem = entry;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    //if the object is the same in the selection and the object has no scale
                    chkUseScale.Checked = false;
                    //default both out not needed, because user would have to change to values to get them to update anyway
                }
            }
            else
            {
                // For a mixed selection the check box is cleared. The combos become DropDown so
                // they can show placeholder text that is not one of their items.
                chkUseScale.Checked = false;

                //combo
                string MULTI_VAL_TEXT = "[...]";
                cmboTo.DropDownStyle = ComboBoxStyle.DropDown;
                cmboTo.Update();
                cmboTo.Text = MULTI_VAL_TEXT;

                //from
                cmboFrom.DropDownStyle = ComboBoxStyle.DropDown;
                cmboFrom.Update();
                cmboFrom.Text = MULTI_VAL_TEXT;
            }

            // Rendering leaves nothing pending, so HasPropertyChanges will not save the value that
            // was just loaded.
            ValueChanged = false;

            isUpdating = false;

            //put back the settings that we changed
            EnableEvents = prevVal;
        }

        /// <summary>
        /// Only the "to" combo is repositioned and resized to fit the label width; rightPadding
        /// comes from the base class.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            cmboTo.Location = new System.Drawing.Point(lblWidth, cmboTo.Location.Y);
            cmboTo.Width = this.Width - lblWidth - rightPadding;
        }

        #region Private

        /// <summary>
        /// Each item has a display text with a unit mark and a bare value. For example, imperial
        /// gives text "1/8\"" with value "1/8", and text "10'" with value "10". Metric gives a
        /// single "to" item "1" and "from" items 5 to 5000 with no marks. Saved entries use the
        /// display text.
        /// </summary>
        private void InitializeCombos()
        {
            cmboTo.Items.Clear();
            cmboFrom.Items.Clear();

            var toScales = new string[] { "1/64", "1/32", "1/16", "3/32", "1/8", "3/16", "1/4", "3/8", "1/2", "3/4", "1" };
            if (!Project.Project.Instance.Units.IsImperial)
                toScales = new string[] { "1" };

            cmboTo.DropDownStyle = ComboBoxStyle.DropDownList;

            foreach (var toscale in toScales)
            {
                cmboTo.Items.Add(new ComboboxItem($"{toscale}{(Project.Project.Instance.Units.IsImperial ? "\"" : "")}", toscale));
            }

            var fromScales = new int[] { 1, 2, 4, 5, 8, 10, 12, 14, 16, 20, 25, 30, 35, 40, 50, 60, 80, 100, 150, 200, 300, 400, 600, 800, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000, 10000, 15000, 20000, 30000, 50000 };
            if (!Project.Project.Instance.Units.IsImperial)
                fromScales = new int[] { 5, 10, 20, 50, 100, 200, 500, 1000, 5000 };

            cmboFrom.DropDownStyle = ComboBoxStyle.DropDownList;

            foreach (var fromscale in fromScales)
            {
                cmboFrom.Items.Add(new ComboboxItem($"{fromscale}{(Project.Project.Instance.Units.IsImperial ? "'" : "")}", fromscale.ToString()));
            }
        }

        /// <summary>
        /// Every key press is swallowed, so the keyboard cannot type into or change either combo.
        /// </summary>
        private void ComboBoxEx1_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// Any selection change outside rendering counts as an edit and is saved right away.
        /// </summary>
        private void ComboBoxEx1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            ValueChanged = true;
            HasPropertyChanges();
        }

        private void chkUseScale_CheckValueChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            // Handlers are detached while the combo text is cleared, so a selection change caused
            // by that clearing cannot save a second time.
            bool prevVal = EnableEvents;
            EnableEvents = false;

            ValueChanged = true;
            if (chkUseScale.Checked == true)
            {
                cmboFrom.Enabled = true;
                cmboTo.Enabled = true;
            }
            else
            {
                // Cleared text does no harm: an unchecked entry stores the default strings anyway.
                cmboFrom.Text = "";
                cmboTo.Text = "";
                cmboFrom.Enabled = false;
                cmboTo.Enabled = false;
            }
            HasPropertyChanges();

            EnableEvents = prevVal;
        }

        /// <summary>
        /// The entry is built from the combos' display text. With the box checked, blank text
        /// becomes the defaults in the ScaleEntry constructor. ValueChanged is reset, so a second
        /// call saves nothing and returns false.
        /// </summary>
        public override bool HasPropertyChanges()
        {
            if (ValueChanged)
            {
                var newValue = new ScaleEntry(chkUseScale.Checked, cmboFrom.Text, cmboTo.Text);
                SaveToSelectedObjects(newValue);
                ValueChanged = false;

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// The designer container is disposed only when disposing managed resources and when it
        /// exists; base cleanup always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout is a three-column table: the "to" combo at 50%, a fixed 20-pixel "=" label,
        /// and the "from" combo at 50%. The check box sits above the table, and SetChildIndex keeps
        /// the table and check box in front of the base label.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmboTo = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.chkUseScale = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblEquals = new DevComponents.DotNetBar.LabelX();
            this.cmboFrom = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmboTo
            // 
            this.cmboTo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmboTo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboTo.ForeColor = System.Drawing.Color.Black;
            this.cmboTo.FormattingEnabled = true;
            this.cmboTo.ItemHeight = 18;
            this.cmboTo.Location = new System.Drawing.Point(3, 3);
            this.cmboTo.Name = "cmboTo";
            this.cmboTo.Size = new System.Drawing.Size(157, 24);
            this.cmboTo.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.cmboTo.TabIndex = 7;
            // 
            // chkUseScale
            // 
            this.chkUseScale.AutoSize = true;
            this.chkUseScale.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUseScale.Location = new System.Drawing.Point(109, 7);
            this.chkUseScale.Name = "chkUseScale";
            this.chkUseScale.Size = new System.Drawing.Size(66, 18);
            this.chkUseScale.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.chkUseScale.TabIndex = 8;
            this.chkUseScale.Text = "To Scale";
            // 
            // lblEquals
            // 
            this.lblEquals.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEquals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEquals.Location = new System.Drawing.Point(166, 3);
            this.lblEquals.Name = "lblEquals";
            this.lblEquals.Size = new System.Drawing.Size(14, 23);
            this.lblEquals.TabIndex = 9;
            this.lblEquals.Text = "=";
            this.lblEquals.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // cmboFrom
            // 
            this.cmboFrom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmboFrom.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboFrom.ForeColor = System.Drawing.Color.Black;
            this.cmboFrom.FormattingEnabled = true;
            this.cmboFrom.ItemHeight = 18;
            this.cmboFrom.Location = new System.Drawing.Point(186, 3);
            this.cmboFrom.Name = "cmboFrom";
            this.cmboFrom.Size = new System.Drawing.Size(158, 24);
            this.cmboFrom.Style = (DevComponents.DotNetBar.eDotNetBarStyle)9;
            this.cmboFrom.TabIndex = 10;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblEquals, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmboFrom, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmboTo, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(16, 31);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(347, 29);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // ScaleProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.chkUseScale);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ScaleProperty";
            this.Size = new System.Drawing.Size(366, 64);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.chkUseScale, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
