/*
 * Filters a caller-supplied ListView in place, using ten combo boxes found by name through GetCmb.
 * SetOrderTree must run first: it hides and empties the combos, takes the list view and drops any
 * earlier snapshot. Each later selection change rebuilds the list view from a snapshot of its rows
 * taken on the first filter, keeping rows whose text holds every qualifying combo text. It then
 * raises FilterApplied and updates the status label. Clear must run before AddCatalog, and
 * SetVisible or SetWaiting show or hide the combos and the button together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using IXRARIX.ProductSelection.PPServicePre;
using IXRARIX.BaseDesigner;

namespace IXRARIX.ProductSelection
{
    public class ctlOrderTree : UserControl
    {
        /// <summary>
        /// InitializeComponent must come first, because GetCmb finds the combos by name. The
        /// designer's "Series" watermark is then blanked on all ten combos, and each one gets the
        /// shared selection handler.
        /// </summary>
        public ctlOrderTree()
        {
            InitializeComponent();

            for (int i = 0; i < 10; i++)
            {
                ComboBoxEx cmb = GetCmb(i);

                cmb.WatermarkText = "";

                cmb.SelectedIndexChanged +=new EventHandler(Cmb_SelectedIndexChanged);
            }
        }

        #region Forms Events

        void Cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While updating is true, selection changes do not refilter.
            if (updating)
                return;

            // The first filter clones every current row into tempList. Each later filter rebuilds
            // the list from this snapshot, so loosening a filter can bring rows back.
            if (!hasFiltered)
            {
                // The snapshot holds clones rather than the rows themselves. The same clone
                // objects go back into the list view on every filter, while the originals leave it
                // at the first Clear.
                tempList = new List<ListViewItem>();
                foreach (ListViewItem li in this.listView.Items)
                {
                    tempList.Add((ListViewItem)li.Clone());
                }

                hasFiltered = true;
            }

            // Holds one lower-cased text per qualifying combo, in combo order from ot1 to ot10.
            List<string> filterField = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                ComboBoxEx cmb = GetCmb(i);
                // A visible combo with empty text adds "", and every text contains "", so it keeps
                // all rows. If no combo qualifies, every row passes.
                if (cmb.Visible || cmb.SelectedIndex > 0 || !string.IsNullOrEmpty(cmb.Text))
                    filterField.Add(cmb.Text.ToLower());
            }

            bool match = true;
            List<ListViewItem> filtered = new List<ListViewItem>();
            foreach (ListViewItem li in tempList)
            {
                match = true;
                // A row passes only if its text holds every filter value, compared in lower case.
                // For example, "LED 40W" passes for "led" and "40w" but fails if "60w" is added.
                foreach (string s in filterField)
                {
                    if (!li.Text.ToLower().Contains(s))
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                    filtered.Add(li);
            }

            // Clear then AddRange swaps the whole row set at once, leaving only the rows that
            // passed.
            this.listView.Items.Clear();
            this.listView.Items.AddRange(filtered.ToArray());

            // Raised after the list holds the filtered rows, so handlers see the new count.
            if (FilterApplied != null)
                FilterApplied();

            UpdateCaption();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
    
        }

        #endregion

        #region Internals



        #endregion

        #region Publics

        /// <summary>
        /// Holds a list of values and a default value. No shown code reads or fills it.
        /// </summary>
        public class OrderColumn
        {
            public List<string> values;
            public string defaultValue2;
        }

        public void Clear()
        {
            // Call this before AddCatalog, since catalogs stays null until then.
            catalogs = new List<string>();
        }

        public void AddCatalog(string catalog)
        {
            catalogs.Add(catalog);
        }

        public void ShowFilters(ListView list, int seriesID)
        {
            
        }

        public delegate void FilterAppliedHandler();
        /// <summary>
        /// Takes no arguments, so subscribers read the list view to see the result.
        /// </summary>
        public event FilterAppliedHandler FilterApplied;
        private int maxRecords = 200;
        /// <summary>
        /// Setting tempList to null and hasFiltered to false makes the next selection change
        /// snapshot this list view's rows rather than the previous list's.
        /// </summary>
        public void SetOrderTree(int seriesID, PublicPhotometrySoapClient ws, ListView listView, int minRecords, int maxRecords)
        {
            HideAll();

            this.listView = listView;
            hasFiltered = false;
            tempList = null;
        }

        /// <summary>
        /// Hides and disables every combo and the filter button, while the control itself stays
        /// visible.
        /// </summary>
        public void SetWaiting()
        {
            SetVisible(false);
        }

        private void UpdateCaption()
        {
            // Counts above maxRecords (200 unless changed) show the warning. Exactly 200 still
            // shows the count.
            if (this.listView.Items.Count > maxRecords)
            {
                lblStatus.Text = "Too many results, try to add a filter";
                lblStatus.ForeColor = Color.DarkRed;
            }
            else
            {
                lblStatus.Text = string.Format("Results: {0}", this.listView.Items.Count);
                // Returns the label from the warning red to the button's normal text color.
                lblStatus.ForeColor = btnFilter.ForeColor;
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Items are cleared as well as hidden, so a combo has no choices until it is filled again.
        /// </summary>
        private void HideAll()
        {
            for (int i = 0; i < 10; i++)
            {
                GetCmb(i).Visible = false;
                GetCmb(i).Items.Clear();
            }
        }

        private void EnableCmbs(bool en)
        {
            for (int i = 0; i < 10; i++)
                GetCmb(i).Enabled = en;
        }

        public void SetVisible(bool vis)
        {
            for (int i = 0; i < 10; i++)
            {
                GetCmb(i).Visible = vis;
                GetCmb(i).Enabled = vis;
            }

            btnFilter.Visible = vis;

            // Only the filters and the button follow vis. The control itself always becomes
            // visible.
            this.Visible = true;
        }

        /// <summary>
        /// The cast assumes each "otN" control is a ComboBoxEx.
        /// </summary>
        private ComboBoxEx GetCmb(int index)
        {
            // Index 0 maps to "ot1" and 9 to "ot10". Renaming a combo makes the lookup return
            // null.
            return (ComboBoxEx)this.Controls["ot" + (index + 1).ToString()];
        }

        /// <summary>
        /// Each item is measured with TextRenderer in the combo's own font, and only the largest
        /// width is kept.
        /// </summary>
        private int DropDownWidth(ComboBoxEx myCombo)
        {
            int maxWidth = 0;
            int temp = 0;
            foreach (var obj in myCombo.Items)
            {
                temp = TextRenderer.MeasureText(obj.ToString(), myCombo.Font).Width;
                if (temp > maxWidth)
                    maxWidth = temp;
            }
            // Width of the widest item in pixels, with no padding. An empty list gives 0.
            return maxWidth;
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer container, which owns toolTip1, before the base control disposes
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combos use DropDownList style, so their Text can only be empty or a listed item's
        /// text. The status label and catalog box start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlOrderTree));
            this.ot5 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot4 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot3 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot2 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot1 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot10 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot9 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot8 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot7 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ot6 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtCatFilter = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnFilter = new DevComponents.DotNetBar.ButtonX();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ot5
            // 
            this.ot5.DisplayMember = "Text";
            this.ot5.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot5.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot5.FormattingEnabled = true;
            this.ot5.ItemHeight = 16;
            this.ot5.Location = new System.Drawing.Point(242, 1);
            this.ot5.Name = "ot5";
            this.ot5.Size = new System.Drawing.Size(54, 22);
            this.ot5.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot5.TabIndex = 67;
            this.ot5.WatermarkText = "Series";
            // 
            // ot4
            // 
            this.ot4.DisplayMember = "Text";
            this.ot4.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot4.FormattingEnabled = true;
            this.ot4.ItemHeight = 16;
            this.ot4.Location = new System.Drawing.Point(182, 1);
            this.ot4.Name = "ot4";
            this.ot4.Size = new System.Drawing.Size(54, 22);
            this.ot4.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot4.TabIndex = 66;
            this.ot4.WatermarkText = "Series";
            // 
            // ot3
            // 
            this.ot3.DisplayMember = "Text";
            this.ot3.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot3.FormattingEnabled = true;
            this.ot3.ItemHeight = 16;
            this.ot3.Location = new System.Drawing.Point(122, 1);
            this.ot3.Name = "ot3";
            this.ot3.Size = new System.Drawing.Size(54, 22);
            this.ot3.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot3.TabIndex = 65;
            this.ot3.WatermarkText = "Series";
            // 
            // ot2
            // 
            this.ot2.DisplayMember = "Text";
            this.ot2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot2.FormattingEnabled = true;
            this.ot2.ItemHeight = 16;
            this.ot2.Location = new System.Drawing.Point(61, 1);
            this.ot2.Name = "ot2";
            this.ot2.Size = new System.Drawing.Size(55, 22);
            this.ot2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot2.TabIndex = 64;
            this.ot2.WatermarkText = "Series";
            // 
            // ot1
            // 
            this.ot1.DisplayMember = "Text";
            this.ot1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot1.FormattingEnabled = true;
            this.ot1.ItemHeight = 16;
            this.ot1.Location = new System.Drawing.Point(0, 1);
            this.ot1.Name = "ot1";
            this.ot1.Size = new System.Drawing.Size(55, 22);
            this.ot1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot1.TabIndex = 63;
            this.ot1.WatermarkText = "Series";
            // 
            // ot10
            // 
            this.ot10.DisplayMember = "Text";
            this.ot10.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot10.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot10.FormattingEnabled = true;
            this.ot10.ItemHeight = 16;
            this.ot10.Location = new System.Drawing.Point(544, 1);
            this.ot10.Name = "ot10";
            this.ot10.Size = new System.Drawing.Size(54, 22);
            this.ot10.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot10.TabIndex = 72;
            this.ot10.WatermarkText = "Series";
            // 
            // ot9
            // 
            this.ot9.DisplayMember = "Text";
            this.ot9.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot9.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot9.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot9.FormattingEnabled = true;
            this.ot9.ItemHeight = 16;
            this.ot9.Location = new System.Drawing.Point(484, 1);
            this.ot9.Name = "ot9";
            this.ot9.Size = new System.Drawing.Size(54, 22);
            this.ot9.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot9.TabIndex = 71;
            this.ot9.WatermarkText = "Series";
            // 
            // ot8
            // 
            this.ot8.DisplayMember = "Text";
            this.ot8.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot8.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot8.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot8.FormattingEnabled = true;
            this.ot8.ItemHeight = 16;
            this.ot8.Location = new System.Drawing.Point(424, 1);
            this.ot8.Name = "ot8";
            this.ot8.Size = new System.Drawing.Size(54, 22);
            this.ot8.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot8.TabIndex = 70;
            this.ot8.WatermarkText = "Series";
            // 
            // ot7
            // 
            this.ot7.DisplayMember = "Text";
            this.ot7.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot7.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot7.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot7.FormattingEnabled = true;
            this.ot7.ItemHeight = 16;
            this.ot7.Location = new System.Drawing.Point(363, 1);
            this.ot7.Name = "ot7";
            this.ot7.Size = new System.Drawing.Size(55, 22);
            this.ot7.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot7.TabIndex = 69;
            this.ot7.WatermarkText = "Series";
            // 
            // ot6
            // 
            this.ot6.DisplayMember = "Text";
            this.ot6.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ot6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ot6.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ot6.FormattingEnabled = true;
            this.ot6.ItemHeight = 16;
            this.ot6.Location = new System.Drawing.Point(302, 1);
            this.ot6.Name = "ot6";
            this.ot6.Size = new System.Drawing.Size(55, 22);
            this.ot6.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ot6.TabIndex = 68;
            this.ot6.WatermarkText = "Series";
            // 
            // txtCatFilter
            // 
            this.txtCatFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCatFilter.AutoSelectAll = true;
            this.txtCatFilter.BackColor = System.Drawing.Color.White;
            this.txtCatFilter.Border.Class = "TextBoxBorder";
            this.txtCatFilter.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtCatFilter.DisabledBackColor = System.Drawing.Color.White;
            this.txtCatFilter.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCatFilter.ForeColor = System.Drawing.Color.Black;
            this.txtCatFilter.Location = new System.Drawing.Point(776, 1);
            this.txtCatFilter.Name = "txtCatFilter";
            this.txtCatFilter.PreventEnterBeep = true;
            this.txtCatFilter.Size = new System.Drawing.Size(96, 37);
            this.txtCatFilter.TabIndex = 73;
            this.txtCatFilter.Visible = false;
            this.txtCatFilter.WatermarkText = "Catalog filter...";
            // 
            // btnFilter
            // 
            this.btnFilter.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFilter.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnFilter.Image = ((System.Drawing.Image)(resources.GetObject("btnFilter.Image")));
            this.btnFilter.Location = new System.Drawing.Point(604, 1);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(31, 21);
            this.btnFilter.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnFilter.TabIndex = 74;
            this.toolTip1.SetToolTip(this.btnFilter, "Filter by order tree");
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(606, 7);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(71, 30);
            this.lblStatus.TabIndex = 75;
            this.lblStatus.Text = "label1";
            this.lblStatus.Visible = false;
            // 
            // ctlOrderTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 30F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.ot10);
            this.Controls.Add(this.ot9);
            this.Controls.Add(this.ot8);
            this.Controls.Add(this.ot7);
            this.Controls.Add(this.ot6);
            this.Controls.Add(this.ot5);
            this.Controls.Add(this.ot4);
            this.Controls.Add(this.ot3);
            this.Controls.Add(this.ot2);
            this.Controls.Add(this.ot1);
            this.Controls.Add(this.txtCatFilter);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctlOrderTree";
            this.Size = new System.Drawing.Size(875, 25);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This is the caller's list view, not a copy, so filtering changes what the caller
        /// displays.
        /// </summary>
        private ListView listView;
        /// <summary>
        /// Stays null until the first filter after SetOrderTree, and is then the source for every
        /// rebuild.
        /// </summary>
        private List<ListViewItem> tempList;
        private bool updating;
        /// <summary>
        /// Records whether tempList holds the rows of the current list view.
        /// </summary>
        private bool hasFiltered;
        private List<string> catalogs;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot5;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot4;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot3;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot2;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot10;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot9;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot8;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot7;
        private DevComponents.DotNetBar.Controls.ComboBoxEx ot6;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCatFilter;
        private ToolTip toolTip1;
        private Label lblStatus;
        private DevComponents.DotNetBar.ButtonX btnFilter;

        #endregion
    }
}
