/*
 * Builds a drag-and-drop editor for the layout of a ribbon's Home tab: a toolbox of buttons read
 * from LayoutRibbon.xml sits below an editable row of groups, and items are dragged between them,
 * into 3x3 button grids, or into a floating dropdown that holds a cycle button's sub items.
 * Controls carry their state in Tag: a GroupInfo for a group's panels, an ItemInfo shared by all
 * controls of one item, and an Image for a buffer label, which marks a drop position and shows
 * that image while highlighted. Mouse handlers on the items call DetermineWhatMouseIsOver, which
 * hit-tests through GetTrueLocation and its cache trueLocationLookup, so code that moves controls
 * must drop their cached entries. Activation imports HomeRibbon.xml, falling back to
 * DefaultHomeRibbon.xml, and deactivation exports the layout back to HomeRibbon.xml. Two timers
 * drive the cycle dropdown: one opens it after a hover on a cycle button's arrow strip, the other
 * closes it once the pointer stays outside a hold area.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.GridDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner
{
    /// <summary>
    /// The constructor builds the fixed UI, buffer images and timers; ActivateDesigner builds the
    /// toolbox and dropdown form once and loads the ribbon, and DeActivateDesigner writes it back.
    /// Between those calls the layout lives only in the controls and their Tag objects, so nothing
    /// is saved until deactivation or an explicit export.
    /// </summary>
    public class CustomizeRibbonDesigner : BaseGridDesigner
    {
        /// <summary>
        /// Used for several things at once: the height of the arrow strip at the bottom of a cycle
        /// button, the icon size of buttons placed in a grid cell, the size of the blank grid cell
        /// image and the designer icon size. Changing it changes all of them together.
        /// </summary>
        private const int CycleButtonArrowSize = 16;
        /// <summary>
        /// Public and static, so it can be set from outside before RibbonResized is called.
        /// RibbonResized clamps it to at least 64, then sizes rbnFlow to 12 less and flowRibbon to
        /// 10 less than that; for 1000 that gives 988 and 978.
        /// </summary>
        public static int RibbonBarWidth = 64;

        #region Private Classes

        /// <summary>
        /// One ribbon group: a two-row table holding the button flow on top and a bottom panel with
        /// the name text box and delete button. CreateGroup sets all five controls' Tag to the same
        /// GroupInfo, so a handler that receives any one of them can reach the whole group.
        /// </summary>
        private class GroupInfo
        {
            public TableLayoutPanel table;
            public TextBoxX txt;
            public FlowLayoutPanel flow;
            public Panel bottomPnl;
            public ButtonX deleteBtn;
            public XElement element;

            /// <summary>
            /// Tags are cleared first so the disposed controls no longer lead back to this object.
            /// Only the table is disposed directly; the other controls are its descendants and are
            /// just dropped from the fields here.
            /// </summary>
            public void Dispose()
            {
                table.Tag = null;
                txt.Tag = null;
                flow.Tag = null;
                bottomPnl.Tag = null;
                deleteBtn.Tag = null;

                table.Dispose(); table = null;
                txt = null;
                flow = null;
                bottomPnl = null;
                deleteBtn = null;
            }
        }

        /// <summary>
        /// Shared by every control that makes up one item, so a click on an inner label, a text box
        /// or a grid cell resolves to the same data and to the same topControl, which is the
        /// control that is moved, copied or deleted.
        /// </summary>
        private class ItemInfo
        {
            /// <summary>
            /// Set for items loaded from a ribbon file. ExportRibbon writes this element back
            /// unchanged when it is not null and only builds a new Button element from the other
            /// fields when it is null, as for items copied from the toolbox.
            /// </summary>
            public XElement element;
            public bool inToolbox; //True if this button is in toolbox/not in ribbon
            public bool inCycle; //True if this button is in a cycle dropdown
            public bool isCycleButton; //True if the item is a cycle button, which mean it has set buttons and wants to cycle for them
            public bool isGrid; //True if the button is a button grid, which contains 3x3 buttons and should not have subItems
            public List<Control> subItems; //A list of sub items, cannot be another cycle button unless that cycle button has 0 subItems (just makes a button with editable text)
            /// <summary>
            /// The control placed into a flow or grid cell: a LabelX for plain and renaming cycle
            /// buttons, the outer PanelEx for fixed text cycle buttons and the TableLayoutPanel for
            /// grids.
            /// </summary>
            public Control topControl;
            public TextBoxX cycleTextbox; //Cycle text box, should only be set if this is a cycle button with at least 1 subitem
            public string normalText; //Text if this button is in the ribbon or the grid (not a cycle button)
            public string cycleText; //Text if this button is a cycle button
            public string icon;
            /// <summary>
            /// The icon size the item uses in a flow and the size written on export.
            /// currentDisplayedIconSize records what is drawn now, so a move into or out of a grid
            /// reloads the icon only when the two differ.
            /// </summary>
            public int size;
            public int currentDisplayedIconSize; //buttons show an icon of this size, in dropdowns always 16
            public string command;
            public string tooltip;
            public ContainerMessageFilter cmf; //Message filter to determine when the mouse leaves or enters the grid
            /// <summary>
            /// Read from the "tag" attribute of toolbox buttons, carried through CopyItem and
            /// written back as "tag" on export when it is not null.
            /// </summary>
            public string buttonTag;
        }

        #endregion

        #region GridDesigner Window Fields

        /// <summary>
        /// Hidden in InitializeComponent; it contains rbnFlow, whose ControlContainerItem hosts
        /// flowRibbon, the row of editable groups.
        /// </summary>
        protected RibbonBarMergeContainer rbnMergeContainer;
        private RibbonBar rbnFlow;
        /// <summary>
        /// Child order carries meaning: a divider Line precedes each group table, and a final
        /// divider and the Add Group button close the row. DeleteGroupBtn_Click and the hit test in
        /// DetermineWhatMouseIsOver rely on this order and on group tables being tagged with
        /// GroupInfo.
        /// </summary>
        private FlowLayoutPanel flowRibbon;
        private ControlContainerItem ctrlContainer;
        /// <summary>
        /// Covers the top buttons and the toolbox. A drag that ends over it with no highlighted
        /// buffer deletes a ribbon item, because DetermineWhatMouseIsOver reports isOverToolbox for
        /// any point inside it.
        /// </summary>
        private TableLayoutPanel tblMain;
        private FlowLayoutPanel flowTop;
        private ButtonX btnClearAll;
        private Line lineDivider;
        private FlowLayoutPanel flowBottom;
        private ButtonX btnRestoreDefaults;
        private ButtonX btnImport;
        private ButtonX btnExport;
        private LabelX lblInstructions;

        #endregion

        #region Private Fields

        //properties
        bool intializedUI = false;
        /// <summary>
        /// Seeded at mouse down from the item's inToolbox flag and refreshed on every drag move;
        /// Item_MouseUp deletes a ribbon item when this is true and no buffer is highlighted.
        /// </summary>
        bool mouseOverToolbox = false;
        /// <summary>
        /// Set during a drag when the pointer is over the ribbon but not over a group, so
        /// Item_MouseUp can warn instead of silently dropping nothing.
        /// </summary>
        bool mouseOverGrouplessPartOfRibbon = false;

        /// <summary>
        /// Non-null only between mouse down on an item and the next mouse up. While it sits inside
        /// the dropdown flow, the hide timer keeps the dropdown open.
        /// </summary>
        Control selectedItem = null; //used for Item_MouseDown, Item_MouseMove, and Item_MouseUp
        Control currentMouseOver = null; //used for Item_Mouse__ toolbox only functions
        /// <summary>
        /// A buffer is highlighted by setting its Image to the Image held in its Tag, and
        /// un-highlighted by setting Image back to null; every place that changes this field
        /// follows that pattern.
        /// </summary>
        LabelX highlightedBuffer = null; //The buffer currently appearing that is highlighted

        /// <summary>
        /// Drawn by ApplySettings in the theme font colour. Buffer labels store one of these in Tag
        /// by reference when they are created, so the images must exist before any buffer is made.
        /// </summary>
        Image bufferImage = null;
        Image bufferImageHorizontal = null;
        Image bufferRectImage = null;
        Image bufferRect16Image = null;
        Image cycleBtnImage = null;

        /// <summary>
        /// One borderless form is reused for every cycle button; its flow is emptied and refilled
        /// when a different cycle button's dropdown is opened.
        /// </summary>
        Form cycleDropdownForm = null;
        bool cycleDropdownShown = false;
        FlowLayoutPanel cycleDropdownFlow = null;
        Control cycleBtnWithMouseHoveringOver = null; //How we determine if the cycle button we are over is a new cycle button or not
        /// <summary>
        /// Also checked against a group flow's children in Item_MouseUp, so the dropdown is hidden
        /// when the group holding its cycle button changes and the button may have moved.
        /// </summary>
        Control lastCycleBtnDropdownLoadedFor = null; //How we determine which button loads next

        /// <summary>
        /// The show timer fires once per hover, since its tick stops it first; the hide timer
        /// repeats every 100 ms while the dropdown is shown.
        /// </summary>
        Timer showCycleDropdownTmr = null;
        Timer hideCycleDropdownTmr = null;
        /// <summary>
        /// Screen coordinates compared with Cursor.Position. The area spans the dropdown's width
        /// and runs from the owning button's height above the form down to the form's bottom edge.
        /// </summary>
        int holdDropdownOpen_MinX; int holdDropdownOpen_MaxX;
        int holdDropdownOpen_MinY; int holdDropdownOpen_MaxY;
        /// <summary>
        /// Counts consecutive hide-timer ticks with the cursor outside the hold area; any tick
        /// inside resets it.
        /// </summary>
        int numTicksMouseOffDropdown;

        /// <summary>
        /// Cache for GetTrueLocation keyed by control. Entries are removed by hand wherever
        /// controls are resized, moved, inserted or disposed, and the whole cache is cleared by
        /// RibbonResized and ClearRibbon.
        /// </summary>
        private Dictionary<Control, Point> trueLocationLookup = new Dictionary<Control, Point>();

        #endregion

        /// <summary>
        /// InitializeComponent must run first because ApplySettings and the click wiring below use
        /// the controls it creates. The toolbox and dropdown form are built later, in
        /// ActivateDesigner.
        /// </summary>
        public CustomizeRibbonDesigner(string title, string summary, int id, IXRARIX.Project.Design design)
            : base(title, summary, id, design)
        {
            InitializeComponent();
            DesignerName = "CustomizeRibbonDesigner";
            Text = "Customize Home"; Title = "Customize Home";

            // The designer icon is loaded at the same 16 pixel size as the cycle arrow strip.
            designerIcon16 = RibbonXMLReader.IconHelper("BackstageSettings", CycleButtonArrowSize);
            SetFormIcon(designerIcon16);

            Shown += CustomizeRibbonDesigner_Shown;

            // Runs before any buffer label exists; buffers copy a reference to these images into
            // Tag when created, so a null image here would leave highlighted buffers blank.
            ApplySettings();

            //setup properties
            showCycleDropdownTmr = new System.Windows.Forms.Timer();
            showCycleDropdownTmr.Interval = 300; //Time to hover mouse over cycle button before cycle dropdown appears
            showCycleDropdownTmr.Tick += new EventHandler(CycleButtonShowDropdownTmr_Tick);
            hideCycleDropdownTmr = new System.Windows.Forms.Timer();
            hideCycleDropdownTmr.Interval = 100; //Amount of time between timer ticks
            hideCycleDropdownTmr.Tick += new EventHandler(CycleButtonHideDropdownTmr_Tick);

            //Setup the buttom/bottom buttons
            btnClearAll.Click += new EventHandler(BtnClearAll_Click);
            btnRestoreDefaults.Click += new EventHandler(BtnRestoreDefaults_Click);
            btnImport.Click += new EventHandler(BtnImport_Click);
            btnExport.Click += new EventHandler(BtnExport_Click);
        }

        /// <summary>
        /// Called when the designer is activated, this is when the designer is created.
        /// For a new project, this is where data should be loaded from the properties into the fields.
        /// </summary>
        public override void ActivateDesigner()
        {
            // Base activation runs before the ribbon is rebuilt.
            base.ActivateDesigner();

            // If neither ribbon file exists, ImportRibbon returns before clearing or adding
            // anything, so this leaves flowRibbon empty, without an Add Group button, and the
            // error bar below is shown.
            flowRibbon.Controls.Clear();

            // The toolbox and dropdown form survive later activations of the same designer, so
            // they are built once and reused.
            if (!intializedUI)
            {
                intializedUI = true;

                CreateButtonToolbox();
                InitializeCycleBtnDropdown();
            }

            //read the ribbon currently, importing it
            bool success = false;

            //Check if Customized ribbon file readable and read it if we can
            success = ImportRibbon(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\HomeRibbon.xml");
            // The customised file is tried first; a missing or unparseable file falls back to the
            // default one.
            if (!success) success = ImportRibbon(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\DefaultHomeRibbon.xml");
            if (!success)
                UI.ShowNotificationBar("Failed to load home ribbon!", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
        }

        /// <summary>
        /// Called when the designer is deactivated, this is when the designer is closed.
        /// This is where any designer data should be saved back to the project.
        /// </summary>
        public override void DeActivateDesigner()
        {
            // Saves without notifications, so a failed write is silent here; the log entry and
            // ribbon reload below still run either way.
            ExportRibbon(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\HomeRibbon.xml", false);

            UI.AddLogEntry("", "Save Home", "");

            // Refreshes the application's ribbon from the file just written, before the base class
            // finishes deactivating.
            UI.ReloadLayoutRibbonBar();

            base.DeActivateDesigner();
        }

        /// <summary>
        /// Themes the window, reloads the top button icons and redraws the five buffer images in
        /// the current font colour. Calling it again replaces the images; existing buffer labels
        /// keep whatever image reference their Tag already holds.
        /// </summary>
        private void ApplySettings()
        {
            Project.Project.Instance.settings.ThemeAllControls(this);
            Project.Project.Instance.settings.ThemeAllControls(flowRibbon);

            btnClearAll.Image = RibbonXMLReader.IconHelper("DeleteProduct", 32);
            btnRestoreDefaults.Image = RibbonXMLReader.IconHelper("Update", 32);
            btnImport.Image = RibbonXMLReader.IconHelper("Import", 32);
            btnExport.Image = RibbonXMLReader.IconHelper("Export", 32);
            lblInstructions.BackColor = Color.Transparent;
            flowRibbon.BackColor = Color.Transparent;

            // The five images are created together below, so checking one is enough to know the
            // others exist.
            if (bufferImage != null)
            {
                bufferImage.Dispose();
                bufferImageHorizontal.Dispose();
                bufferRectImage.Dispose();
                bufferRect16Image.Dispose();
                cycleBtnImage.Dispose();
            }

            // Vertical I-beam for group flows: a stem at x 2 from y 0 to 68 with short caps at top
            // and bottom. It fits the 7 by 69 label from CreateIBuffer.
            bufferImage = new Bitmap(5, 69);
            using (Graphics graph = Graphics.FromImage(bufferImage))
            {
                graph.Clear(Color.Transparent);
                Pen pen = new Pen(Project.Project.Instance.settings.FontColor);
                graph.DrawLine(pen, 2, 0, 2, 68);
                graph.DrawLine(pen, 0, 0, 4, 0);
                graph.DrawLine(pen, 0, 68, 4, 68);
            }

            // Horizontal I-beam for the dropdown flow, the same shape turned sideways, for the 71
            // by 7 horizontal buffer.
            bufferImageHorizontal = new Bitmap(69, 5);
            using (Graphics graph = Graphics.FromImage(bufferImageHorizontal))
            {
                graph.Clear(Color.Transparent);

                Pen pen = new Pen(Project.Project.Instance.settings.FontColor);

                graph.DrawLine(pen, 0, 2, 68, 2);
                graph.DrawLine(pen, 0, 0, 0, 4);
                graph.DrawLine(pen, 68, 0, 68, 4);
            }

            // Square outline shown by the 71 by 71 placeholder that fills an empty group or
            // dropdown.
            bufferRectImage = new Bitmap(69, 69);
            using (Graphics graph = Graphics.FromImage(bufferRectImage))
            {
                graph.Clear(Color.Transparent);

                Pen pen = new Pen(Project.Project.Instance.settings.FontColor);

                graph.DrawRectangle(pen, 0, 0, 68, 68);
            }

            // Outline drawn at 0 to 15 so its right and bottom edges stay inside the 16 pixel
            // bitmap; shown by an 18 by 18 blank grid cell.
            bufferRect16Image = new Bitmap(CycleButtonArrowSize, CycleButtonArrowSize);
            using (Graphics graph = Graphics.FromImage(bufferRect16Image))
            {
                graph.Clear(Color.Transparent);

                Pen pen = new Pen(Project.Project.Instance.settings.FontColor);

                graph.DrawRectangle(pen, 0, 0, CycleButtonArrowSize - 1, CycleButtonArrowSize - 1);
            }

            // Arrow strip for cycle buttons: a top rule and a small triangle narrowing from 11
            // pixels wide at y 5 to a point at (34, 10). Its 16 pixel height matches the strip
            // that DetermineWhatMouseIsOver tests as the cycle arrow.
            cycleBtnImage = new Bitmap(69, CycleButtonArrowSize);
            using (Graphics graph = Graphics.FromImage(cycleBtnImage))
            {
                graph.Clear(Color.Transparent);

                Pen pen = new Pen(Project.Project.Instance.settings.FontColor);

                graph.DrawLine(pen, 2, 0, 66, 0);

                graph.DrawLine(pen, 34, 10, 34, 9); //Very top part of line
                graph.DrawLine(pen, 33, 9, 35, 9);
                graph.DrawLine(pen, 32, 8, 36, 8);
                graph.DrawLine(pen, 31, 7, 37, 7);
                graph.DrawLine(pen, 30, 6, 38, 6);
                graph.DrawLine(pen, 29, 5, 39, 5); //Very bottom part of line
            }
        }

        /// <summary>
        /// Resizes the ribbon host to RibbonBarWidth. The clamp keeps the widths used below
        /// positive.
        /// </summary>
        public void RibbonResized()
        {
            if (RibbonBarWidth < 64)
            {
                RibbonBarWidth = 64;
            }

            rbnFlow.SuspendLayout();
            rbnFlow.MinimumSize = new Size(RibbonBarWidth - 12, 0);
            rbnFlow.MaximumSize = new Size(RibbonBarWidth - 12, 0);
            rbnFlow.Width = RibbonBarWidth - 12;
            flowRibbon.Width = rbnFlow.Width - 10;
            rbnFlow.ResumeLayout();

            // Group and item positions shift with the new widths, so every cached location is
            // dropped.
            trueLocationLookup.Clear();
        }

        /// <summary>
        /// Sizes the ribbon once the window is first shown.
        /// </summary>
        private void CustomizeRibbonDesigner_Shown(object sender, EventArgs e)
        {
            RibbonResized();
        }

        /// <summary>
        /// Builds the shared dropdown form and its top-down flow. Width is fixed at 77 by equal
        /// minimum and maximum; height is set the same way each time the contents change.
        /// </summary>
        private void InitializeCycleBtnDropdown()
        {
            cycleDropdownForm = new Form(); 
            cycleDropdownForm.SuspendLayout();
            cycleDropdownForm.Padding = new Padding(0);
            cycleDropdownForm.FormBorderStyle = FormBorderStyle.None;
            cycleDropdownForm.ControlBox = false;
            cycleDropdownForm.ShowInTaskbar = false;
            cycleDropdownForm.StartPosition = FormStartPosition.Manual;
            cycleDropdownForm.BackColor = Project.Project.Instance.settings.ComboDropdownFormBorderColor;
            cycleDropdownForm.MinimumSize = new Size(77, 0);
            cycleDropdownForm.MaximumSize = new Size(77, 0);
            cycleDropdownForm.AutoScroll = false;
            // This later assignment is the border style the form ends up with.
            cycleDropdownForm.FormBorderStyle = FormBorderStyle.FixedSingle;
            cycleDropdownFlow = new FlowLayoutPanel();
            cycleDropdownFlow.Margin = new Padding(0);
            cycleDropdownFlow.Padding = new Padding(0, 3, 0, 3);
            cycleDropdownFlow.BorderStyle = BorderStyle.None;
            cycleDropdownFlow.FlowDirection = FlowDirection.TopDown;
            cycleDropdownFlow.AutoScroll = false;
            cycleDropdownFlow.WrapContents = false;
            cycleDropdownFlow.Location = new Point(0, 0);
            // Losing activation, for example a click elsewhere, closes the dropdown through
            // HideCycleDropdown.
            cycleDropdownForm.Deactivate += cycleDropdownForm_Deactivate;
            cycleDropdownFlow.Dock = DockStyle.Fill;

            cycleDropdownFlow.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            cycleDropdownForm.Controls.Add(cycleDropdownFlow);
            cycleDropdownForm.ResumeLayout();
        }

        #region Add Group

        /// <summary>
        /// Adds a new group plus its divider at the end of flowRibbon, then re-appends the clicked
        /// button. Trace: divider, T1, divider, Add becomes divider, T1, divider, Add, T2, divider,
        /// and after moving Add it is divider, T1, divider, T2, divider, Add.
        /// </summary>
        private void addGrpBtn_Click(object sender, EventArgs e)
        {
            GroupInfo info = CreateGroup();
            flowRibbon.Controls.Add(info.table);
            flowRibbon.Controls.Add(CreateRibbonDivider());

            //Move add button to end of list
            ButtonX btn = sender as ButtonX;
            // The sender is the Add Group button itself, so removing and re-adding it moves it to
            // the last position.
            if (btn != null)
            {
                flowRibbon.Controls.Remove(btn);
                flowRibbon.Controls.Add(btn);
            }

            //So the text box is read to type without looking for it
            info.txt.Focus();
            info.txt.SelectAll();
        }

        /// <summary>
        /// Vertical 3 by 99 line placed between groups and before the Add Group button.
        /// </summary>
        private Line CreateRibbonDivider()
        {
            return new Line
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                VerticalLine = true,
                Margin = new Padding(0),
                Size = new Size(3, 99),
                ForeColor = Project.Project.Instance.settings.RibbonDividerColor
            };
        }

        /// <summary>
        /// Returns a group that is not yet in flowRibbon; the caller adds it. Its flow starts with
        /// one square placeholder buffer so an empty group is still a drop target, and all five
        /// controls point at the returned GroupInfo through Tag.
        /// </summary>
        private GroupInfo CreateGroup(string groupName = "New Group")
        {
            TableLayoutPanel groupTable = new TableLayoutPanel();
            groupTable.SuspendLayout();
            groupTable.ColumnCount = 1;
            groupTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // ResizeGroupTable never shrinks a group below this 128 pixel minimum width.
            groupTable.MinimumSize = new Size(128, 0);
            groupTable.RowCount = 2;
            groupTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            groupTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 21F));
            groupTable.Size = new Size(128, 93);

            FlowLayoutPanel buttonFlow = new FlowLayoutPanel();
            buttonFlow.Dock = DockStyle.Fill;
            buttonFlow.Location = new Point(0, 0);
            buttonFlow.Margin = new Padding(0);
            buttonFlow.Size = new Size(128, 71);
            buttonFlow.WrapContents = false;
            groupTable.Controls.Add(buttonFlow, 0, 0);

            Panel bottomPanel = new Panel();
            bottomPanel.Dock = DockStyle.Fill;
            bottomPanel.Location = new Point(0, 101);
            bottomPanel.Margin = new Padding(0);
            bottomPanel.Size = new Size(155, 21);
            groupTable.Controls.Add(bottomPanel, 0, 1);

            #region Textbox

            TextBoxX txtBox = new TextBoxX();
            txtBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            txtBox.BackColor = Color.White;
            // Border
            txtBox.Border.Class = "TextBoxBorder";
            txtBox.Border.CornerType = eCornerType.Square;
            txtBox.DisabledBackColor = Color.White;
            txtBox.ForeColor = Color.Black;
            txtBox.Location = new Point(3, 1);
            txtBox.Name = "textBoxX1";
            txtBox.PreventEnterBeep = true;
            txtBox.Font = new Font("Segoe UI", 8F);
            txtBox.MaximumSize = new Size(0, 20);
            txtBox.MinimumSize = new Size(18, 20);
            txtBox.Size = new Size(128, 20);
            txtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtBox.Text = groupName;
            txtBox.Margin = new Padding(0);
            bottomPanel.Controls.Add(txtBox);
            #endregion

            #region Button
            DevComponents.DotNetBar.ButtonX button = new DevComponents.DotNetBar.ButtonX();
            button.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            button.Location = new Point(132, 1);
            button.Size = new Size(20, 20);
            button.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            button.Image = RibbonXMLReader.IconHelper("DeleteProduct", CycleButtonArrowSize);
            button.Click += new EventHandler(DeleteGroupBtn_Click);
            button.Margin = new Padding(0);
            bottomPanel.Controls.Add(button);
            #endregion

            Project.Project.Instance.settings.ThemeAllControls(groupTable);

            buttonFlow.Controls.Add(CreateRectBuffer());

            groupTable.ResumeLayout();

            GroupInfo info = new GroupInfo();
            info.table = groupTable;
            info.txt = txtBox;
            info.flow = buttonFlow;
            info.bottomPnl = bottomPanel;
            info.deleteBtn = button;

            // Any of these controls can be the sender of an event, so each one leads back to the
            // group.
            groupTable.Tag = info;
            txtBox.Tag = info;
            buttonFlow.Tag = info;
            bottomPanel.Tag = info;
            button.Tag = info;

            return info;
        }

        /// <summary>
        /// Placeholder for an empty flow. It has no mouse handlers; it is found by position in
        /// DetermineWhatMouseIsOver because its Tag is an Image, and it only draws that image while
        /// highlighted.
        /// </summary>
        private LabelX CreateRectBuffer()
        {
            LabelX label = new LabelX();
            label.Margin = new Padding(0);
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.MinimumSize = new Size(71, 71);
            label.MaximumSize = new Size(71, 71);
            label.Size = new Size(71, 71);
            label.Text = "";
            label.BackColor = Color.Transparent;
            label.Tag = bufferRectImage;
            return label;
        }

        /// <summary>
        /// Blank cell of a button grid, 18 by 18. Callers that place it in a grid attach the mouse
        /// handlers themselves.
        /// </summary>
        private LabelX CreateRect16Buffer()
        {
            LabelX label = new LabelX();
            label.Margin = new Padding(0);
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.MinimumSize = new Size(18, 18);
            label.MaximumSize = new Size(18, 18);
            label.Size = new Size(18, 18);
            label.Text = "";
            label.BackColor = Color.Transparent;
            label.Tag = bufferRect16Image;
            return label;
        }

        /// <summary>
        /// Thin drop marker placed between items: vertical for group flows, horizontal for the
        /// dropdown flow. isPointOver widens it by 3 pixels each side so it is easier to hit.
        /// </summary>
        private LabelX CreateIBuffer(bool isVertical = true)
        {
            LabelX label = new LabelX();
            label.Margin = new Padding(0);
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.Text = "";
            label.BackColor = Color.Transparent;

            if (isVertical)
            {
                label.MinimumSize = new Size(7, 69);
                label.MaximumSize = new Size(7, 69);
                label.Size = new Size(7, 69);
                label.Tag = bufferImage;
            }
            else
            {
                label.MinimumSize = new Size(71, 7);
                label.MaximumSize = new Size(71, 7);
                label.Size = new Size(71, 7);
                label.Tag = bufferImageHorizontal;
            }
            return label;
        }

        /// <summary>
        /// Asks for confirmation, removes the group table and the divider after it from flowRibbon,
        /// clears cached locations, and then releases the items that were in the group.
        /// </summary>
        private void DeleteGroupBtn_Click(object sender, EventArgs e)
        {
            if (UI.ShowMessageBox("Delete Group", "Deleting a group cannot be undone, would you like to continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                return;

            ButtonX btn = sender as ButtonX;
            if (btn != null)
            {
                GroupInfo info = btn.Tag as GroupInfo;
                if (info != null)
                {
                    //remove the line part if possible
                    int index = flowRibbon.Controls.GetChildIndex(info.table);
                    // Each group is preceded by a divider, so removing the one after it keeps one
                    // divider between neighbours. Trace: divider, T1, divider, T2, divider, Add
                    // with T1 at index 1 removes index 2 and then index 1, leaving divider, T2,
                    // divider, Add.
                    if (flowRibbon.Controls.Count > index + 1 && flowRibbon.Controls[index + 1] is Line)
                        flowRibbon.Controls.RemoveAt(index + 1);

                    //Remove the group itself
                    flowRibbon.Controls.RemoveAt(index);
                    trueLocationLookup.Remove(info.table);

                    //Clear the group
                    HashSet<Control> itemsRemoved = new HashSet<Control>();
                    foreach (object itm in info.flow.Controls)
                    {
                        Control itmCtrl = itm as Control;
                        if (itmCtrl != null)
                        {
                            trueLocationLookup.Remove(itmCtrl);
                            if (itmCtrl.Tag is ItemInfo)
                            {
                                itemsRemoved.Add(itmCtrl);
                            }
                        }
                    }

                    info.table.Dispose();

                    foreach (Control itm in itemsRemoved)
                    {
                        DisposeItem(itm);
                    }

                    info.Dispose();
                }
            }
        }
        #endregion

        #region Create Controls
        /// <summary>
        /// Returns a new bitmap paddingTop pixels taller with the image drawn at the bottom; a 32
        /// by 32 icon becomes 32 by 34. The original image is disposed, so callers must not use it
        /// afterwards.
        /// </summary>
        private Image AddPaddingToImage(Image orig, int paddingTop = 2)
        {
            Rectangle destRect = new Rectangle(0, paddingTop, orig.Width, orig.Height);

            // Get an image attributes so we can wrap and not blur the image
            // on the edges.
            System.Drawing.Bitmap destImage = new Bitmap(orig.Width, orig.Height + paddingTop);
            destImage.SetResolution(orig.HorizontalResolution, orig.VerticalResolution);
            using (var graphics = Graphics.FromImage(destImage))
            {
                //Change these values for higher or lower quality.  Higher quality will take longer and use more resources from your computer to process.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                using (var wrapMode = new ImageAttributes())
                {
                    wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(orig, destRect, 0, 0, orig.Width, orig.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            // The caller passes a freshly loaded icon and keeps only the returned bitmap.
            orig.Dispose();
            return destImage;
        }

        /// <summary>
        /// Appends a divider and the Add Group button to flowRibbon; callers add it after the
        /// groups, so it ends up last.
        /// </summary>
        private void CreateAddGroupButton()
        {
            flowRibbon.Controls.Add(CreateRibbonDivider());

            DevComponents.DotNetBar.ButtonX button = new DevComponents.DotNetBar.ButtonX();
            button.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            button.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            button.Location = new System.Drawing.Point(129, 1);
            button.Size = new System.Drawing.Size(70, 70);
            button.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            button.Text = "Add Group";
            button.ImagePosition = eImagePosition.Top;
            button.Image = RibbonXMLReader.IconHelper("Add", 32);
            button.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;

            Project.Project.Instance.settings.ThemeControl(button);

            button.BackColor = Color.Transparent;

            button.Click += new System.EventHandler(this.addGrpBtn_Click);
            flowRibbon.Controls.Add(button);
        }

        /// <summary>
        /// Fills the toolbox below the ribbon: a Special section with the three built-in item
        /// kinds, then one titled section per top-level element of LayoutRibbon.xml. Toolbox items
        /// are never moved; a drop into the ribbon places a copy made by CopyItem.
        /// </summary>
        private void CreateButtonToolbox()
        {
            flowBottom.SuspendLayout();

            LabelX specialLabel = new LabelX();
            specialLabel.BackgroundStyle.CornerType = eCornerType.Square;
            specialLabel.AutoSize = true;
            specialLabel.Text = "Special";
            specialLabel.Font = new Font("Segoe UI", 16F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, 0);
            flowBottom.Controls.Add(specialLabel);
            Project.Project.Instance.settings.ThemeControl(specialLabel);
            specialLabel.BackColor = Color.Transparent;

            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Location = new Point(0, 0);
            panel.Margin = new Padding(0);
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.AutoSize = true;
            panel.WrapContents = true;
            flowBottom.Controls.Add(panel);
            Project.Project.Instance.settings.ThemeControl(panel);
            panel.BackColor = Color.Transparent;

            // Renaming cycle button template; it starts with an empty sub item list, and
            // ExportRibbon skips cycle buttons that still have no sub items.
            LabelX cycleBtn = CreateCycleButton();
            ItemInfo itm = new ItemInfo();
            itm.topControl = cycleBtn;
            itm.normalText = "Renaming Cycle Button";
            itm.cycleText = "Renaming Cycle Button";
            itm.size = 32;
            itm.inToolbox = true;
            itm.isCycleButton = true;
            itm.subItems = new List<Control>();
            cycleBtn.Tag = itm;
            panel.Controls.Add(cycleBtn);


            // The info is created first because CreateFixedTextCycleButton stores its text box in
            // it and sets it as Tag on the panel, label and text box.
            ItemInfo cycleInfo = new ItemInfo();
            PanelEx cycleBtn2 = CreateFixedTextCycleButton(cycleInfo);
            cycleInfo.topControl = cycleBtn2;
            cycleInfo.normalText = "Fixed Text Cycle Button";
            cycleInfo.cycleText = "Fixed Text Cycle Button";
            cycleInfo.size = 32;
            cycleInfo.inToolbox = true;
            cycleInfo.isCycleButton = true;
            cycleInfo.subItems = new List<Control>();
            panel.Controls.Add(cycleBtn2);

            // Grid template; it has no subItems list, so it can never open a dropdown.
            ItemInfo gridInfo = new ItemInfo();
            TableLayoutPanel gridBtn = CreateButtonGrid(gridInfo);
            gridInfo.topControl = gridBtn;
            gridInfo.inToolbox = true;
            gridInfo.isGrid = true;
            panel.Controls.Add(gridBtn);

            //Add every other button in the toolbox
            string ribbonFile = Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\LayoutRibbon.xml";

            // Without the layout file only the Special section is shown.
            if (File.Exists(ribbonFile))
            {
                XDocument xdoc = XDocument.Load(ribbonFile);
                Dictionary<string, XElement> byLabel = new Dictionary<string, XElement>(); //Sort by label before adding them to the panel

                foreach (XElement child in xdoc.Root.Elements())
                {
                    // ExportRibbon writes this same attribute on its Home element, so a Home tab
                    // written by it would be skipped here.
                    string dontAddToCustomizeToolbox = child.Attributes("dontAddToCustomizeToolbox")?.FirstOrDefault()?.Value;
                    string label = child.Attributes("text")?.FirstOrDefault()?.Value ?? "";

                    if (dontAddToCustomizeToolbox == "true") continue; //Don't add Button grids to toolbox again
                    // Top-level text values must be unique: Dictionary.Add throws on a duplicate,
                    // and nothing here catches it.
                    byLabel.Add(label, child); //Otherwise, add it to our sorted dictionary for reading in later
                }

                //Read in buttons in correct order
                foreach (string label in byLabel.Keys.OrderBy(x => x, new CompoundStringCompare()))
                {
                    XElement ribbon = byLabel[label];

                    specialLabel = new LabelX();
                    specialLabel.BackgroundStyle.CornerType = eCornerType.Square;
                    specialLabel.AutoSize = true;
                    specialLabel.Text = label;
                    specialLabel.Font = new Font("Segoe UI", 16F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, 0);
                    flowBottom.Controls.Add(specialLabel);
                    Project.Project.Instance.settings.ThemeControl(specialLabel);
                    specialLabel.BackColor = Color.Transparent;

                    panel = new FlowLayoutPanel();
                    panel.Location = new Point(0, 0);
                    panel.Margin = new Padding(0);
                    panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    panel.AutoSize = true;
                    panel.WrapContents = true;
                    flowBottom.Controls.Add(panel);
                    Project.Project.Instance.settings.ThemeControl(panel);
                    panel.BackColor = Color.Transparent;

                    //Group the toolbox buttons together, then add them all in order
                    Dictionary<string, HashSet<Control>> groupedButtons = new Dictionary<string, HashSet<Control>>();
                    ReadToolboxButtons(ribbon, ref groupedButtons);
                    // Buttons with the same label share one HashSet and so are added next to each
                    // other.
                    foreach (string key in groupedButtons.Keys.OrderBy(x => x, new CompoundStringCompare()))
                    {
                        foreach (Control groupedItm in groupedButtons[key])
                        {
                            panel.Controls.Add(groupedItm);
                        }
                    }

                }
            }
            flowBottom.ResumeLayout();
        }

        /// <summary>
        /// Walks the element tree depth first. An element with children is only a container, so a
        /// cycle button's sub buttons are listed individually while the cycle button itself is not;
        /// a leaf Button without a label attribute is skipped.
        /// </summary>
        private void ReadToolboxButtons(XElement ele, ref Dictionary<string, HashSet<Control>> byLabel)
        {
            if (ele == null) return;
            // A Button with nested elements takes this branch too, so only its children are added.
            if (ele.HasElements)
            {
                //loop through and set elements
                foreach (XElement child in ele.Elements())
                {
                    ReadToolboxButtons(child, ref byLabel);
                }

            }
            else if (ele.Name == "Button")
            {
                string text = ele.Attributes("label")?.FirstOrDefault()?.Value;
                if (text == null)
                    return;
                string icon = ele.Attributes("icon")?.FirstOrDefault()?.Value;
                string sizeStr = ele.Attributes("size")?.FirstOrDefault()?.Value;
                string tag = ele.Attributes("tag")?.FirstOrDefault()?.Value;

                int size = 32;
                if (sizeStr != null)
                    Int32.TryParse(sizeStr, out size);

                LabelX label = CreateButton(text, icon, size);
                // element is left null so ExportRibbon builds a new Button element from these
                // fields for any copy dropped in the ribbon.
                ItemInfo info = new ItemInfo
                {
                    currentDisplayedIconSize = size,
                    topControl = label,
                    element = null,
                    normalText = text,
                    cycleText = ele.Attributes("cycleText")?.FirstOrDefault()?.Value ?? text,
                    inToolbox = true,
                    size = size,
                    icon = icon,
                    command = ele.Attributes("command")?.FirstOrDefault()?.Value,
                    tooltip = ele.Attributes("tooltip")?.FirstOrDefault()?.Value,
                    buttonTag = tag
                };
                label.Tag = info;

                // Labels are grouped by text, so two buttons named alike end up in the same set.
                if(!byLabel.ContainsKey(text))
                    byLabel.Add(text, new HashSet<Control>());
                byLabel[text].Add(label);
            }

            
        }

        /// <summary>
        /// Builds a 69 by 69 label button with its icon above the text, padded 2 pixels at the top,
        /// and wires all five item mouse handlers. The caller sets Tag to its ItemInfo.
        /// </summary>
        private LabelX CreateButton(string buttonName, string icon, int iconSize = 32)
        {
            LabelX label = new LabelX();
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.ImagePosition = eImagePosition.Top;
            label.Size = new Size(69, 69);
            label.Text = buttonName;
            label.Font = new Font("Segoe UI", 8F);
            label.WordWrap = true;
            label.TextAlignment = StringAlignment.Center;

            if (!String.IsNullOrWhiteSpace(icon))
            {
                // Without an icon name the label shows text only.
                label.Image = AddPaddingToImage(RibbonXMLReader.IconHelper(icon, iconSize));
            }

            label.BorderType = eBorderType.SingleLine;

            Project.Project.Instance.settings.ThemeControl(label);

            label.MouseDown += new MouseEventHandler(Item_MouseDown);
            label.MouseUp += new MouseEventHandler(Item_MouseUp);
            label.MouseMove += new MouseEventHandler(Item_MouseMove);
            label.MouseEnter += new EventHandler(Item_MouseEnter);
            label.MouseLeave += new EventHandler(Item_MouseLeave);


            return label;
        }

        /// <summary>
        /// Renaming cycle button: its arrow strip image sits at the bottom, in the area that
        /// DetermineWhatMouseIsOver reports as isOverCycleArrow.
        /// </summary>
        private LabelX CreateCycleButton()
        {
            LabelX label = new LabelX();
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.ImagePosition = eImagePosition.Top;
            label.Size = new Size(69, 69);
            label.Font = new Font("Segoe UI", 8F);
            label.Text = "Renaming Cycle Button";
            label.WordWrap = true;
            label.TextAlignment = StringAlignment.Center;
            label.BorderType = eBorderType.SingleLine;
            label.ImagePosition = eImagePosition.Bottom;
            // The shared image is referenced, not copied.
            label.Image = cycleBtnImage;

            Project.Project.Instance.settings.ThemeControl(label);

            label.MouseDown += new MouseEventHandler(Item_MouseDown);
            label.MouseUp += new MouseEventHandler(Item_MouseUp);
            label.MouseMove += new MouseEventHandler(Item_MouseMove);
            label.MouseEnter += new EventHandler(Item_MouseEnter);
            label.MouseLeave += new EventHandler(Item_MouseLeave);

            return label;
        }

        /// <summary>
        /// Fixed text cycle button: an outer panel holding an editable text box over a label with
        /// the arrow strip. Only the label gets mouse handlers, so clicks in the text box edit the
        /// text rather than start a drag; the text box text is exported as the label.
        /// </summary>
        private PanelEx CreateFixedTextCycleButton(ItemInfo info, string text = "Text")
        {
            PanelEx outerBtn = new PanelEx();
            outerBtn.MinimumSize =
            outerBtn.MaximumSize =
            outerBtn.Size = new Size(69, 69);

            LabelX label = new LabelX();
            label.BackgroundStyle.CornerType = eCornerType.Square;
            label.Margin = new Padding(0);
            label.ImagePosition = eImagePosition.Bottom;
            label.Size = new Size(69, 69);
            label.Font = new Font("Segoe UI", 8F);
            label.Text = "Fixed Text Cycle Button";
            label.WordWrap = true;
            label.TextAlignment = StringAlignment.Center;
            label.TextLineAlignment = StringAlignment.Near;
            label.BorderType = eBorderType.SingleLine;
            label.ImagePosition = eImagePosition.Bottom;
            label.Image = cycleBtnImage;

            TextBoxX txtBtn = new TextBoxX();
            txtBtn.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            txtBtn.BackColor = Color.White;
            txtBtn.Border.Class = "TextBoxBorder";
            txtBtn.Border.CornerType = eCornerType.Square;
            txtBtn.DisabledBackColor = Color.White;
            txtBtn.ForeColor = Color.Black;
            txtBtn.Location = new Point(3, 1);
            txtBtn.PreventEnterBeep = true;
            txtBtn.Font = new Font("Segoe UI", 8F);
            txtBtn.MaximumSize = new Size(67, 20);
            txtBtn.MinimumSize = new Size(67, 20);
            // The 67 pixel maximum limits this 128 width to 67.
            txtBtn.Size = new Size(128, 20);
            txtBtn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtBtn.Text = text;
            txtBtn.Margin = new Padding(0);
            txtBtn.Location = new Point(1, 31);

            info.cycleTextbox = txtBtn;

            // Added first, the text box sits at the front of the z-order, above the label.
            outerBtn.Controls.Add(txtBtn);
            outerBtn.Controls.Add(label);

            Project.Project.Instance.settings.ThemeAllControls(outerBtn);

            // Handlers go on the label only; Item_MouseDown resolves it to the outer panel through
            // ItemInfo.topControl.
            label.MouseDown += new MouseEventHandler(Item_MouseDown);
            label.MouseUp += new MouseEventHandler(Item_MouseUp);
            label.MouseMove += new MouseEventHandler(Item_MouseMove);
            label.MouseEnter += new EventHandler(Item_MouseEnter);
            label.MouseLeave += new EventHandler(Item_MouseLeave);

            //So the label is the stuff you actually want, btnTxt and outerBtn are purely for detection of moving their mouseLocation is the same as the label so don't bother detecting on them
            outerBtn.Tag = info;
            label.Tag = info;
            txtBtn.Tag = info;

            return outerBtn;
        }

        /// <summary>
        /// Builds a 69 by 69 table of nine blank cells. Mouse handlers on cells and table let drags
        /// start anywhere on it; enter and leave come from a ContainerMessageFilter because the
        /// table's own events also fire when the pointer crosses into a cell.
        /// </summary>
        private TableLayoutPanel CreateButtonGrid(ItemInfo info)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.ColumnCount = 3;
            table.RowCount = 3;
            table.MinimumSize = table.MaximumSize = table.Size = new Size(69, 69);
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 22));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 23));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 22));
            table.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

            table.Tag = info;

            // x is the column and y the row, matching Controls.Add(control, column, row).
            for (int x = 0; x < 3; x++)
            {
                for(int y = 0; y < 3; y++)
                {
                    LabelX rect = CreateRect16Buffer();
                    table.Controls.Add(rect, x, y);
                    rect.MouseDown += new MouseEventHandler(Item_MouseDown);
                    rect.MouseUp += new MouseEventHandler(Item_MouseUp);
                    rect.MouseMove += new MouseEventHandler(Item_MouseMove);
                }
            }

            Project.Project.Instance.settings.ThemeControl(table);

            table.MouseDown += new MouseEventHandler(Item_MouseDown);
            table.MouseUp += new MouseEventHandler(Item_MouseUp);
            table.MouseMove += new MouseEventHandler(Item_MouseMove);

            // Created after the cells are added, so the handle walk in its constructor includes
            // all nine cells.
            info.cmf = new ContainerMessageFilter(table);
            info.cmf.MouseEnter += new EventHandler(Item_MouseEnter);
            info.cmf.MouseLeave += new EventHandler(Item_MouseLeave);
            // The filter stays registered with the application until DisposeItem removes it.
            Application.AddMessageFilter(info.cmf);

            return table;
        }

        #endregion

        /// <summary>
        /// Makes a fresh item from an existing one: new ItemInfo with inToolbox and inCycle
        /// cleared, sub items copied recursively, and new controls from CopyItemControl. A control
        /// without ItemInfo gives null.
        /// </summary>
        private Control CopyItem(Control orig)
        {
            ItemInfo info = orig.Tag as ItemInfo;
            if (info != null)
            {
                ItemInfo origInfo = new ItemInfo
                {
                    element = info.element,
                    inToolbox = false,
                    inCycle = false,
                    isCycleButton = info.isCycleButton,
                    isGrid = info.isGrid,
                    normalText = info.normalText,
                    cycleText = info.cycleText,
                    size = info.size,
                    icon = info.icon,
                    command = info.command,
                    tooltip = info.tooltip,
                    buttonTag = info.buttonTag
                };

                // Sub items are copied rather than shared, so the copy and the original can be
                // changed or disposed independently.
                if (info.subItems != null)
                {
                    origInfo.subItems = new List<Control>();
                    foreach (Control subitm in info.subItems)
                    {
                        origInfo.subItems.Add(CopyItem(subitm));
                    }
                }

                // The copy's topControl is the new outer control, so later drags move the copy.
                Control c = CopyItemControl(orig, origInfo);
                c.Tag = origInfo;
                origInfo.topControl = c;
                return c;
            }
            return null; //Can't happen 
        }

        /// <summary>
        /// Rebuilds a control by its type (label, panel, text box or grid), then copies its child
        /// controls recursively with the same info. Grids get nine new blank cells rather than
        /// copies of the original cells.
        /// </summary>
        private Control CopyItemControl(Control orig, ItemInfo info)
        {
            Control returnControl = null;
            LabelX origAsLabel = orig as LabelX;
            if (origAsLabel != null)
            {
                LabelX label = new LabelX();
                label.BackgroundStyle.CornerType = origAsLabel.BackgroundStyle.CornerType;
                label.ImagePosition = origAsLabel.ImagePosition;
                label.MinimumSize = origAsLabel.MinimumSize;
                label.MaximumSize = origAsLabel.MaximumSize;
                label.Size = origAsLabel.Size;
                label.Text = origAsLabel.Text;
                label.WordWrap = origAsLabel.WordWrap;
                label.TextAlignment = origAsLabel.TextAlignment;
                label.TextLineAlignment = origAsLabel.TextLineAlignment;
                label.Image = RibbonXMLReader.IconHelper(info.icon, info.size);
                info.currentDisplayedIconSize = info.size;
                label.ImagePosition = origAsLabel.ImagePosition;
                label.BorderType = origAsLabel.BorderType;
                label.Font = origAsLabel.Font;
                label.BackColor = origAsLabel.BackColor;
                label.ForeColor = origAsLabel.ForeColor;
                label.Location = origAsLabel.Location;

                label.MouseDown += new MouseEventHandler(Item_MouseDown);
                label.MouseUp += new MouseEventHandler(Item_MouseUp);
                label.MouseMove += new MouseEventHandler(Item_MouseMove);
                label.MouseEnter += new EventHandler(Item_MouseEnter);
                label.MouseLeave += new EventHandler(Item_MouseLeave);

                returnControl = label;
            }
            else
            {
                PanelEx origAsPanel = orig as PanelEx;
                if (origAsPanel != null)
                {
                    PanelEx panel = new PanelEx
                    {
                        MinimumSize = origAsPanel.MinimumSize,
                        MaximumSize = origAsPanel.MaximumSize,
                        Size = origAsPanel.Size,
                        ForeColor = origAsPanel.ForeColor,
                        BackColor = origAsPanel.BackColor,
                        Style =
                        {
                            BackColor1 = { Color = origAsPanel.Style.BackColor2.Color },
                            BackColor2 = { Color = origAsPanel.Style.BackColor2.Color },
                        },
                        Location = origAsPanel.Location
                    };

                    returnControl = panel;
                }
                else
                {
                    TextBoxX origAsTB = orig as TextBoxX;
                    if (origAsTB != null)
                    {
                        TextBoxX txtBtn = new TextBoxX();
                        txtBtn.Anchor = origAsTB.Anchor;
                        txtBtn.BackColor = origAsTB.BackColor;
                        txtBtn.Border.Class = origAsTB.Border.Class;
                        txtBtn.Border.CornerType = origAsTB.Border.CornerType;
                        txtBtn.DisabledBackColor = origAsTB.DisabledBackColor;
                        txtBtn.ForeColor = origAsTB.ForeColor;
                        txtBtn.Location = origAsTB.Location;
                        txtBtn.PreventEnterBeep = origAsTB.PreventEnterBeep;
                        txtBtn.Font = origAsTB.Font;
                        txtBtn.MaximumSize = origAsTB.MaximumSize;
                        txtBtn.MinimumSize = origAsTB.MinimumSize;
                        txtBtn.Size = origAsTB.Size;
                        txtBtn.TextAlign = origAsTB.TextAlign;
                        txtBtn.Text = origAsTB.Text;
                        txtBtn.Margin = origAsTB.Margin;
                        txtBtn.Location = origAsTB.Location;

                        returnControl = txtBtn;
                        info.cycleTextbox = txtBtn;
                    }
                    else
                    {
                        TableLayoutPanel origAsTable = orig as TableLayoutPanel;
                        if (origAsTable != null)
                        {
                            TableLayoutPanel table = new TableLayoutPanel();
                            table.ColumnCount = origAsTable.ColumnCount;
                            table.RowCount = origAsTable.RowCount;
                            table.MinimumSize = origAsTable.MinimumSize;
                            table.MaximumSize = origAsTable.MaximumSize;
                            table.Size = origAsTable.Size;
                            table.Padding = origAsTable.Padding;
                            table.Margin = origAsTable.Margin;
                            foreach (ColumnStyle col in origAsTable.ColumnStyles)
                            {
                                ColumnStyle colStyle = new ColumnStyle(col.SizeType, col.Width);
                                table.ColumnStyles.Add(colStyle);
                            }
                            foreach (RowStyle row in origAsTable.RowStyles)
                            {
                                RowStyle rowStyle = new RowStyle(row.SizeType, row.Height);
                                table.RowStyles.Add(rowStyle);
                            }
                            table.CellBorderStyle = origAsTable.CellBorderStyle;

                            returnControl = table;

                            for (int x = 0; x < 3; x++)
                            {
                                for (int y = 0; y < 3; y++)
                                {
                                    LabelX rect = CreateRect16Buffer();
                                    table.Controls.Add(rect, x, y);
                                    rect.MouseDown += new MouseEventHandler(Item_MouseDown);
                                    rect.MouseUp += new MouseEventHandler(Item_MouseUp);
                                    rect.MouseMove += new MouseEventHandler(Item_MouseMove);
                                }
                            }

                            table.MouseDown += new MouseEventHandler(Item_MouseDown);
                            table.MouseUp += new MouseEventHandler(Item_MouseUp);
                            table.MouseMove += new MouseEventHandler(Item_MouseMove);
                            info.cmf = new ContainerMessageFilter(table);
                            info.cmf.MouseEnter += new EventHandler(Item_MouseEnter);
                            info.cmf.MouseLeave += new EventHandler(Item_MouseLeave);
                            Application.AddMessageFilter(info.cmf);
                        }
                    }
                }
            }

            // Every control in the copy points at the same info, like the original.
            returnControl.Tag = info;

            // Grids are excluded because their cells were just created above.
            if (orig.Controls != null && !(orig is TableLayoutPanel))
            {
                foreach (Control subCtrl in orig.Controls)
                {
                    returnControl.Controls.Add(CopyItemControl(subCtrl, info));
                }
            }

            return returnControl;
        }

        /// <summary>
        /// Releases one item: drops its cached location, releases its sub items recursively,
        /// unregisters a grid's message filter and clears Tags under its top control before
        /// disposing the control passed in.
        /// </summary>
        private void DisposeItem(object itm)
        {
            Control itmControl = itm as Control;
            if (itmControl != null)
            {
                trueLocationLookup.Remove(itmControl);
                ItemInfo info = itmControl.Tag as ItemInfo;
                if (info != null)
                {
                    // Sub items are disposed first because they are not children of the item's
                    // control.
                    if (info.subItems != null)
                    {
                        foreach (Control subitm in info.subItems)
                        {
                            DisposeItem(subitm);
                        }
                        info.subItems = null;
                        itmControl.Tag = null;
                    }

                    info.cycleTextbox = null;
                    // A filter left registered would keep receiving mouse messages after the grid
                    // is gone.
                    if (info.cmf != null)
                    {
                        Application.RemoveMessageFilter(info.cmf);
                        info.cmf = null;
                    }

                    // Clears Tag on the top control and all its descendants, so no disposed
                    // control still leads to this item.
                    DisposeItemWalk(info.topControl);
                }

                itmControl.Dispose();
            }
        }

        // This is a hack to clear out references from a disposed item to its containing group
        private void DisposeItemWalk(Control current)
        {
            // Walks the control tree recursively; null entries from the cast end the walk for that
            // branch.
            if(current != null)
            {
                current.Tag = null;
                if (current.Controls != null)
                {
                    foreach (Object ctrl in current.Controls)
                    {
                        DisposeItemWalk(ctrl as Control);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a group's width to the sum of its items' and buffers' widths plus 3 each. Trace:
        /// buffer 7, button 69, buffer 7 gives 10 + 72 + 10 = 92, raised to the 128 minimum; two
        /// buttons give 174.
        /// </summary>
        private void ResizeGroupTable(TableLayoutPanel tbl)
        {
            GroupInfo info = tbl.Tag as GroupInfo;
            if (info != null)
            {
                int width = 0;
                trueLocationLookup.Remove(tbl);

                foreach (object itmObj in info.flow.Controls)
                {
                    Control itm = itmObj as Control;
                    if (itm != null)
                    {
                        trueLocationLookup.Remove(itm);
                        // Buffers are LabelX too, so they count toward the width.
                        if (itm is LabelX || itm is PanelEx || itm is TableLayoutPanel)
                            width += itm.Width + 3;
                    }
                }

                // The table's minimum width keeps short groups at 128.
                if (width < tbl.MinimumSize.Width)
                    width = tbl.MinimumSize.Width;

                tbl.Width = width;

                //Invalidate every groups true locations in the ribbon after this group in the rib

                int curGroupIndex = flowRibbon.Controls.GetChildIndex(tbl);
                foreach (object obj in flowRibbon.Controls)
                {
                    TableLayoutPanel itm = obj as TableLayoutPanel;
                    if (itm != null && flowRibbon.Controls.GetChildIndex(itm) > curGroupIndex)
                    {
                        trueLocationLookup.Remove(itm);
                        GroupInfo itmInfo = itm.Tag as GroupInfo;
                        if (itmInfo != null)
                        {
                            foreach (object childObj in itmInfo.flow.Controls)
                            {
                                Control child = childObj as Control;
                                if (child != null)
                                {
                                    trueLocationLookup.Remove(child);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the location of a control inside the flowRibbon, cycleDropdownFlow, or relative to the cycleDropdownForm
        /// </summary>
        private Point GetTrueLocation(Control ctrl)
        {
            // Results are cached per control and never refreshed by themselves; any change that
            // moves a control (resize, insert, remove, reposition of the dropdown) must remove the
            // affected entries first, or hit tests will use stale coordinates.
            if (trueLocationLookup.ContainsKey(ctrl))
                return trueLocationLookup[ctrl];

            // Locations are summed up the parent chain to the top-level control.
            // DetermineWhatMouseIsOver converts the mouse point through this same method, so both
            // sides of a hit test land in the same coordinate space.
            int x = ctrl.Location.X;
            int y = ctrl.Location.Y;
            bool isInCycleDropdown = false;
            Control topCtrl = ctrl;
            while (topCtrl.Parent != null)
            {
                topCtrl = topCtrl.Parent;
                // A control whose parent chain passes through flowRibbon is treated as being in
                // the ribbon; the flag name says dropdown, but it is set only for ribbon
                // descendants.
                if (topCtrl == flowRibbon)
                {
                    isInCycleDropdown = true;
                }
                x += topCtrl.Location.X;
                y += topCtrl.Location.Y;
            }

            // Ribbon controls are shifted back by 8 and 31 so their positions line up with mouse
            // points taken inside the ribbon.
            if (isInCycleDropdown)
            {
                x -= 8;
                y -= 31;
            }
            else if (topCtrl == cycleDropdownForm) //If we don't do this when we test intersection we end up adding this extra value 
            {
                x -= Project.Project.Instance.MDIForm.Location.X + 12;
                y -= Project.Project.Instance.MDIForm.Location.Y + 38;
            }

            Point truePoint;
            // For controls on the dropdown form the summed location is already in the same space
            // as the mouse point, so no PointToClient correction is added.
            if (topCtrl != cycleDropdownForm) //So the mouse point you give us can be relative to that control
            {
                // PointToClient of the origin adds the offset between the top-level control and
                // its client area.
                Point basePoint = topCtrl.PointToClient(new Point(0, 0));
                truePoint = new Point(x + basePoint.X, y + basePoint.Y);
            }
            else
            {
                truePoint = new Point(x, y);
            }

            //store so this is quick
            trueLocationLookup.Add(ctrl, truePoint);
            return truePoint;
        }

        /// <summary>
        /// Tests whether a point from DetermineWhatMouseIsOver falls on a control. Edges are
        /// inclusive, so a 69 wide control at X 100 matches X 100 through 169.
        /// </summary>
        private bool isPointOver(Point pnt, Control ctrl, bool ignoreX = false, bool ignoreY = false)
        {
            Point truePos = GetTrueLocation(ctrl);
            int width = ctrl.Width; int height = ctrl.Height;
            // Buffers (labels tagged with an Image) are widened by 3 pixels on each side across
            // the flow direction, so the thin drop markers stay easy to hit. Example: a 7 wide
            // vertical buffer tests as 13 wide.
            if (ctrl is LabelX && ctrl.Tag is Image)
            {
                // In the dropdown the flow runs top to bottom, so the buffer is grown vertically
                // instead of horizontally.
                if (ctrl.Parent == cycleDropdownFlow)
                {
                    truePos.Y -= 3;
                    height += 6;
                }
                else
                {
                    truePos.X -= 3;
                    width += 6;
                }
            }

            // An ignored axis always matches, which lets callers test a row or column of items by
            // one coordinate.
            bool xMatches = ignoreX || (pnt.X >= truePos.X && pnt.X <= truePos.X + width);
            bool yMatches = ignoreY || (pnt.Y >= truePos.Y && pnt.Y <= truePos.Y + height);
            return xMatches && yMatches;
        }

        #region Mouse Functions
        private class MouseInfo //This is just a helper class, it holds the returned object for the method below to store all the data in a meaningful way
        {
            public bool isOverToolbox = false; //True when the mouse if over the toolbox
            public bool rightSide = false; //True when the mouse is on the right side of the overControl - For buffers, assume true always
            public bool topSide = false; //True when the mouse is over the top of the overControl
            public bool isOverCycleArrow = false; //True when the mouse is over the area of a button that shows it is a cycle button by hovering over it
            public bool isOverCycleDropdown = false; //True when the mouse is inside the cycle dropdown form - overControl will equal the closest control in the flow of the cycle dropdown however or the flow itself if too far from any control
            public bool isOverGrouplessPartOfRibbon = false; //True if the mouse is over the ribbon but outside of a group on the left side
            /// <summary>
            /// Zero-based cell of a grid under the pointer; only filled when the pointer is over a
            /// grid item.
            /// </summary>
            public int gridRow;
            public int gridCol;
            public Control overControl = null; //Holds the control the mouse is over, this includes buffers inside of the flows
        }

        //Returns an object of class MouseInfo filled with information about where the mouse is in relation to everything else
        private MouseInfo DetermineWhatMouseIsOver(Control sender, Point mouseLoc)
        {
            // Tests in order: the shown dropdown, the toolbox area, each group and its items, and
            // finally the groupless part of the ribbon. The first hit returns; if nothing matches,
            // overControl stays null.
            MouseInfo returnInfo = new MouseInfo();

            // e.Location is relative to the sender, so adding the sender's true location converts
            // it to the shared space used by every other hit test.
            Point sendersLoc = GetTrueLocation(sender);
            Point mouseLocInRib = new Point(sendersLoc.X + mouseLoc.X, sendersLoc.Y + mouseLoc.Y);
            // Only a shown dropdown is tested; a hidden form keeps its last bounds and would
            // otherwise catch points.
            if (cycleDropdownShown && isPointOver(mouseLocInRib, cycleDropdownForm))
            {
                returnInfo.isOverCycleDropdown = true;
                returnInfo.overControl = cycleDropdownFlow;
                foreach(object itmObj in cycleDropdownFlow.Controls)
                {
                    Control itm = itmObj as Control;
                    // Y alone decides the match inside the dropdown because its items are stacked
                    // in one column.
                    if(itm != null && isPointOver(mouseLocInRib, itm, ignoreX: true))
                    {
                        returnInfo.overControl = itm;

                        Point itmLoc = GetTrueLocation(itm);
                        // Halving an even-rounded height; for a 69 tall item halfHeight is 34, so
                        // Y at offset 34 still counts as top side.
                        int halfHeight = (itm.Height - itm.Height % 2) / 2;
                        returnInfo.topSide = mouseLocInRib.Y <= itmLoc.Y + halfHeight;

                        return returnInfo;
                    }
                }
            }

            // The toolbox is tested before the groups.
            if (isPointOver(mouseLocInRib, tblMain))
            {
                returnInfo.isOverToolbox = true;
            }
            else
            {
                foreach(object obj in flowRibbon.Controls)
                {
                    Control ctrl = obj as Control;
                    if (ctrl == null)
                        continue;
                    GroupInfo info = ctrl.Tag as GroupInfo;

                    // Only controls tagged with GroupInfo are groups; dividers and the Add Group
                    // button are not tested.
                    if (info != null && isPointOver(mouseLocInRib, ctrl))
                    {
                        foreach (object itmObj in info.flow.Controls)
                        {
                            Control itm = itmObj as Control;
                            if (itm != null)
                            {
                                if (itm.Tag is ItemInfo || itm.Tag is Image)
                                {
                                    // X alone decides the match inside a group because items sit
                                    // in one row.
                                    if (isPointOver(mouseLocInRib, itm, ignoreY: true))
                                    {
                                        returnInfo.overControl = itm;

                                        Point itmLoc = GetTrueLocation(itm);
                                        // For a 69 wide item halfWidth is 34, so X offset 34 and
                                        // beyond counts as the right side.
                                        int halfWidth = (itm.Width - itm.Width % 2) / 2;
                                        returnInfo.rightSide = mouseLocInRib.X >= itmLoc.X + halfWidth;

                                        ItemInfo itmInfo = itm.Tag as ItemInfo;
                                        if (itmInfo != null && itmInfo.isCycleButton)
                                        {
                                            // The bottom CycleButtonArrowSize (16) pixels of a
                                            // cycle button are its arrow strip. For a 69 tall
                                            // button that is offsets 53 to 69.
                                            returnInfo.isOverCycleArrow = mouseLocInRib.Y >= GetTrueLocation(itm).Y + itm.Height - CycleButtonArrowSize;
                                        }

                                        TableLayoutPanel itmGrid = itm as TableLayoutPanel;
                                        if (itmGrid != null && itm.Tag is ItemInfo)
                                        {
                                            // Cells are counted in 23 pixel steps from the grid's
                                            // left edge and clamped to the last column, so points
                                            // on the far right still map to column 2. Example:
                                            // offset 50 gives column 2.
                                            int itmX = itmLoc.X + 23;
                                            while (mouseLocInRib.X > itmX)
                                            {
                                                itmX += 23;
                                                returnInfo.gridCol += 1;
                                            }
                                            if (returnInfo.gridCol >= itmGrid.ColumnCount)
                                            {
                                                returnInfo.gridCol = itmGrid.ColumnCount - 1;
                                            }

                                            // Rows use the same 23 pixel steps; Y offset 30 gives
                                            // row 1 and 50 gives row 2.
                                            int itmY = itmLoc.Y + 23;
                                            while (mouseLocInRib.Y > itmY)
                                            {
                                                itmY += 23;
                                                returnInfo.gridRow += 1;
                                            }
                                            if (returnInfo.gridRow >= itmGrid.RowCount)
                                            {
                                                returnInfo.gridRow = itmGrid.RowCount - 1;
                                            }
                                        }

                                        return returnInfo;
                                    }
                                }
                            }
                        }
                        // Inside a group but not over any item, the group's flow is returned so
                        // the drop goes to its end.
                        returnInfo.overControl = info.flow;
                        return returnInfo;
                    }
                }

                // Only Y is checked, so anything beside or between groups at ribbon height counts
                // as the groupless part.
                if (isPointOver(mouseLocInRib, flowRibbon, ignoreX: true))
                {
                    returnInfo.isOverGrouplessPartOfRibbon = true;
                }
            }

            // Returned with overControl null when the pointer is over none of the tested areas,
            // which makes Item_MouseMove drop any highlight.
            return returnInfo;
        }

        /// <summary>
        /// Recurses into children so every label of a grid or fixed text cycle button takes the
        /// colour; buffers are skipped because their Tag is an Image.
        /// </summary>
        private void AppearSelected(Control ctrl)
        {
            if (ctrl == null)
                return;

            LabelX btn = ctrl as LabelX;
            if (btn != null && ctrl.Tag is ItemInfo) //Always true unless buffer
            {
                btn.BackColor = Project.Project.Instance.settings.ComboSelectedBtnColor;
            }
            else
            {
                TableLayoutPanel grid = ctrl as TableLayoutPanel;
                if (grid != null)
                {
                    grid.BackColor = Project.Project.Instance.settings.ComboSelectedBtnColor;
                }
            }

            if (ctrl.Controls != null)
            {
                foreach (object child in ctrl.Controls)
                {
                    AppearSelected(child as Control);
                }
            }
        }

        /// <summary>
        /// Same recursion as AppearSelected with the hover colour.
        /// </summary>
        private void AppearMouseOver(Control ctrl)
        {
            if (ctrl == null)
                return;

            LabelX btn = ctrl as LabelX;
            if (btn != null && ctrl.Tag is ItemInfo)
            {
                btn.BackColor = Project.Project.Instance.settings.SOO2GridColumnHeaderMouseOverColor;
            }
            else
            {
                TableLayoutPanel grid = ctrl as TableLayoutPanel;
                if (grid != null)
                {
                    grid.BackColor = Project.Project.Instance.settings.SOO2GridColumnHeaderMouseOverColor;
                }
            }

            if (ctrl.Controls != null)
            {
                foreach (object child in ctrl.Controls)
                {
                    AppearMouseOver(child as Control);
                }
            }
        }

        /// <summary>
        /// Resets the background colour set by the other two Appear methods; panels that are
        /// neither labels nor tables keep their colour.
        /// </summary>
        private void AppearNormal(Control ctrl)
        {
            if (ctrl == null)
                return;

            LabelX btn = ctrl as LabelX;
            if (btn != null && ctrl.Tag is ItemInfo)
            {
                btn.BackColor = Project.Project.Instance.settings.BackGroundColor;
            }
            else
            {
                TableLayoutPanel grid = ctrl as TableLayoutPanel;
                if (grid != null)
                {
                    grid.BackColor = Project.Project.Instance.settings.BackGroundColor;
                }
            }

            if (ctrl.Controls != null)
            {
                foreach (object child in ctrl.Controls)
                {
                    AppearNormal(child as Control);
                }
            }
        }


        #endregion

        #region Mouse Events

        /// <summary>
        /// Clicking one of a grid's blank cells selects the grid itself, since blank cells carry no
        /// ItemInfo.
        /// </summary>
        void Item_MouseDown(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                ItemInfo itmInfo = ctrl.Tag as ItemInfo;
                if (itmInfo != null)
                {
                    // The top control is stored, so clicking the inner label of a fixed text cycle
                    // button drags the whole panel.
                    selectedItem = itmInfo.topControl;
                    AppearSelected(itmInfo.topControl);
                    // Seeding from inToolbox means a click without a drag leaves a toolbox item in
                    // place and does not delete a ribbon item.
                    mouseOverToolbox = itmInfo.inToolbox;
                    mouseOverGrouplessPartOfRibbon = false;
                }
                else if (ctrl.Tag is Image)
                {
                    TableLayoutPanel grid = ctrl.Parent as TableLayoutPanel;
                    if (grid != null)
                    {
                        ItemInfo gridInfo = grid.Tag as ItemInfo;
                        if (gridInfo != null)
                        {
                            selectedItem = gridInfo.topControl;
                            AppearSelected(gridInfo.topControl);
                            mouseOverToolbox = gridInfo.inToolbox;
                            mouseOverGrouplessPartOfRibbon = false;
                        }
                    }
                }
            }
        }

        void Item_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a drag in one of three ways: delete the item when it is a ribbon item released
            // over the toolbox with no buffer highlighted, warn when released beside the groups,
            // or move or copy it into the highlighted buffer. The item's look is reset and a
            // change is logged whenever a drag was in progress.
            if (selectedItem != null)
            {
                AppearNormal(selectedItem);
                ItemInfo itmInfo = selectedItem.Tag as ItemInfo;
                if (itmInfo != null)
                {
                    //Check if we are deleting the item
                    if (highlightedBuffer == null)
                    {
                        // Only items not in the toolbox can be deleted; toolbox items are
                        // templates.
                        if (!itmInfo.inToolbox && mouseOverToolbox)
                        {
                            FlowLayoutPanel bufferPanel = selectedItem.Parent as FlowLayoutPanel;
                            if (bufferPanel != null)
                            {
                                int index = bufferPanel.Controls.GetChildIndex(selectedItem);

                                //Delete the buffer after it if necessary and it exists
                                if (index + 1 < bufferPanel.Controls.Count)
                                {
                                    // The buffer after the item goes with it, so buffer, A,
                                    // buffer, B, buffer becomes buffer, B, buffer after deleting
                                    // A.
                                    Control otherBuffer = null;
                                    for (int x = index + 1; x < bufferPanel.Controls.Count; x++)
                                    {
                                        Control itm = bufferPanel.Controls[x];
                                        if (itm.Tag is Image && itm is LabelX)
                                        {
                                            otherBuffer = itm;
                                            break;
                                        }
                                    }
                                    if (otherBuffer != null)
                                    {
                                        trueLocationLookup.Remove(otherBuffer);
                                        bufferPanel.Controls.Remove(otherBuffer);
                                    }
                                }

                                // The index was taken before the buffer removal, and the removed
                                // buffer lies after it, so the index still points at selectedItem.
                                Control toDelete = bufferPanel.Controls[index];
                                bufferPanel.Controls.Remove(selectedItem);
                                DisposeItem(toDelete);

                                // Checks whether any item remains in the flow; buffers alone do
                                // not count.
                                bool subItems = false;
                                Control firstBuffer = null; //Buffers placed before or after already placed
                                foreach (object itmObj in bufferPanel.Controls)
                                {
                                    Control itm = itmObj as Control;
                                    if (itm != null)
                                    {
                                        if (itm.Tag is ItemInfo)
                                        {
                                            subItems = true;
                                            break;
                                        }
                                        else if (itm.Tag is Image)
                                        {
                                            firstBuffer = itm;
                                        }
                                    }
                                }
                                // A group or dropdown left with no items gets its single large
                                // square buffer back, which keeps its minimum size and gives a
                                // drop target.
                                if (!subItems)
                                {
                                    //Restore group size (so at least 1 button)
                                    if (firstBuffer != null)
                                    {
                                        bufferPanel.Controls.Remove(firstBuffer);
                                        trueLocationLookup.Remove(firstBuffer);
                                    }
                                    bufferPanel.Controls.Add(CreateRectBuffer());
                                }

                                // A group is resized; the dropdown is resized and its contents
                                // saved back to its cycle button's subItems.
                                GroupInfo groupInfo = bufferPanel.Tag as GroupInfo;
                                if (groupInfo != null)
                                {
                                    ResizeGroupTable(groupInfo.table);
                                }
                                else if(bufferPanel == cycleDropdownFlow)
                                {
                                    ResizeCycleDropdown();
                                    SaveCycleDropdown();
                                }
                            }
                            else
                            {
                                //Check if button is part of a grid, in which case place a buffer square instead
                                TableLayoutPanel grid_ = selectedItem.Parent as TableLayoutPanel;
                                if (grid_ != null)
                                {
                                    ItemInfo info = grid_.Tag as ItemInfo;
                                    if (info != null)
                                    {
                                        TableLayoutPanelCellPosition position = grid_.GetCellPosition(selectedItem);
                                        grid_.Controls.Remove(selectedItem);
                                        // The message filter tracks window handles; it must drop
                                        // the old handle and add the new one or enter and leave
                                        // events stop matching the grid.
                                        info.cmf.RemoveChild(selectedItem);
                                        DisposeItem(selectedItem);
                                        LabelX insertsBuffer = CreateRect16Buffer();
                                        grid_.Controls.Add(insertsBuffer, position.Column, position.Row);
                                        info.cmf.AddChild(insertsBuffer);
                                    }
                                }
                            }

                        }
                        else if(mouseOverGrouplessPartOfRibbon)
                        {
                            UI.ShowNotificationBar("Buttons cannot be placed outside of a group.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                        }
                        //If mouse isn't moving anything and mouse wasn't over the toolbox then it put the button back in the same spot it was before
                    }
                    else
                    {
                        // Move or copy into the highlighted buffer. bufferPanel and grid describe
                        // where the item comes from, insertPanel and insertGrid where it goes; one
                        // of each pair is null.
                        bool invalidMove = false;
                        FlowLayoutPanel bufferPanel = selectedItem.Parent as FlowLayoutPanel;
                        FlowLayoutPanel insertPanel = highlightedBuffer.Parent as FlowLayoutPanel;
                        TableLayoutPanel grid = selectedItem.Parent as TableLayoutPanel;
                        TableLayoutPanel insertGrid = highlightedBuffer.Parent as TableLayoutPanel;

                        int bufferIndex = 0;
                        if (bufferPanel != null)
                        {
                            bufferIndex = selectedItem.Parent.Controls.GetChildIndex(selectedItem);
                        }

                        // Stays 0 when the target is a grid cell, where the cell position is used
                        // instead.
                        int insertIndex = 0;
                        if (insertPanel != null)
                        {
                            insertIndex = highlightedBuffer.Parent.Controls.GetChildIndex(highlightedBuffer);
                        }

                        // Dropping onto the buffer right before or after the item would leave it
                        // in place, so it is rejected as a no-op.
                        Control bufferBefore = null; Control bufferAfter = null; //Don't allow putting right back where it was
                        if (bufferPanel != null)
                        {
                            for (int x = bufferIndex - 1; x >= 0; x--)
                            {
                                Control itm = bufferPanel.Controls[x];
                                if (itm.Tag is Image && itm is LabelX)
                                {
                                    bufferBefore = itm;
                                    break;
                                }
                            }

                            for (int x = bufferIndex + 1; x < bufferPanel.Controls.Count; x++)
                            {
                                Control itm = bufferPanel.Controls[x];
                                if (itm.Tag is Image && itm is LabelX)
                                {
                                    bufferAfter = itm;
                                    break;
                                }
                            }

                            // With buffer, A, buffer, dropping A on either neighbouring buffer
                            // would give the same layout.
                            if (highlightedBuffer == bufferBefore || highlightedBuffer == bufferAfter)
                            {
                                invalidMove = true;
                            }
                        }

                        if (!invalidMove)
                        {
                            //Just swapping positions in the same group - somewhat complicated since you could have buffers before or after the items - or neither, hence all the special buffer placements
                            if (!itmInfo.inToolbox)
                            {
                                if (bufferPanel != null)
                                {
                                    // Removing the following buffer together with the item keeps
                                    // the alternation: b1, A, b2, B, b3 becomes b1, B, b3.
                                    if (bufferAfter != null)
                                    {
                                        bufferPanel.Controls.Remove(bufferAfter);
                                        trueLocationLookup.Remove(bufferAfter);
                                    }
                                    // After a removal from the same panel the target buffer's
                                    // index may have shifted, so it is read again.
                                    bufferPanel.Controls.Remove(selectedItem);

                                    //Fix insert index to point to insertBuffer again
                                    if (bufferPanel == insertPanel)
                                    {
                                        insertIndex = highlightedBuffer.Parent.Controls.GetChildIndex(highlightedBuffer);
                                    }

                                    //Check to make sure we need a buffer now
                                    bool subItems = false;
                                    Control firstBuffer = null; //Buffers placed before or after already placed
                                    foreach (object itmObj in bufferPanel.Controls)
                                    {
                                        Control itm = itmObj as Control;
                                        if (itm != null)
                                        {
                                            if (itm.Tag is ItemInfo)
                                            {
                                                subItems = true;
                                                break;
                                            }
                                            else if (itm.Tag is Image)
                                            {
                                                firstBuffer = itm;
                                            }
                                        }
                                    }
                                    if (!subItems)
                                    {
                                        //Restore group size (so at least 1 button)
                                        if (firstBuffer != null)
                                        {
                                            bufferPanel.Controls.Remove(firstBuffer);
                                            trueLocationLookup.Remove(firstBuffer);
                                        }
                                        bufferPanel.Controls.Add(CreateRectBuffer());
                                    }

                                    // The source is resized here only when it differs from the
                                    // target; the target is resized after insertion.
                                    if (bufferPanel != insertPanel)
                                    {
                                        GroupInfo firstPanelInfo = bufferPanel.Tag as GroupInfo;
                                        if (firstPanelInfo != null)
                                        {
                                            ResizeGroupTable(firstPanelInfo.table);

                                            // The shown dropdown's cycle button sat in the changed
                                            // group and may have moved, so the dropdown is hidden.
                                            if (lastCycleBtnDropdownLoadedFor != null && cycleDropdownShown && lastCycleBtnDropdownLoadedFor.Parent == bufferPanel)
                                            {
                                                HideCycleDropdown();
                                            }
                                        }
                                        else if (bufferPanel == cycleDropdownFlow)
                                        {
                                            ResizeCycleDropdown();
                                            SaveCycleDropdown();
                                        }
                                    }

                                }
                                else if (grid != null)
                                {
                                    // Leaving a grid cell puts a blank in its place, as in the
                                    // delete path.
                                    ItemInfo info = grid.Tag as ItemInfo;
                                    if (info != null)
                                    {
                                        TableLayoutPanelCellPosition position = grid.GetCellPosition(selectedItem);
                                        grid.Controls.Remove(selectedItem);
                                        info.cmf.RemoveChild(selectedItem);
                                        LabelX insertBuffer = CreateRect16Buffer();
                                        grid.Controls.Add(insertBuffer, position.Column, position.Row);
                                        info.cmf.AddChild(insertBuffer);
                                    }
                                }
                            }

                            // If the target still only holds its square placeholder, that is
                            // swapped for a normal line buffer before insertion; highlightedBuffer
                            // is cleared, so the item goes to the index computed earlier.
                            if (insertPanel != null)
                            {
                                //remove buffers instead after insert 
                                bool subItems = false;
                                Control firstBuffer = null; //Buffers placed before or after already placed
                                foreach (object itmObj in insertPanel.Controls)
                                {
                                    Control itm = itmObj as Control;
                                    if (itm != null)
                                    {
                                        if (itm.Tag is ItemInfo)
                                        {
                                            subItems = true;
                                            break;
                                        }
                                        else if (itm.Tag is Image)
                                        {
                                            firstBuffer = itm;
                                        }
                                    }
                                }
                                if (!subItems)
                                {
                                    //Restore group size (so at least 1 button)
                                    if (firstBuffer != null)
                                    {
                                        insertPanel.Controls.Remove(firstBuffer);
                                        trueLocationLookup.Remove(firstBuffer);
                                    }
                                    insertPanel.Controls.Add(CreateIBuffer(insertPanel != cycleDropdownFlow));
                                    highlightedBuffer = null;
                                }
                            }


                            //Always do this
                            {
                                // The dragged item, or its copy when it came from the toolbox, is
                                // placed in the target here.
                                Control insertItm = selectedItem;
                                if (itmInfo.inToolbox)
                                {
                                    // Toolbox items are copied so the toolbox keeps its original;
                                    // ribbon items are moved.
                                    insertItm = CopyItem(selectedItem);
                                }
                                else
                                {
                                    trueLocationLookup.Remove(insertItm);
                                }
                                ItemInfo insertInfo = insertItm.Tag as ItemInfo;
                                // Items dropped into the dropdown are marked as cycle members.
                                if(insertPanel == cycleDropdownFlow)
                                {
                                    insertInfo.inCycle = true;
                                }
                                // In the dropdown the item shows cycleText, elsewhere normalText,
                                // both taken from the dragged item's info; a toolbox button
                                // without a cycleText attribute has its label in both.
                                if (insertPanel == cycleDropdownFlow)
                                {
                                    insertItm.Text = itmInfo.cycleText;
                                }
                                else
                                {
                                    insertItm.Text = itmInfo.normalText;
                                }
                                LabelX insertItm_ = insertItm as LabelX;
                                if (insertItm_ != null)
                                {
                                    // Buttons dropped into a grid cell are shown with 16 pixel
                                    // icons; back in a flow they return to their own size. The old
                                    // image is disposed before replacement.
                                    if (insertGrid != null && insertInfo.currentDisplayedIconSize != CycleButtonArrowSize)
                                    {
                                        insertItm_.Image.Dispose();
                                        insertItm_.Image = RibbonXMLReader.IconHelper(insertInfo.icon, CycleButtonArrowSize);
                                        insertInfo.currentDisplayedIconSize = CycleButtonArrowSize;
                                    }
                                    else if (insertPanel != null && !insertInfo.isCycleButton && insertInfo.currentDisplayedIconSize != insertInfo.size)
                                    {
                                        insertItm_.Image.Dispose();
                                        insertItm_.Image = RibbonXMLReader.IconHelper(insertInfo.icon, insertInfo.size);
                                        insertInfo.currentDisplayedIconSize = insertInfo.size;
                                    }
                                }

                                // Trace for insertion into b1, A, b2 at b2 (index 2): the item C
                                // is added at the end and moved to index 2, giving b1, A, C, b2;
                                // the new buffer goes to C's index, giving b1, A, b, C, b2.
                                if (insertPanel != null)
                                {
                                    insertPanel.Controls.Add(insertItm);
                                    // The item takes the buffer's index, pushing the buffer after
                                    // it; a new buffer is then placed before the item, keeping
                                    // buffer, item, buffer order.
                                    insertPanel.Controls.SetChildIndex(insertItm, insertIndex);
                                    insertIndex = insertPanel.Controls.GetChildIndex(insertItm);

                                    LabelX newBuffer = CreateIBuffer(insertPanel != cycleDropdownFlow);
                                    insertPanel.Controls.Add(newBuffer);
                                    insertPanel.Controls.SetChildIndex(newBuffer, insertIndex);

                                    // The target group grows to fit; in the dropdown the form is
                                    // resized and the cycle button's subItems are rebuilt from the
                                    // flow.
                                    GroupInfo firstPanelInfo = insertPanel.Tag as GroupInfo;
                                    if (firstPanelInfo != null)
                                    {
                                        ResizeGroupTable(firstPanelInfo.table);

                                        if (lastCycleBtnDropdownLoadedFor != null && cycleDropdownShown && lastCycleBtnDropdownLoadedFor.Parent == insertPanel)
                                        {
                                            HideCycleDropdown();
                                        }
                                    }
                                    else if (insertPanel == cycleDropdownFlow)
                                    {
                                        ResizeCycleDropdown();
                                        SaveCycleDropdown();
                                    }
                                }
                                else if (insertGrid != null)
                                {
                                    ItemInfo info = insertGrid.Tag as ItemInfo;
                                    if (info != null)
                                    {
                                        // A grid cell holds one control, so the highlighted blank
                                        // is removed and disposed and the item takes its cell.
                                        TableLayoutPanelCellPosition position = insertGrid.GetCellPosition(highlightedBuffer);
                                        insertGrid.Controls.Remove(highlightedBuffer);
                                        info.cmf.RemoveChild(highlightedBuffer);
                                        trueLocationLookup.Remove(highlightedBuffer);
                                        highlightedBuffer.Dispose();
                                        highlightedBuffer = null;
                                        insertGrid.Controls.Add(insertItm, position.Column, position.Row);
                                    }
                                }
                            }
                        }
                    }
                }
                // Logged after any drag, including one that changed nothing.
                UI.AddLogEntry("", "Change Home", "");
                selectedItem = null;
            }

            // The highlight is removed whether or not a drop happened.
            if (highlightedBuffer != null)
            {
                highlightedBuffer.Image = null;
                highlightedBuffer = null;
            }
        }

        void Item_MouseMove(object sender, MouseEventArgs e)
        {
            // Any move while the dropdown is closed cancels a pending show; it is restarted at the
            // end if the pointer is still on an arrow strip.
            if(!cycleDropdownShown && cycleBtnWithMouseHoveringOver != null)
            {
                showCycleDropdownTmr.Stop();
                cycleBtnWithMouseHoveringOver = null;
            }

            // While dragging, each move finds the drop target and highlights it; the image is only
            // set and cleared when the target changes.
            if (selectedItem != null)
            {
                //Need to find where the mouse is inside tblMain
                Control ctrl = sender as Control;
                if (ctrl != null)
                {
                    MouseInfo info = DetermineWhatMouseIsOver(ctrl, e.Location);
                    mouseOverToolbox = info.isOverToolbox;
                    mouseOverGrouplessPartOfRibbon = info.isOverGrouplessPartOfRibbon;
                    
                    // Over the toolbox or outside every tested area there is no drop target, so
                    // mouse up deletes or does nothing.
                    if (info.isOverToolbox || info.overControl == null)
                    {
                        if (highlightedBuffer != null)
                        {
                            highlightedBuffer.Image = null;
                            highlightedBuffer = null;
                        }
                    }
                    else
                    {
                        FlowLayoutPanel ctrlAsFlow = info.overControl as FlowLayoutPanel;
                        if (ctrlAsFlow != null) //Add it to the end
                        {
                            // Count is never negative, so this branch always runs; an empty flow
                            // would fail on the index below.
                            if (ctrlAsFlow.Controls.Count >= 0)
                            {
                                LabelX lastCtrl = ctrlAsFlow.Controls[ctrlAsFlow.Controls.Count - 1] as LabelX;
                                if (lastCtrl == highlightedBuffer)
                                {
                                    //do nothing, it's already highlighted
                                }
                                else
                                {
                                    if (highlightedBuffer != null)
                                    {
                                        highlightedBuffer.Image = null;
                                        highlightedBuffer = null;
                                    }
                                    if (lastCtrl != null)
                                    {
                                        highlightedBuffer = lastCtrl;
                                        lastCtrl.Image = lastCtrl.Tag as Image;
                                    }
                                }
                            }
                            else
                            {
                                if (highlightedBuffer != null)
                                {
                                    highlightedBuffer.Image = null;
                                    highlightedBuffer = null;
                                }
                            }
                        }
                        else
                        {
                            // The pointer is over an item or a buffer inside a group flow or the
                            // dropdown flow.
                            FlowLayoutPanel parentPanel = info.overControl.Parent as FlowLayoutPanel;
                            if (parentPanel != null)
                            {
                                ItemInfo itmInfo = selectedItem.Tag as ItemInfo;
                                if (itmInfo != null)
                                {
                                    ItemInfo overInfo = info.overControl.Tag as ItemInfo;
                                    if (overInfo != null) //Always true if not a buffer
                                    {
                                        // Hovering a plain button over a cycle button's arrow
                                        // strip opens the dropdown instead of choosing a drop
                                        // point. Cycle buttons and grids cannot go inside a
                                        // dropdown.
                                        if (!cycleDropdownShown && info.isOverCycleArrow && !itmInfo.isCycleButton && !itmInfo.isGrid)
                                        {
                                            if (highlightedBuffer != null)
                                            {
                                                highlightedBuffer.Image = null;
                                                highlightedBuffer = null;
                                            }
                                            // Only the hover target is recorded here; the show
                                            // timer starts at the end of this handler.
                                            cycleBtnWithMouseHoveringOver = overInfo.topControl;
                                        }
                                        else
                                        {
                                            //Handle if over a grid, chose the correct button position instead of the grid as a buffer
                                            LabelX gridBtn = null;
                                            TableLayoutPanel grid = info.overControl as TableLayoutPanel;
                                            // Over a grid, the blank cell under the pointer
                                            // becomes the target; filled cells give no grid target
                                            // and fall through to the neighbouring buffers.
                                            if(grid != null && info.overControl.Tag is ItemInfo && !itmInfo.isCycleButton && !itmInfo.isGrid)
                                            {
                                                Control overCtrl = grid.GetControlFromPosition(info.gridCol, info.gridRow);
                                                LabelX overLabel = overCtrl as LabelX;
                                                if(overLabel != null && overCtrl.Tag is Image)
                                                {
                                                    gridBtn = overLabel;
                                                }
                                            }

                                            if (gridBtn == null)
                                            {
                                                // In the dropdown the side is chosen by top or
                                                // bottom half; in a group by left or right half,
                                                // then the nearest buffer on that side is taken.
                                                if (info.isOverCycleDropdown)
                                                {
                                                    if (info.topSide)
                                                    {
                                                        for (int x = parentPanel.Controls.GetChildIndex(info.overControl) - 1; x >= 0; x--)
                                                        {
                                                            LabelX ctrlInPanel = parentPanel.Controls[x] as LabelX;
                                                            if (ctrlInPanel != null && ctrlInPanel.Tag is Image)
                                                            {
                                                                gridBtn = ctrlInPanel;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        for (int x = parentPanel.Controls.GetChildIndex(info.overControl) + 1; x < parentPanel.Controls.Count; x++)
                                                        {
                                                            LabelX ctrlInPanel = parentPanel.Controls[x] as LabelX;
                                                            if (ctrlInPanel != null && ctrlInPanel.Tag is Image)
                                                            {
                                                                gridBtn = ctrlInPanel;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (info.rightSide)
                                                {
                                                    // With b0, A, b2, B, b4 and the pointer on A's right
                                                    // half, the scan starts at index 2 and picks b2.
                                                    for (int x = parentPanel.Controls.GetChildIndex(info.overControl) + 1; x < parentPanel.Controls.Count; x++)
                                                    {
                                                        LabelX ctrlInPanel = parentPanel.Controls[x] as LabelX;
                                                        if (ctrlInPanel != null && ctrlInPanel.Tag is Image)
                                                        {
                                                            gridBtn = ctrlInPanel;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int x = parentPanel.Controls.GetChildIndex(info.overControl) - 1; x >= 0; x--)
                                                    {
                                                        LabelX ctrlInPanel = parentPanel.Controls[x] as LabelX;
                                                        if (ctrlInPanel != null && ctrlInPanel.Tag is Image)
                                                        {
                                                            gridBtn = ctrlInPanel;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            // The same target as before keeps its highlight
                                            // without redrawing.
                                            if (gridBtn == highlightedBuffer)
                                            {
                                                //do nothing, it's already highlighted
                                            }
                                            else
                                            {
                                                if (highlightedBuffer != null)
                                                {
                                                    highlightedBuffer.Image = null;
                                                    highlightedBuffer = null;
                                                }
                                                if (gridBtn != null)
                                                {
                                                    highlightedBuffer = gridBtn;
                                                    gridBtn.Image = gridBtn.Tag as Image;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Over a buffer itself, that buffer becomes the target.
                                        LabelX newHighlightedBuffer = info.overControl as LabelX;
                                        if (newHighlightedBuffer != null && newHighlightedBuffer != highlightedBuffer)
                                        {
                                            if (highlightedBuffer != null)
                                            {
                                                highlightedBuffer.Image = null;
                                                highlightedBuffer = null;
                                            }
                                            highlightedBuffer = newHighlightedBuffer;
                                            newHighlightedBuffer.Image = newHighlightedBuffer.Tag as Image;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a drag, a move on an item only decides whether a cycle button's arrow
                // strip is being hovered.
                Control ctrl = sender as Control;
                if (ctrl != null)
                {
                    ItemInfo itmInfo = ctrl.Tag as ItemInfo;
                    if (itmInfo != null && !cycleDropdownShown)
                    {
                        // Toolbox cycle buttons never open a dropdown; only ones placed in the
                        // ribbon do.
                        if (itmInfo.isCycleButton && !itmInfo.inToolbox)
                        {
                            MouseInfo info = DetermineWhatMouseIsOver(ctrl, e.Location);
                            if (info.isOverCycleArrow)
                            {
                                cycleBtnWithMouseHoveringOver = itmInfo.topControl;
                            }
                        }
                        else
                        {
                            cycleBtnWithMouseHoveringOver = null;
                        }
                    }
                }
            }

            if(!cycleDropdownShown && cycleBtnWithMouseHoveringOver != null)
            {
                showCycleDropdownTmr.Start();
            }
        }

        /// <summary>
        /// For grids the sender is their ContainerMessageFilter, so the grid is found through its
        /// container field instead of a Tag.
        /// </summary>
        void Item_MouseLeave(object sender, EventArgs e)
        {
            Control thisCtrlsTopControl = null;

            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                ItemInfo itmInfo = ctrl.Tag as ItemInfo;
                if (itmInfo != null)
                {
                    thisCtrlsTopControl = itmInfo.topControl;
                }
            }
            else
            {
                ContainerMessageFilter cmf = sender as ContainerMessageFilter;
                if (cmf != null)
                {
                    thisCtrlsTopControl = cmf.container;
                }
            }

            if (thisCtrlsTopControl != null)
            {
                // The dragged item keeps its selected colour while the pointer leaves it.
                if (thisCtrlsTopControl == selectedItem) //Don't deselect the control we have selected
                    return;

                // The hover colour is removed only if it belongs to the control being left, so a
                // late leave from another control does not clear a newer highlight.
                if (thisCtrlsTopControl == currentMouseOver)
                {
                    AppearNormal(currentMouseOver);
                    currentMouseOver = null;
                }

                if (showCycleDropdownTmr.Enabled && thisCtrlsTopControl == cycleBtnWithMouseHoveringOver)
                {
                    showCycleDropdownTmr.Stop();
                }
            }
        }

        /// <summary>
        /// Gives the hovered item the mouse-over colour; grids arrive through their message filter
        /// as in Item_MouseLeave.
        /// </summary>
        void Item_MouseEnter(object sender, EventArgs e)
        {
            Control thisCtrlsTopControl = null;

            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                ItemInfo itmInfo = ctrl.Tag as ItemInfo;
                if (itmInfo != null)
                {
                    thisCtrlsTopControl = itmInfo.topControl;
                }
            }
            else
            {
                ContainerMessageFilter cmf = sender as ContainerMessageFilter;
                if (cmf != null)
                {
                    thisCtrlsTopControl = cmf.container;
                }
            }

            if (thisCtrlsTopControl != null)
            {
                if (thisCtrlsTopControl == selectedItem || thisCtrlsTopControl == currentMouseOver) //Don't highlight the control twice
                    return;

                // The previous hover item is reset first, so one hover highlight is shown at a
                // time.
                if (currentMouseOver != null)
                    AppearNormal(currentMouseOver);

                currentMouseOver = thisCtrlsTopControl;
                AppearMouseOver(thisCtrlsTopControl);
            }
        }

        #endregion

        #region Cycle Dropdown

        /// <summary>
        /// Runs after the 300 ms hover. The dropdown content is only rebuilt when the hovered
        /// button differs from the last one, so reopening the same button keeps any unsaved layout.
        /// </summary>
        private void CycleButtonShowDropdownTmr_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per hover.
            showCycleDropdownTmr.Stop();

            if (cycleBtnWithMouseHoveringOver != null)
            {
                ItemInfo info = cycleBtnWithMouseHoveringOver.Tag as ItemInfo;
                // Items without a subItems list, such as plain buttons and grids, do not open a
                // dropdown.
                if (info != null && info.subItems != null)
                {
                    cycleDropdownForm.SuspendLayout();
                    cycleDropdownShown = true;

                    //Recreate cycle dropdown if we must
                    if (lastCycleBtnDropdownLoadedFor != cycleBtnWithMouseHoveringOver)
                    {
                        lastCycleBtnDropdownLoadedFor = cycleBtnWithMouseHoveringOver;

                        //Clear out the previous items
                        foreach (Object obj in cycleDropdownFlow.Controls)
                        {
                            // The old dropdown controls are copies, so disposing them leaves the
                            // previous cycle button's subItems intact.
                            DisposeItem(obj);
                        }
                        cycleDropdownFlow.Controls.Clear();

                        // Height is 5 plus each control's height and 3 margin, never below 77.
                        // Example: one sub item gives 5 + (7+3) + (69+3) + (7+3) = 94.
                        int newHeight = 5; //Top part of flow + irregular height
                        // A cycle button with no sub items shows the square placeholder at the 77
                        // pixel minimum height.
                        if (info.subItems.Count <= 0)
                        {
                            cycleDropdownFlow.Controls.Add(CreateRectBuffer());
                            newHeight = 77;
                        }
                        else
                        {
                            foreach (Control itmctrl in info.subItems)
                            {
                                LabelX buffer = CreateIBuffer(false);
                                cycleDropdownFlow.Controls.Add(buffer);
                                newHeight += buffer.Height + 3;

                                // Copies go into the dropdown so edits there reach subItems only
                                // through SaveCycleDropdown.
                                Control copiedctrl = CopyItem(itmctrl);
                                ItemInfo itmInfo = copiedctrl.Tag as ItemInfo;
                                if (itmInfo != null)
                                {
                                    itmInfo.inCycle = true;
                                }
                                cycleDropdownFlow.Controls.Add(copiedctrl);
                                newHeight += itmctrl.Height + 3;
                            }

                            LabelX finalBuffer = CreateIBuffer(false);
                            cycleDropdownFlow.Controls.Add(finalBuffer);
                            newHeight += finalBuffer.Height + 3;
                        }

                        if(newHeight < 77)
                        {
                            newHeight = 77;
                        }
                        cycleDropdownForm.MinimumSize = new Size(cycleDropdownForm.MinimumSize.Width, newHeight);
                        cycleDropdownForm.MaximumSize = new Size(cycleDropdownForm.MaximumSize.Width, newHeight);
                        cycleDropdownForm.Height = newHeight;
                    }

                    cycleBtnWithMouseHoveringOver = null;
                    // The form is moved below, so every cached position in or of the dropdown is
                    // dropped first.
                    trueLocationLookup.Remove(cycleDropdownForm);
                    trueLocationLookup.Remove(cycleDropdownFlow);
                    foreach (object ctrl in cycleDropdownFlow.Controls)
                    {
                        trueLocationLookup.Remove(ctrl as Control);
                    }

                    //Reposition form
                    Point postLoc = GetTrueLocation(lastCycleBtnDropdownLoadedFor);
                    // Offsets of 8 and 100 place the form under the button relative to the main
                    // window; a maximized window needs 10 and 8 more.
                    int xPos = postLoc.X + 8 + Project.Project.Instance.MDIForm.Location.X;
                    int yPos = postLoc.Y + 100 + Project.Project.Instance.MDIForm.Location.Y;
                    if (Project.Project.Instance.MDIForm.WindowState == FormWindowState.Maximized)
                    {
                        xPos += 10;
                        yPos += 8;
                    }
                    cycleDropdownForm.Location = new System.Drawing.Point(xPos, yPos);

                    cycleDropdownForm.ResumeLayout();
                    cycleDropdownForm.Show();

                    // The hold area is taken after Show, from the form's final location and size.
                    holdDropdownOpen_MinX = cycleDropdownForm.Location.X;
                    holdDropdownOpen_MaxX = cycleDropdownForm.Location.X + cycleDropdownForm.Width;
                    // The hold area reaches up by the button's height so moving from the button
                    // down into the dropdown does not close it.
                    holdDropdownOpen_MinY = cycleDropdownForm.Location.Y - lastCycleBtnDropdownLoadedFor.Height;
                    holdDropdownOpen_MaxY = cycleDropdownForm.Location.Y + cycleDropdownForm.Height;
                    numTicksMouseOffDropdown = 0;

                    // From here the hide timer checks the cursor every 100 ms.
                    hideCycleDropdownTmr.Start();
                }
            }
        }

        /// <summary>
        /// Recomputes the dropdown height from its current children and refreshes the hold area.
        /// Two items and three buffers give 5 + 3 × 10 + 2 × 72 = 179.
        /// </summary>
        private void ResizeCycleDropdown()
        {
            trueLocationLookup.Remove(cycleDropdownForm);
            trueLocationLookup.Remove(cycleDropdownFlow);

            // Each child adds its height plus 3; cached child locations are dropped because the
            // children may have shifted.
            int newHeight = 5; //Top part of flow + irregular height
            foreach (Object obj in cycleDropdownFlow.Controls)
            {
                Control ctrl = obj as Control;
                if (ctrl != null)
                {
                    newHeight += ctrl.Height + 3;
                    trueLocationLookup.Remove(ctrl);
                }
            }
            if (newHeight < 77)
            {
                newHeight = 77;
            }

            cycleDropdownForm.MinimumSize = new Size(cycleDropdownForm.MinimumSize.Width, newHeight);
            cycleDropdownForm.MaximumSize = new Size(cycleDropdownForm.MaximumSize.Width, newHeight);
            cycleDropdownForm.Height = newHeight;

            // The form has a new height, so the hold area is recalculated to match.
            holdDropdownOpen_MinX = cycleDropdownForm.Location.X;
            holdDropdownOpen_MaxX = cycleDropdownForm.Location.X + cycleDropdownForm.Width;
            holdDropdownOpen_MinY = cycleDropdownForm.Location.Y - lastCycleBtnDropdownLoadedFor.Height;
            holdDropdownOpen_MaxY = cycleDropdownForm.Location.Y + cycleDropdownForm.Height;
        }

        /// <summary>
        /// Writes the dropdown's items back to the cycle button it was opened for, in flow order.
        /// </summary>
        private void SaveCycleDropdown()
        {
            if (lastCycleBtnDropdownLoadedFor != null)
            {
                ItemInfo info = lastCycleBtnDropdownLoadedFor.Tag as ItemInfo;
                if (info != null)
                {
                    // subItems are rebuilt as copies so they do not share controls with the
                    // dropdown, which is disposed on the next rebuild.
                    info.subItems.Clear();
                    // Buffers are skipped because only ItemInfo-tagged children are items.
                    foreach (object ctrlObj in cycleDropdownFlow.Controls)
                    {
                        Control ctrl = ctrlObj as Control;
                        if (ctrl != null && ctrl.Tag is ItemInfo)
                        {
                            info.subItems.Add(CopyItem(ctrl));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the dropdown after the cursor has been outside the hold area for four ticks in a
        /// row.
        /// </summary>
        private void CycleButtonHideDropdownTmr_Tick(object sender, EventArgs e)
        {
            if (!cycleDropdownShown)
            {
                hideCycleDropdownTmr.Stop();
                return;
            }

            //Cancel tick if we are dragging something onto the cycleDropdownForm
            if (selectedItem != null && selectedItem.Parent == cycleDropdownFlow)
            {
                numTicksMouseOffDropdown = 0;
                return;
            }

            // Cursor.Position is in screen coordinates, the same space as the form location the
            // hold area was built from.
            Point currentMousePos = Cursor.Position;
            if (currentMousePos.X >= holdDropdownOpen_MinX && currentMousePos.X <= holdDropdownOpen_MaxX &&
                currentMousePos.Y >= holdDropdownOpen_MinY && currentMousePos.Y <= holdDropdownOpen_MaxY)
            {
                numTicksMouseOffDropdown = 0;
                return;
            }
            numTicksMouseOffDropdown += 1;

            // Four ticks at 100 ms, about 400 ms off the hold area, closes the dropdown; returning
            // resets the count.
            if (numTicksMouseOffDropdown >= 4) //About 400ms since the timer ticks every 100ms
            {
                HideCycleDropdown();
            }
        }

        /// <summary>
        /// Closing on deactivation means a click outside the dropdown hides it at once.
        /// </summary>
        private void cycleDropdownForm_Deactivate(object sender, EventArgs e)
        {
            HideCycleDropdown();
        }

        /// <summary>
        /// Hides the form but keeps its contents and lastCycleBtnDropdownLoadedFor, so reopening
        /// the same cycle button skips the rebuild.
        /// </summary>
        private void HideCycleDropdown()
        {
            if (cycleDropdownShown) //Only run this function if dropdown is visible, otherwise just stop the hide dropdown timer
            {
                hideCycleDropdownTmr.Stop();
                numTicksMouseOffDropdown = 0;
                cycleDropdownForm.Hide();
                cycleDropdownShown = false;

                //remove highlightedBuffer if inside the cycleDropdownForm
                if (highlightedBuffer != null && highlightedBuffer.Parent == cycleDropdownFlow)
                {
                    highlightedBuffer.Image = null;
                    highlightedBuffer = null;
                }
            }
        }

        #endregion

        #region Move To-From File

        /// <summary>
        /// Pending drag, highlight and timers are reset and the cache emptied, because every ribbon
        /// control is disposed here.
        /// </summary>
        private void ClearRibbon(bool restoreAddButton = true)
        {
            highlightedBuffer = null;
            selectedItem = null;
            HideCycleDropdown();
            hideCycleDropdownTmr.Stop();
            showCycleDropdownTmr.Stop();
            trueLocationLookup.Clear();

            // Groups are disposed through GroupInfo; dividers and the Add Group button are
            // disposed directly.
            foreach (object itm in flowRibbon.Controls)
            {
                Control itmCtrl = itm as Control;
                if (itmCtrl != null)
                {
                    GroupInfo info = itmCtrl.Tag as GroupInfo;
                    if (info != null)
                    {
                        info.Dispose();
                    }
                    itmCtrl.Dispose();
                }
            }

            flowRibbon.Controls.Clear();

            // ImportRibbon passes false and adds the button itself once the groups are in place.
            if (restoreAddButton)
                CreateAddGroupButton();
        }

        /// <summary>
        /// Reads a file whose root holds tabs; the tab with text "home", in any case, supplies the
        /// groups, one per child element. Returns false for a missing file or any exception during
        /// parsing, true otherwise.
        /// </summary>
        private bool ImportRibbon(string filename)
        {
            if (!File.Exists(filename))
                return false;

            // The ribbon is cleared before parsing; if parsing fails the catch leaves an empty
            // ribbon with only the add button, not the previous layout.
            ClearRibbon(false);

            try
            {
                XDocument adoc = XDocument.Load(filename);
                XElement rootTab = adoc.Root; //Root ribbon with all tabs/Backstage
                foreach (XElement ctab in rootTab.Elements())
                {
                    // A missing text attribute makes the chain null, which is not "home", so that
                    // tab is skipped.
                    if (ctab.Attributes("text")?.FirstOrDefault()?.Value.ToLowerInvariant() == "home")
                    {
                        foreach (XElement stab in ctab.Elements())
                        {
                            // A divider precedes each group, matching the layout that
                            // DeleteGroupBtn_Click expects.
                            flowRibbon.Controls.Add(CreateRibbonDivider());

                            string title = stab.Attributes("text")?.FirstOrDefault()?.Value ?? "";
                            // A missing titleVisible attribute makes bool.Parse throw, which fails
                            // the whole import.
                            if (!bool.Parse(stab.Attributes("titleVisible")?.FirstOrDefault()?.Value))
                            {
                                // A hidden title is imported as an empty name; ExportRibbon then
                                // writes it with titleVisible "true" and empty text.
                                title = "";
                            }

                            GroupInfo info = CreateGroup(title);
                            info.element = stab;
                            // The placeholder square from CreateGroup is removed; a buffer is
                            // added back after the items.
                            info.flow.Controls.Clear();

                            // The grid and column are carried across sibling elements so
                            // consecutive buttonGroup elements fill one grid; they start fresh for
                            // each group.
                            TableLayoutPanel table = null;
                            int tableCol = 0;
                            foreach (XElement button in stab.Elements())
                            {
                                // Each ImportNode call adds a buffer before its item, and a
                                // closing buffer is appended after the loop, giving buffer, item,
                                // buffer, item, buffer.
                                ImportNode(button, info, ref table, ref tableCol);
                            }

                            //Restore group size (so at least 1 button)
                            if (info.flow.Controls.Count <= 0)
                                info.flow.Controls.Add(CreateRectBuffer());
                            else
                                info.flow.Controls.Add(CreateIBuffer());

                            flowRibbon.Controls.Add(info.table);
                            // Resized after being added because ResizeGroupTable uses the group's
                            // child index in flowRibbon.
                            ResizeGroupTable(info.table);
                        }
                    }
                }
            }
            catch
            {
                ClearRibbon(true);
                return false;
            }

            CreateAddGroupButton();

            return true;
        }

        /// <summary>
        /// Turns one child of a group element into ribbon controls: a buttonGroup becomes a column
        /// of a grid, a Button with children becomes a cycle button with sub items, and a leaf
        /// Button becomes a plain button. Elements with other names add nothing.
        /// </summary>
        private void ImportNode(XElement ele, GroupInfo info, ref TableLayoutPanel curGrid, ref int curGridCol)
        {
            if(ele.Name != "Button")
            {
                if(ele.Name == "buttonGroup")
                {
                    // Consecutive buttonGroup elements fill columns 0, 1 and 2 of one grid; a
                    // fourth starts a new grid.
                    if(curGrid == null || curGridCol == 2)
                    {
                        ItemInfo itmInfo = new ItemInfo();
                        curGrid = CreateButtonGrid(itmInfo);
                        curGridCol = 0;
                        itmInfo.topControl = curGrid;
                        itmInfo.isGrid = true;
                        curGrid.Tag = itmInfo;

                        info.flow.Controls.Add(CreateIBuffer());
                        info.flow.Controls.Add(curGrid);
                    }
                    else
                    {
                        curGridCol += 1;
                    }

                    // The column index chosen above is where this buttonGroup's buttons go.
                    ItemInfo gridInfo = curGrid.Tag as ItemInfo;
                    if(gridInfo != null)
                    {
                        int curGridRow = 0;
                        foreach (XElement itm in ele.Elements())
                        {
                            // A non-Button child skips a row, which is how blank cells are kept.
                            // At most three rows are read.
                            if(itm.Name != "Button")
                            {
                                curGridRow += 1;
                                if (curGridRow <= 2) continue;
                                else break;
                            }

                            // Grid cells prefer cycleText over label for the item's text.
                            string text = itm.Attributes("cycleText")?.FirstOrDefault()?.Value ?? itm.Attributes("label")?.FirstOrDefault()?.Value ?? "";
                            string icon = itm.Attributes("icon")?.FirstOrDefault()?.Value;
                            string sizeStr = itm.Attributes("size")?.FirstOrDefault()?.Value ?? "";

                            int size = 32;
                            Int32.TryParse(sizeStr, out size);

                            // Grid cells show no text and a 16 pixel icon.
                            LabelX label = CreateButton("", icon, CycleButtonArrowSize);
                            ItemInfo itmInfo = new ItemInfo
                            {
                                currentDisplayedIconSize = size,
                                element = itm,
                                normalText = text,
                                cycleText = text,
                                size = size,
                                icon = icon,
                                command = itm.Attributes("command")?.FirstOrDefault()?.Value,
                                tooltip = itm.Attributes("tooltip")?.FirstOrDefault()?.Value
                            };
                            itmInfo.topControl = label;
                            label.Tag = itmInfo;

                            // The blank cell at this position is removed so the button can take
                            // it.
                            Control existingInGrid = curGrid.GetControlFromPosition(curGridCol, curGridRow);
                            if (existingInGrid != null)
                            {
                                curGrid.Controls.Remove(existingInGrid);
                                gridInfo.cmf.RemoveChild(existingInGrid);
                            }
                            curGrid.Controls.Add(label, curGridCol, curGridRow);
                            // The handle of the removed blank is added back, not the new label's;
                            // AddChild needs a non-null control.
                            gridInfo.cmf.AddChild(existingInGrid);

                            curGridRow += 1;
                            if (curGridRow > 2) break;
                        }
                    }
                }
            }
            else if (ele.Elements().Count() > 0)
            {
                Control label;
                ItemInfo itmInfo = new ItemInfo();
                // doCycleRename selects the renaming kind; anything else builds the fixed text
                // kind, whose text box starts with the label attribute.
                if (ele.Attributes("doCycleRename")?.FirstOrDefault()?.Value == "true")
                {
                    label = CreateCycleButton();
                }
                else
                {
                    label = CreateFixedTextCycleButton(itmInfo, ele.Attributes("label")?.FirstOrDefault()?.Value ?? "");
                }

                itmInfo.element = ele;
                itmInfo.subItems = new List<Control>();
                // A Button with children but neither flag set still gets a cycle control but
                // isCycleButton stays false, so export writes its original element unchanged.
                itmInfo.isCycleButton = ele.Attributes("doCycle")?.FirstOrDefault()?.Value == "true" || ele.Attributes("doCycleRename")?.FirstOrDefault()?.Value == "true";
                itmInfo.normalText = ele.Attributes("label")?.FirstOrDefault()?.Value ?? "";
                // Renaming cycle buttons start with this fixed cycle text.
                itmInfo.cycleText = "Cycle Text";
                label.Tag = itmInfo;
                itmInfo.topControl = label;
                itmInfo.command = ele.Attributes("command")?.FirstOrDefault()?.Value;
                itmInfo.icon = ele.Attributes("icon")?.FirstOrDefault()?.Value;

                int iconSize = 32;
                // TryParse sets iconSize to 0 when the attribute is missing or invalid,
                // overwriting the default 32.
                Int32.TryParse(ele.Attributes("size")?.FirstOrDefault()?.Value, out iconSize);
                itmInfo.size = iconSize;

                itmInfo.tooltip = ele.Attributes("tooltip")?.FirstOrDefault()?.Value;

                // Only Button children become sub items, in document order.
                foreach (XElement itm in ele.Elements())
                {
                    if (itm.Name == "Button")
                    {
                        string text = itm.Attributes("cycleText")?.FirstOrDefault()?.Value ?? itm.Attributes("label")?.FirstOrDefault()?.Value ?? "";
                        string icon = itm.Attributes("icon")?.FirstOrDefault()?.Value;
                        string sizeStr = itm.Attributes("size")?.FirstOrDefault()?.Value ?? "";

                        int size = 32;
                        // TryParse writes 0 on failure, so the 32 default is lost for an empty or
                        // bad size.
                        Int32.TryParse(sizeStr, out size);

                        LabelX cycleNestedBtn = CreateButton(text, icon, size);
                        ItemInfo cycleNestedItmInfo = new ItemInfo
                        {
                            currentDisplayedIconSize = size,
                            element = itm,
                            normalText = text,
                            cycleText = text,
                            inCycle = true,
                            size = size,
                            icon = icon,
                            command = itm.Attributes("command")?.FirstOrDefault()?.Value,
                            tooltip = itm.Attributes("tooltip")?.FirstOrDefault()?.Value
                        };
                        cycleNestedItmInfo.topControl = cycleNestedBtn;
                        cycleNestedBtn.Tag = cycleNestedItmInfo;
                        itmInfo.subItems.Add(cycleNestedBtn);
                    }
                }

                // Buffer first, then the item, as in the other branches.
                info.flow.Controls.Add(CreateIBuffer());
                info.flow.Controls.Add(label);
            }
            else
            {
                //create underlying button label to be new button definitions
                string text = ele.Attributes("label")?.FirstOrDefault()?.Value ?? "";
                // A leaf Button with no icon attribute becomes a text-only label through
                // CreateButton.
                string icon = ele.Attributes("icon")?.FirstOrDefault()?.Value;
                string sizeStr = ele.Attributes("size")?.FirstOrDefault()?.Value ?? "";

                int size = 32;
                Int32.TryParse(sizeStr, out size);

                LabelX label = CreateButton(text, icon, size);
                ItemInfo itmInfo = new ItemInfo
                {
                    currentDisplayedIconSize = size,
                    element = ele,
                    normalText = text,
                    cycleText = ele.Attributes("cycleText")?.FirstOrDefault()?.Value ?? text,
                    inCycle = true,
                    size = size,
                    icon = icon,
                    command = ele.Attributes("command")?.FirstOrDefault()?.Value,
                    tooltip = ele.Attributes("tooltip")?.FirstOrDefault()?.Value
                };
                itmInfo.topControl = label;
                label.Tag = itmInfo;

                info.flow.Controls.Add(CreateIBuffer());
                info.flow.Controls.Add(label);
            }
        }

        /// <summary>
        /// Clears only the controls; the file on disk changes when the designer is deactivated or
        /// the layout is exported.
        /// </summary>
        private void BtnClearAll_Click(object sender, EventArgs e)
        {
            if (UI.ShowMessageBox("Clear All", "Are you sure you want to delete all buttons and groups in your home ribbon?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                ClearRibbon(); //Clear everything and recreate the add button
            }
        }

        /// <summary>
        /// No confirmation is asked. On a parse failure ImportRibbon has already cleared the
        /// ribbon, leaving only the Add Group button.
        /// </summary>
        private void BtnRestoreDefaults_Click(object sender, EventArgs e)
        {
            bool success = ImportRibbon(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\DefaultHomeRibbon.xml");

            // Logged whether or not loading succeeded.
            UI.AddLogEntry("", "Reset Home", "");

            if (!success)
            {
                UI.ShowNotificationBar("Failed to load default home ribbon!", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
            }
        }

        /// <summary>
        /// A cancelled dialog leaves the ribbon unchanged; a failed import leaves it cleared, as in
        /// ImportRibbon.
        /// </summary>
        private void BtnImport_Click(object sender, EventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog opn = new System.Windows.Forms.OpenFileDialog())
            {
                opn.Title = "Select XML File";
                opn.Multiselect = false;
                opn.Filter = "XML Files (.XML)|*.XML;";

                if (opn.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    if(!ImportRibbon(opn.FileName))
                        UI.ShowNotificationBar("Failed to load ribbon!", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                }
            }
        }

        /// <summary>
        /// Exports with notifications, unlike the silent save on deactivation.
        /// </summary>
        private void BtnExport_Click(object sender, EventArgs e)
        {
            using (System.Windows.Forms.SaveFileDialog sav = new System.Windows.Forms.SaveFileDialog())
            {
                sav.Title = "Export XML File";
                sav.Filter = "XML Files (.XML)|*.XML;";

                if (sav.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    ExportRibbon(sav.FileName);
                }
            }
        }

        /// <summary>
        /// Writes a root with one Home Ribbon whose RibbonBar elements mirror the groups. Items
        /// loaded from XML reuse their original element; new ones are built from their ItemInfo.
        /// </summary>
        private void ExportRibbon(string filename, bool showNotifications = true)
        {
            XDocument newDoc = new XDocument();
            XElement rootTab = new XElement("root");
            newDoc.Add(rootTab);

            // This Ribbon element carries dontAddToCustomizeToolbox, the attribute
            // CreateButtonToolbox checks before listing a tab.
            XElement homeTab = new XElement("Ribbon");
            homeTab.SetAttributeValue("name", "Home");
            homeTab.SetAttributeValue("text", "Home");
            homeTab.SetAttributeValue("dontAddToCustomizeToolbox", "true");
            rootTab.Add(homeTab);

            foreach (object tableObj in flowRibbon.Controls)
            {
                Control tableCtrl = tableObj as Control;
                if (tableCtrl != null)
                {
                    GroupInfo info = tableCtrl.Tag as GroupInfo;
                    if (info != null)
                    {
                        XElement group = new XElement("RibbonBar");
                        // The group name comes from the group's text box.
                        group.SetAttributeValue("text", info.txt.Text ?? "");
                        // Every exported group is marked visible, even when imported with a hidden
                        // title.
                        group.SetAttributeValue("titleVisible", "true");
                        homeTab.Add(group);

                        foreach (object itmObj in info.flow.Controls)
                        {
                            Control itmCtrl = itmObj as Control;
                            if (itmCtrl != null)
                            {
                                ItemInfo itmInfo = itmCtrl.Tag as ItemInfo;
                                if (itmInfo != null)
                                {
                                    if (itmInfo.isCycleButton)
                                    {
                                        // A cycle button with no sub items is not written at all.
                                        if (itmInfo.subItems?.Count > 0)
                                        {
                                            // The cycle button is written as a Button with its sub
                                            // items nested inside it.
                                            XElement rootBtn = new XElement("Button");
                                            rootBtn.SetAttributeValue("size", itmInfo.size);
                                            if (itmInfo.command != null)
                                                rootBtn.SetAttributeValue("command", itmInfo.command);
                                            rootBtn.SetAttributeValue("icon", itmInfo.icon);
                                            if (itmInfo.tooltip != null)
                                                rootBtn.SetAttributeValue("tooltip", itmInfo.tooltip);
                                            // A PanelEx top control is the fixed text kind, whose
                                            // label comes from its text box.
                                            if (itmInfo.topControl is PanelEx)
                                            {
                                                rootBtn.SetAttributeValue("doCycle", "true");
                                                // For the fixed text kind the label is whatever is
                                                // typed in its text box.
                                                rootBtn.SetAttributeValue("label", itmInfo.cycleTextbox.Text ?? "");
                                            }
                                            else
                                            {
                                                rootBtn.SetAttributeValue("doCycleRename", "true");
                                                rootBtn.SetAttributeValue("label", itmInfo.normalText);
                                            }
                                            if (itmInfo.buttonTag != null)
                                            {
                                                rootBtn.SetAttributeValue("tag", itmInfo.buttonTag);
                                            }
                                            // doCycleImage is written as "true" for every exported
                                            // cycle button.
                                            rootBtn.SetAttributeValue("doCycleImage", "true");
                                            group.Add(rootBtn);

                                            foreach (Control subItem in itmInfo.subItems)
                                            {
                                                ItemInfo subItmInfo = subItem.Tag as ItemInfo;
                                                if (subItmInfo != null)
                                                {
                                                    if(subItmInfo.element != null)
                                                    {
                                                        // Elements loaded from a file still have a parent,
                                                        // and LINQ to XML adds a copy of an element that
                                                        // already has one, so the loaded document is left
                                                        // unchanged.
                                                        rootBtn.Add(subItmInfo.element); 
                                                    }
                                                    else
                                                    {
                                                        XElement cycleBtn = new XElement("Button");
                                                        cycleBtn.SetAttributeValue("label", subItmInfo.normalText);
                                                        if (subItmInfo.cycleText != null && subItmInfo.cycleText != subItmInfo.normalText)
                                                            cycleBtn.SetAttributeValue("cycleText", subItmInfo.cycleText);
                                                        cycleBtn.SetAttributeValue("size", subItmInfo.size.ToString());
                                                        cycleBtn.SetAttributeValue("command", subItmInfo.command);
                                                        cycleBtn.SetAttributeValue("icon", subItmInfo.icon);
                                                        cycleBtn.SetAttributeValue("tooltip", subItmInfo.tooltip);
                                                        if (subItmInfo.buttonTag != null)
                                                            cycleBtn.SetAttributeValue("tag", subItmInfo.buttonTag);
                                                        rootBtn.Add(cycleBtn);
                                                    }
                                                }
                                            }
                                        }
                                        continue;
                                    }
                                    else if (itmInfo.isGrid)
                                    {
                                        // A grid is written as one buttonGroup per column with
                                        // forced 16 pixel, textless buttons.
                                        TableLayoutPanel grid = itmCtrl as TableLayoutPanel;
                                        if(grid != null)
                                        {
                                            // Each grid column is one buttonGroup; blank cells are
                                            // written as Blank so rows keep their positions on
                                            // import.
                                            for (int colIndex = 0; colIndex < grid.ColumnCount; colIndex++)
                                            {
                                                XElement col = new XElement("buttonGroup");
                                                col.SetAttributeValue("forceSize", "16");
                                                col.SetAttributeValue("forceNoText", "true");
                                                for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
                                                {
                                                    Control ctrl = grid.GetControlFromPosition(colIndex, rowIndex);
                                                    Control labelCtrl = ctrl as LabelX;
                                                    if (labelCtrl != null)
                                                    {
                                                        ItemInfo ctrlInfo = labelCtrl.Tag as ItemInfo;
                                                        if (ctrlInfo != null)
                                                        {
                                                            if (ctrlInfo.element != null)
                                                            {
                                                                col.Add(ctrlInfo.element);
                                                            }
                                                            else
                                                            {
                                                                XElement curBtn = new XElement("Button");
                                                                curBtn.SetAttributeValue("label", ctrlInfo.normalText);
                                                                if (ctrlInfo.cycleText != null && ctrlInfo.cycleText != ctrlInfo.normalText)
                                                                    curBtn.SetAttributeValue("cycleText", ctrlInfo.cycleText);
                                                                curBtn.SetAttributeValue("size", ctrlInfo.size.ToString());
                                                                curBtn.SetAttributeValue("command", ctrlInfo.command);
                                                                curBtn.SetAttributeValue("icon", ctrlInfo.icon);
                                                                curBtn.SetAttributeValue("tooltip", ctrlInfo.tooltip);
                                                                if (ctrlInfo.buttonTag != null)
                                                                    curBtn.SetAttributeValue("tag", ctrlInfo.buttonTag);
                                                                col.Add(curBtn);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            col.Add(new XElement("Blank"));
                                                        }
                                                    }
                                                }

                                                group.Add(col);
                                            }
                                            // Grids are fully written above; continue keeps them
                                            // from also being written as a single button.
                                            continue;
                                        }
                                    }

                                    // Plain buttons reuse their loaded element when they have one.
                                    if (itmInfo.element != null)
                                    {
                                        // Added the same way as loaded sub items, as a copy when
                                        // the element already has a parent.
                                        group.Add(itmInfo.element);
                                    }
                                    else
                                    {
                                        XElement btn = new XElement("Button");
                                        btn.SetAttributeValue("label", itmInfo.normalText);
                                        if (itmInfo.cycleText != null && itmInfo.cycleText != itmInfo.normalText)
                                            btn.SetAttributeValue("cycleText", itmInfo.cycleText);
                                        btn.SetAttributeValue("size", itmInfo.size.ToString());
                                        btn.SetAttributeValue("command", itmInfo.command);
                                        btn.SetAttributeValue("icon", itmInfo.icon);
                                        btn.SetAttributeValue("tooltip", itmInfo.tooltip);
                                        if (itmInfo.buttonTag != null)
                                            btn.SetAttributeValue("tag", itmInfo.buttonTag);
                                        group.Add(btn);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Save failures are caught; with notifications off they pass silently.
            try
            {
                newDoc.Save(filename);
                if(showNotifications)
                    UI.ShowNotificationBar("Successfully exported ribbon.", AppUIController.NotificationType.Default, AppUIController.StandardNotificationTime, true);
            }
            catch
            {
                if (showNotifications)
                    UI.ShowNotificationBar("Failed to save xml file!", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Builds the fixed controls: a hidden ribbon merge container holding rbnFlow and
        /// flowRibbon, and a three-row table with the top buttons (80 pixels), a divider line (2
        /// pixels) and the scrolling toolbox flow filling the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbnMergeContainer = new RibbonBarMergeContainer();
            this.rbnFlow = new RibbonBar();
            this.flowRibbon = new FlowLayoutPanel();
            this.ctrlContainer = new ControlContainerItem();
            this.tblMain = new TableLayoutPanel();
            this.flowTop = new FlowLayoutPanel();
            this.btnClearAll = new ButtonX();
            this.btnRestoreDefaults = new ButtonX();
            this.btnImport = new ButtonX();
            this.btnExport = new ButtonX();
            this.lblInstructions = new LabelX();
            this.lineDivider = new Line();
            this.flowBottom = new FlowLayoutPanel();
            this.rbnMergeContainer.SuspendLayout();
            this.rbnFlow.SuspendLayout();
            this.tblMain.SuspendLayout();
            this.flowTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbnMergeContainer
            // 
            this.rbnMergeContainer.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.rbnMergeContainer.Controls.Add(this.rbnFlow);
            this.rbnMergeContainer.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rbnMergeContainer.Location = new Point(0, 0);
            this.rbnMergeContainer.Margin = new Padding(0);
            this.rbnMergeContainer.MergeRibbonGroupName = "Project";
            this.rbnMergeContainer.MergeRibbonTabItemIndex = 1;
            this.rbnMergeContainer.Name = "rbnMergeContainer";
            this.rbnMergeContainer.RibbonTabText = "Home";
            this.rbnMergeContainer.Size = new Size(1046, 114);
            this.rbnMergeContainer.Style.CornerType = eCornerType.Square;
            this.rbnMergeContainer.StyleMouseDown.CornerType = eCornerType.Square;
            this.rbnMergeContainer.StyleMouseOver.CornerType = eCornerType.Square;
            this.rbnMergeContainer.TabIndex = 16;
            this.rbnMergeContainer.Tag = "";
            this.rbnMergeContainer.Visible = false;
            // 
            // rbnFlow
            // 
            this.rbnFlow.AutoOverflowEnabled = false;
            this.rbnFlow.AutoSizeItems = false;
            this.rbnFlow.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
            this.rbnFlow.BackgroundStyle.CornerType = eCornerType.Square;
            this.rbnFlow.ContainerControlProcessDialogKey = true;
            this.rbnFlow.Controls.Add(this.flowRibbon);
            this.rbnFlow.DragDropSupport = true;
            this.rbnFlow.Items.AddRange(new BaseItem[] { this.ctrlContainer });
            this.rbnFlow.ItemSpacing = 0;
            this.rbnFlow.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.rbnFlow.Location = new Point(0, 0);
            this.rbnFlow.Margin = new Padding(0);
            this.rbnFlow.Name = "rbnFlow";
            this.rbnFlow.ResizeItemsToFit = false;
            this.rbnFlow.Size = new Size(1046, 114);
            this.rbnFlow.Style = eDotNetBarStyle.StyleManagerControlled;
            this.rbnFlow.TabIndex = 58;
            this.rbnFlow.TitleStyle.CornerType = eCornerType.Square;
            this.rbnFlow.TitleStyleMouseOver.CornerType = eCornerType.Square;
            // 
            // flowRibbon
            // 
            this.flowRibbon.BackColor = Color.Transparent;
            this.flowRibbon.Location = new Point(6, 4);
            this.flowRibbon.Margin = new Padding(0);
            this.flowRibbon.Name = "flowRibbon";
            this.flowRibbon.Size = new Size(1034, 111);
            this.flowRibbon.TabIndex = 0;
            this.flowRibbon.WrapContents = false;
            // 
            // ctrlContainer
            // 
            this.ctrlContainer.AllowItemResize = true;
            this.ctrlContainer.Control = this.flowRibbon;
            this.ctrlContainer.MenuVisibility = eMenuVisibility.VisibleAlways;
            this.ctrlContainer.Name = "ctrlContainer";
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.flowTop, 0, 0);
            this.tblMain.Controls.Add(this.lineDivider, 0, 1);
            this.tblMain.Controls.Add(this.flowBottom, 0, 2);
            this.tblMain.Dock = DockStyle.Fill;
            this.tblMain.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tblMain.Location = new Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 3;
            this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            this.tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblMain.Size = new Size(1394, 532);
            this.tblMain.TabIndex = 17;
            // 
            // flowTop
            // 
            this.flowTop.Controls.Add(this.btnClearAll);
            this.flowTop.Controls.Add(this.btnRestoreDefaults);
            this.flowTop.Controls.Add(this.btnImport);
            this.flowTop.Controls.Add(this.btnExport);
            this.flowTop.Controls.Add(this.lblInstructions);
            this.flowTop.Dock = DockStyle.Fill;
            this.flowTop.Location = new Point(0, 0);
            this.flowTop.Margin = new Padding(0);
            this.flowTop.Name = "flowTop";
            this.flowTop.Size = new Size(1394, 80);
            this.flowTop.TabIndex = 0;
            this.flowTop.WrapContents = false;
            // 
            // btnClearAll
            // 
            this.btnClearAll.AccessibleRole = AccessibleRole.PushButton;
            this.btnClearAll.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnClearAll.ImagePosition = eImagePosition.Top;
            this.btnClearAll.Location = new Point(3, 3);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new Size(100, 74);
            this.btnClearAll.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnClearAll.TabIndex = 0;
            this.btnClearAll.Text = "Clear All";
            // 
            // btnRestoreDefaults
            // 
            this.btnRestoreDefaults.AccessibleRole = AccessibleRole.PushButton;
            this.btnRestoreDefaults.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnRestoreDefaults.ImagePosition = eImagePosition.Top;
            this.btnRestoreDefaults.Location = new Point(109, 3);
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.btnRestoreDefaults.Size = new Size(100, 74);
            this.btnRestoreDefaults.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnRestoreDefaults.TabIndex = 1;
            this.btnRestoreDefaults.Text = "Restore Defaults";
            // 
            // btnImport
            // 
            this.btnImport.AccessibleRole = AccessibleRole.PushButton;
            this.btnImport.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnImport.ImagePosition = eImagePosition.Top;
            this.btnImport.Location = new Point(215, 3);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(100, 74);
            this.btnImport.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import";
            // 
            // btnExport
            // 
            this.btnExport.AccessibleRole = AccessibleRole.PushButton;
            this.btnExport.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnExport.ImagePosition = eImagePosition.Top;
            this.btnExport.Location = new Point(321, 3);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(100, 74);
            this.btnExport.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnExport.TabIndex = 3;
            this.btnExport.Text = "Export";
            // 
            // lblInstructions
            // 
            this.lblInstructions.BackColor = Color.Transparent;
            this.lblInstructions.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblInstructions.Location = new Point(427, 3);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.PaddingLeft = 10;
            this.lblInstructions.Size = new Size(483, 74);
            this.lblInstructions.TabIndex = 4;
            this.lblInstructions.Text = "Click and drag the buttons below into groups in the ribbon up top.\r\nOr drag them back down to remove them.\r\nHover mouse over bottom of cycle buttons to expand dropdown.";
            this.lblInstructions.TextLineAlignment = StringAlignment.Far;
            // 
            // lineDivider
            // 
            this.lineDivider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lineDivider.Location = new Point(0, 80);
            this.lineDivider.Margin = new Padding(0);
            this.lineDivider.Name = "lineDivider";
            this.lineDivider.Size = new Size(1394, 2);
            this.lineDivider.TabIndex = 1;
            this.lineDivider.Text = "line1";
            // 
            // flowBottom
            // 
            this.flowBottom.AutoScroll = true;
            this.flowBottom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowBottom.Dock = DockStyle.Fill;
            this.flowBottom.FlowDirection = FlowDirection.TopDown;
            this.flowBottom.Location = new Point(0, 82);
            this.flowBottom.Margin = new Padding(0);
            this.flowBottom.Name = "flowBottom";
            this.flowBottom.Size = new Size(1394, 450);
            this.flowBottom.TabIndex = 2;
            this.flowBottom.WrapContents = false;
            // 
            // CustomizeRibbonDesigner
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(1394, 532);
            this.Controls.Add(this.tblMain);
            this.Controls.Add(this.rbnMergeContainer);
            this.Margin = new Padding(6, 8, 6, 8);
            this.Name = "CustomizeRibbonDesigner";
            this.Text = "PrintDesigner";
            this.rbnMergeContainer.ResumeLayout(false);
            this.rbnFlow.ResumeLayout(false);
            this.tblMain.ResumeLayout(false);
            this.flowTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Raises MouseEnter and MouseLeave for a control and its children by watching WM_MOUSEMOVE
        /// at application level, since a container's own events fire when the pointer crosses into
        /// a child.
        /// </summary>
        private class ContainerMessageFilter : IMessageFilter
        {
            /// <summary>
            /// The Windows WM_MOUSEMOVE message number, 0x0200.
            /// </summary>
            private const int WM_MOUSEMOVE = 512;

            /// <summary>
            /// The grid whose enter and leave events this filter raises; Item_MouseEnter and
            /// Item_MouseLeave read it to find the item.
            /// </summary>
            public readonly Control container;
            /// <summary>
            /// Remembers whether the last mouse move was inside, so enter and leave are raised only
            /// on a change.
            /// </summary>
            bool insideContainer;
            /// <summary>
            /// Window handles counted as inside the container: the container and its descendants
            /// that are not tagged with ItemInfo, plus any added through AddChild.
            /// </summary>
            List<IntPtr> handles;

            public event EventHandler MouseEnter;
            public event EventHandler MouseLeave;

            /// <summary>
            /// Reading Handle creates the window handle if it does not exist yet, so the container
            /// and its cells get handles here.
            /// </summary>
            public ContainerMessageFilter(Control Container)
            {
                this.container = Container;
                this.handles = CollectContainerHandles(this.container);
            }

            /// <summary>
            /// Must run before the child is disposed, because reading Handle of a disposed control
            /// throws.
            /// </summary>
            public void RemoveChild(Control child)
            {
                handles.Remove(child.Handle);

                if (child.Controls != null)
                {
                    RecurseRemoveControls(child.Controls, handles);
                }
            }

            /// <summary>
            /// The child itself is added even if tagged with ItemInfo; only its descendants go
            /// through the ItemInfo check. A null child throws here.
            /// </summary>
            public void AddChild(Control child)
            {
                handles.Add(child.Handle);

                if (child.Controls != null)
                {
                    RecurseControls(child.Controls, handles);
                }
            }

            /// <summary>
            /// Starts the list with the container's own handle and adds its qualifying descendants.
            /// </summary>
            private static List<IntPtr> CollectContainerHandles(Control container)
            {
                List<IntPtr> ListOfHandles = new List<IntPtr>() { container.Handle };
                RecurseControls(container.Controls, ListOfHandles);
                return ListOfHandles;
            }

            /// <summary>
            /// Walks into every child, including skipped ones, so their untagged descendants are
            /// still collected.
            /// </summary>
            private static void RecurseControls(Control.ControlCollection controls, List<IntPtr> handles)
            {
                foreach (Control child in controls)
                {
                    // Children tagged with ItemInfo are skipped, so placed buttons are not part of
                    // the container by this initial walk.
                    if(!(child.Tag is CustomizeRibbonDesigner.ItemInfo))
                        handles.Add(child.Handle);
                    RecurseControls(child.Controls, handles);
                }
            }

            private static void RecurseRemoveControls(Control.ControlCollection controls, List<IntPtr> handles)
            {
                foreach (Control child in controls)
                {
                    handles.Remove(child.Handle);
                    RecurseRemoveControls(child.Controls, handles);
                }
            }

            /// <summary>
            /// Sees every mouse move in the application. A move between two handles in the list
            /// raises nothing; a move from a listed handle to any other window raises MouseLeave.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_MOUSEMOVE)
                {
                    if (handles.Contains(m.HWnd))
                    {
                        if (!insideContainer)
                        {
                            insideContainer = true;
                            OnMouseEnter(EventArgs.Empty);
                        }
                    }
                    else if (insideContainer)
                    {
                        insideContainer = false;
                        OnMouseLeave(EventArgs.Empty);
                    }
                }
                // Returning false lets every message through; the filter only observes.
                return false;
            }

            /// <summary>
            /// The delegate is copied to a local first so the check and the call see the same
            /// handler list.
            /// </summary>
            protected virtual void OnMouseEnter(EventArgs e)
            {
                EventHandler handler = MouseEnter;
                if (handler != null)
                    handler(this, e);
            }
            protected virtual void OnMouseLeave(EventArgs e)
            {
                EventHandler handler = MouseLeave;
                if (handler != null)
                    handler(this, e);
            }
        }
    }
}
