/*
 * Shows a list of catalog names in a read-only, single-column grid under an explanatory title, and
 * closes with OK. The constructor builds the controls, applies the project theme and accent
 * border, and wires both the panel and the title to the same three mouse handlers. The caller then
 * fills the grid through LoadCatalogs. Dragging relies on the mouseDown flag and lastLocation,
 * shared by those handlers: mouse-down records the press point, mouse-move shifts the form, and
 * mouse-up stops it.
 */
using System;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Borderless, top-most dialog listing catalogs left out of the startup-time calculation. It is
    /// dragged by its panel or title.
    /// </summary>
    public class frmServiceUncalcedProducts : DevComponents.DotNetBar.Metro.MetroForm
    {
        //default borderless window code
        private bool mouseDown;
        /// <summary>
        /// Cursor position inside the pressed control at mouse-down.
        /// </summary>
        private Point lastLocation;
        private System.ComponentModel.IContainer components;
        private PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private GridColumn gridColumn1;
        private SuperGridControl gridCatalogs;

        public frmServiceUncalcedProducts()
        {
            // This must run first, because the theming and event wiring below dereference controls
            // that InitializeComponent creates.
            InitializeComponent();

            Project.Project.Instance.settings.ThemeAllControls(this);
            Project.Project.Instance.settings.ThemeSuperGridSmartRoom(this.gridCatalogs);
            this.BackColor = Project.Project.Instance.settings.BackGroundColor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;

            // With no window frame, the panel's one-pixel accent border outlines the form.
            this.panelEx1.Style.BorderWidth = 1;
            this.panelEx1.Style.BorderColor.Color = Project.Project.Instance.settings.AccentColor;

            //Allow the panel within the form to be movable via click and drag
            this.panelEx1.MouseDown += new MouseEventHandler(Form1_MouseDown);
            this.panelEx1.MouseUp += new MouseEventHandler(Form1_MouseUp);
            this.panelEx1.MouseMove += new MouseEventHandler(Form1_MouseMove);
            // The title label sits over the panel and takes its own mouse events, so it needs the
            // same drag handlers.
            this.lblTitle.MouseDown += new MouseEventHandler(Form1_MouseDown);
            this.lblTitle.MouseUp += new MouseEventHandler(Form1_MouseUp);
            this.lblTitle.MouseMove += new MouseEventHandler(Form1_MouseMove);
        }

        /// <summary>
        /// The catalogs argument must not be null. An empty collection adds no rows. ToList
        /// materializes the sorted order before any row is added.
        /// </summary>
        public void LoadCatalogs(System.Collections.Generic.ICollection<string> catalogs)
        {
            // Rows are appended without clearing the grid, so a second call adds the names again.
            foreach (string name in catalogs.OrderBy(x => x, new CompoundStringCompare()).ToList())
            {
                // Each row gets exactly one cell, to match the grid's single fill-width column.
                GridRow row = new GridRow();
                // A leading space offsets the name from the cell edge.
                GridCell cell = new GridCell(" " + name);
                row.Cells.Add(cell);
                this.gridCatalogs.PrimaryGrid.Rows.Add(row);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult lets a caller of ShowDialog read OK after Close. Because btnOK
            // is the AcceptButton, Enter also reaches this handler.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Mouse capture keeps move and up events on the control that was pressed, so e and
            // lastLocation share one coordinate origin even though two controls use these
            // handlers.
            if(mouseDown)
            {
                // The form moves by the cursor's offset from the press point, e.g. pressed at
                // (10,5) and now at (14,8) moves it by (4,3). lastLocation stays fixed because the
                // control moves with the cursor.
                this.Location = new Point((this.Location.X - lastLocation.X) + e.X,(this.Location.Y - lastLocation.Y) + e.Y);
                // Repaints at once so the moved form does not leave trails.
                this.Update(); 
            }
        }

        private void Form1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouseDown = false;
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this null check keeps Dispose from
            // dereferencing null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel fills the 344x405 client area. The grid is anchored on all four sides and OK
        /// to the bottom-right, so both follow any resize. Layout stays suspended until every
        /// control is added.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.gridCatalogs = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.gridColumn1 = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.panelEx1.Controls.Add(this.gridCatalogs);
            this.panelEx1.Controls.Add(this.btnOK);
            this.panelEx1.Controls.Add(this.lblTitle);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(344, 405);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // gridCatalogs
            // 
            this.gridCatalogs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCatalogs.BackColor = System.Drawing.Color.White;
            this.gridCatalogs.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridCatalogs.ForeColor = System.Drawing.Color.Black;
            this.gridCatalogs.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.gridCatalogs.Location = new System.Drawing.Point(7, 50);
            this.gridCatalogs.Name = "gridCatalogs";
            // 
            // 
            // 
            this.gridCatalogs.PrimaryGrid.AllowEdit = false;
            this.gridCatalogs.PrimaryGrid.AllowSelection = false;
            this.gridCatalogs.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridCatalogs.PrimaryGrid.Columns.Add(this.gridColumn1);
            this.gridCatalogs.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridCatalogs.PrimaryGrid.MultiSelect = false;
            this.gridCatalogs.PrimaryGrid.ShowColumnHeader = false;
            this.gridCatalogs.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridCatalogs.PrimaryGrid.ShowRowHeaders = false;
            this.gridCatalogs.Size = new System.Drawing.Size(331, 322);
            this.gridCatalogs.TabIndex = 11;
            this.gridCatalogs.Text = "superGridControl1";
            // 
            // gridColumn1
            // 
            this.gridColumn1.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.None;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(281, 377);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblTitle
            // 
            // 
            // 
            // 
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.Location = new System.Drawing.Point(7, 8);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(2);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(331, 37);
            this.lblTitle.TabIndex = 10;
            this.lblTitle.Text = "Time per product could not be calculated for the following catalogs. These catalo" +
    "gs will not be included in the calculated startup time:";
            this.lblTitle.WordWrap = true;
            // 
            // frmServiceUncalcedProducts
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 405);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmServiceUncalcedProducts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmRoomAssign";
            this.TopMost = true;
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
