/*
 * Provides a dialog that edits view clipping for the active OpenGL designer: how many clip planes
 * are on, and a min/max bound on each axis. The values live in private static auto-properties, so
 * they outlast any one form and show up again the next time the form is built. On construction,
 * reflection pairs each control in pnlMid with a property whose name is in the control's Tag,
 * loads the stored value into the control and attaches a change handler. Each change writes back
 * through reflection and calls UpdateOpenGL, which scales the bounds to 0–1, sends them to the
 * render window and redraws. Closing detaches the Done handler and clears
 * Commands.DebugViewClipping.activeFrm; the mouse handlers let the user drag the form by its
 * background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar;
using System.Drawing;
using System.ComponentModel;
using DevComponents.DotNetBar.Controls;
using System.Reflection;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    public class frmViewClipping : MetroForm
    {
        /// <summary>
        /// Each control Tag must match one of these property names exactly, because lookups find
        /// the backing field by name; if a property is renamed without its Tag, the control is
        /// silently left unbound. The bounds use the slider scale and are divided by 100 only when
        /// sent to the renderer.
        /// </summary>
        private static int numberOfClipPlaneOn { get; set; } = 0;
        private static double minX { get; set; } = 0.0;
        private static double maxX { get; set; } = 100.0;
        private static double minY { get; set; } = 0.0;
        private static double maxY { get; set; } = 100.0;
        private static double minZ { get; set; } = 0.0;
        private static double maxZ { get; set; } = 100.0;

        /// <summary>
        /// Kept in step with the EnableEvents property, which also decides whether btnDone.Click is
        /// attached; the combo and slider handlers do nothing while it is false.
        /// </summary>
        public bool _EnableEvents;
        /// <summary>
        /// Static and refilled on every construction; the change handlers bail out while it is
        /// still null.
        /// </summary>
        private static FieldInfo[] fields = null;
        private bool mouseDown;
        /// <summary>
        /// Cursor position at MouseDown, relative to the control that received the press.
        /// </summary>
        private Point lastLocation;

        private PanelEx panelEx1;
        private ButtonX btnDone;
        private LabelX lblTitle;
        private TableLayoutPanel tblMain;
        private Panel pnlMid;
        private IContainer components;
        private Slider sldrMinX;
        private LabelX lblNumClipPlaneOn;
        private ComboBoxEx cmboNumClipPlaneOn;
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private DevComponents.Editors.ComboItem comboItem3;
        private DevComponents.Editors.ComboItem comboItem4;
        private Slider sldrMaxZ;
        private Slider sldrMinZ;
        private Slider sldrMaxY;
        private Slider sldrMinY;
        private Slider sldrMaxX;

        public frmViewClipping()
        {
            InitializeComponent();
            // Runs before the change handlers exist, so loading stored values into the controls
            // does not push anything to the renderer.
            InitializeInputControls();

            //register form mouse move events
            this.MouseDown += Form1_MouseDown;
            this.MouseMove += Form1_MouseMove;
            this.MouseUp += Form1_MouseUp;
            tblMain.MouseDown += Form1_MouseDown;
            tblMain.MouseMove += Form1_MouseMove;
            tblMain.MouseUp += Form1_MouseUp;
            lblTitle.MouseDown += Form1_MouseDown;
            lblTitle.MouseMove += Form1_MouseMove;
            lblTitle.MouseUp += Form1_MouseUp;
            panelEx1.MouseDown += Form1_MouseDown;
            panelEx1.MouseMove += Form1_MouseMove;
            panelEx1.MouseUp += Form1_MouseUp;
            pnlMid.MouseDown += Form1_MouseDown;
            pnlMid.MouseMove += Form1_MouseMove;
            pnlMid.MouseUp += Form1_MouseUp;

            this.FormClosing += new FormClosingEventHandler(this.frmLightSettings_FormClosing);
            this.Shown += new EventHandler(frmViewClipping_Shown);

            // _EnableEvents starts false, so this transition attaches the Done click handler
            // exactly once.
            EnableEvents = true;
        }

        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Acts only on a real transition, so repeated assignments of the same value never
                // add or remove the Click handler twice.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;

                    btnDone.Click += new System.EventHandler(this.btnDone_Click);
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;

                    btnDone.Click -= new System.EventHandler(this.btnDone_Click);
                }
            }
        }

        private void InitializeInputControls()
        {
            // NonPublic | Static reaches the hidden backing fields of the private static
            // auto-properties.
            fields = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static);

            // Only direct children of pnlMid are scanned; lblNumClipPlaneOn has no Tag and is
            // skipped.
            foreach (var ctrlObj in this.pnlMid.Controls)
            {
                Control ctrl = ctrlObj as Control;
                if (ctrl != null && ctrl.Tag != null)
                {
                    string fieldName = null;
                    {
                        var tag = ctrl.Tag as string;
                        if (tag != null)
                        {
                            fieldName = tag;
                        }
                    }

                    if (fieldName != null)
                    {
                        // Matches the backing field that C# creates for an auto-property, e.g. Tag
                        // "maxY" finds "<maxY>k__BackingField".
                        FieldInfo field = fields.FirstOrDefault(x => x.Name == string.Format("<{0}>k__BackingField", fieldName));

                        if (field != null)
                        {
                            ComboBoxEx cmbo = ctrl as ComboBoxEx;
                            if (cmbo != null)
                            {
                                // The combo item values here are strings ("0", "1", "2", "6"), so
                                // the TryParse branch does the matching; a stored count of 0
                                // selects "0", and a count with no matching item leaves nothing
                                // selected.
                                var num = (int)field.GetValue(null);
                                foreach (var obj in cmbo.Items)
                                {
                                    DevComponents.Editors.ComboItem comboItem = obj as DevComponents.Editors.ComboItem;

                                    var comboValueObj = comboItem.Value;

                                    if (comboValueObj is int)
                                    {
                                        var comboValue = (int)comboValueObj;
                                        if (comboValue == num)
                                        {
                                            cmbo.SelectedItem = comboItem;
                                            break;
                                        }
                                    }
                                    else if (comboValueObj is string)
                                    {
                                        var comboValueStr = comboValueObj as string;
                                        int comboValue = 0;
                                        if (int.TryParse(comboValueStr, out comboValue) && comboValue == num)
                                        {
                                            cmbo.SelectedItem = comboItem;
                                            break;
                                        }
                                    }
                                }

                                // Attached after the initial selection, so that selection does not
                                // raise the handler.
                                cmbo.SelectedValueChanged += new EventHandler(Cmbo_SelectedValueChanged);
                            }
                            else
                            {
                                Slider sldr = ctrl as Slider;
                                if (sldr != null)
                                {
                                    var num = (double)field.GetValue(null);

                                    // The stored double is truncated for the integer slider, e.g.
                                    // 37.9 shows as 37.
                                    sldr.Value = (int)num;

                                    sldr.ValueChanged += new EventHandler(Sldr_ValueChanged);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Themes every control, then sets the background colour on the panels, on any UserControl
        /// directly in pnlMid and on TableLayoutPanels directly inside those.
        /// </summary>
        private void ApplyTheme()
        {
            Project.Project.Instance.settings.ThemeAllControls(this);

            this.BackColor = Project.Project.Instance.settings.BackGroundColor;
            this.tblMain.BackColor = Project.Project.Instance.settings.BackGroundColor;
            this.pnlMid.BackColor = Project.Project.Instance.settings.BackGroundColor;
            foreach (var ctrlObj in this.pnlMid.Controls)
            {
                UserControl ctrl = ctrlObj as UserControl;
                if (ctrl != null)
                {
                    ctrl.BackColor = Project.Project.Instance.settings.BackGroundColor;
                    foreach (var ctrlObj1 in ctrl.Controls)
                    {
                        TableLayoutPanel ctrl1 = ctrlObj1 as TableLayoutPanel;
                        if (ctrl1 != null)
                        {
                            ctrl1.BackColor = Project.Project.Instance.settings.BackGroundColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the active designer is an OpenGLDesigner. A change to the plane
        /// count resends the count and then all six bounds, while any other change resends only the
        /// bounds; e.g. maxX 75 is sent as 0.75. Every successful update ends with a redraw.
        /// </summary>
        public void UpdateOpenGL(string fieldUpdated)
        {
            OpenGLDesigner designer = Project.Project.Instance.ActiveDesigner as OpenGLDesigner;
            if (designer == null) return;
            
            if (fieldUpdated == "numberOfClipPlaneOn")
            {
                designer.RenderWindow.SetNumberClipPlanes(numberOfClipPlaneOn);
                designer.RenderWindow.SetClipValues(minX / 100.0, maxX / 100.0, minY / 100.0, maxY / 100.0, minZ / 100.0, maxZ / 100.0);
                
            }
            else
            {
                designer.RenderWindow.SetClipValues(minX / 100.0, maxX / 100.0, minY / 100.0, maxY / 100.0, minZ / 100.0, maxZ / 100.0);
            }

            designer.Draw();
        }

        /// <summary>
        /// Theming waits until the form is shown rather than running in the constructor.
        /// </summary>
        private void frmViewClipping_Shown(object sender, EventArgs e)
        {
            ApplyTheme();
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmLightSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaches the Done handler and turns off the change handlers, so controls changing
            // during teardown do not reach the renderer.
            this.EnableEvents = false;
            this.SuspendLayout();

            // Releases the command's reference to this form.
            Commands.DebugViewClipping.activeFrm = null;
        }

        private void Cmbo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents || fields == null) return;

            ComboBoxEx cmbo = sender as ComboBoxEx;
            if (cmbo != null)
            {
                if (cmbo.Tag != null)
                {
                    var tagObj = cmbo.Tag;
                    var tag = tagObj as string;
                    if (tag != null)
                    {
                        var selectedItem = cmbo.SelectedItem as DevComponents.Editors.ComboItem;
                        if (selectedItem != null)
                        {
                            FieldInfo field = fields.FirstOrDefault(x => x.Name == string.Format("<{0}>k__BackingField", tag));

                            if (field == null) return;

                            // Only int-typed properties are set from a combo; selecting "6" parses
                            // to 6, stores it and calls UpdateOpenGL("numberOfClipPlaneOn"), which
                            // resends the plane count.
                            if (field.FieldType == typeof(int))
                            {
                                tagObj = selectedItem.Value;
                                if (tagObj is int)
                                {
                                    var num = (int)tagObj;
                                    field.SetValue(null, num);

                                    UpdateOpenGL(tag);
                                }
                                else if (tagObj is string)
                                {
                                    var numStr = selectedItem.Value as string;
                                    int num = 0;
                                    if (int.TryParse(numStr, out num))
                                    {
                                        field.SetValue(null, num);

                                        UpdateOpenGL(tag);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Sldr_ValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents || fields == null) return;

            Slider sldr = sender as Slider;
            if (sldr != null)
            {
                if (sldr.Tag != null)
                {
                    var tagObj = sldr.Tag;
                    var tag = tagObj as string;
                    if (tag != null)
                    {
                        FieldInfo field = fields.FirstOrDefault(x => x.Name == string.Format("<{0}>k__BackingField", tag));

                        if (field == null) return;

                        // Only double-typed properties are set from a slider; the integer position
                        // is widened, e.g. 40 is stored as 40.0 and sent as 0.4.
                        if (field.FieldType == typeof(double))
                        {
                            field.SetValue(null, (double)sldr.Value);

                            UpdateOpenGL(tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mouse capture keeps later MouseMove events on the same control, so lastLocation and e
        /// share one coordinate space.
        /// </summary>
        private void Form1_MouseDown(Object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(Object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Shifts the form by the cursor's offset from the press point: pressed at (10,5)
                // and moved to (30,8), the form moves by (20,3). The control then moves with the
                // form, so the cursor is back at (10,5) relative to it.
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                // Repaints right away so the form does not smear while it is being dragged.
                this.Update();
            }
        }

        private void Form1_MouseUp(Object sender, MouseEventArgs e)
        {
            // Ends the drag; further moves leave the form in place.
            mouseDown = false;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created resources and is disposed only on an explicit
            // dispose.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Every slider and the combo carry a Tag naming a static property,
        /// which InitializeInputControls and the handlers depend on. The combo offers only the
        /// counts 0, 1, 2 and 6, stored as string values.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.btnDone = new DevComponents.DotNetBar.ButtonX();
            this.pnlMid = new System.Windows.Forms.Panel();
            this.lblNumClipPlaneOn = new DevComponents.DotNetBar.LabelX();
            this.sldrMinX = new DevComponents.DotNetBar.Controls.Slider();
            this.cmboNumClipPlaneOn = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItem1 = new DevComponents.Editors.ComboItem();
            this.comboItem2 = new DevComponents.Editors.ComboItem();
            this.comboItem3 = new DevComponents.Editors.ComboItem();
            this.comboItem4 = new DevComponents.Editors.ComboItem();
            this.sldrMaxX = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrMinY = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrMaxY = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrMinZ = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrMaxZ = new DevComponents.DotNetBar.Controls.Slider();
            this.panelEx1.SuspendLayout();
            this.tblMain.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.tblMain);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(445, 281);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.lblTitle, 0, 0);
            this.tblMain.Controls.Add(this.btnDone, 0, 2);
            this.tblMain.Controls.Add(this.pnlMid, 0, 1);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.ForeColor = System.Drawing.Color.Black;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 3;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.Size = new System.Drawing.Size(445, 281);
            this.tblMain.TabIndex = 11;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTitle.AutoSize = true;
            // 
            // 
            // 
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(185, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(75, 18);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "View Clipping";
            this.lblTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnDone
            // 
            this.btnDone.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnDone.Location = new System.Drawing.Point(377, 252);
            this.btnDone.Margin = new System.Windows.Forms.Padding(2);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(66, 27);
            this.btnDone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDone.TabIndex = 5;
            this.btnDone.Text = "Done";
            // 
            // pnlMid
            // 
            this.pnlMid.Controls.Add(this.sldrMaxZ);
            this.pnlMid.Controls.Add(this.sldrMinZ);
            this.pnlMid.Controls.Add(this.sldrMaxY);
            this.pnlMid.Controls.Add(this.sldrMinY);
            this.pnlMid.Controls.Add(this.sldrMaxX);
            this.pnlMid.Controls.Add(this.cmboNumClipPlaneOn);
            this.pnlMid.Controls.Add(this.lblNumClipPlaneOn);
            this.pnlMid.Controls.Add(this.sldrMinX);
            this.pnlMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMid.ForeColor = System.Drawing.Color.Black;
            this.pnlMid.Location = new System.Drawing.Point(0, 27);
            this.pnlMid.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMid.Name = "pnlMid";
            this.pnlMid.Size = new System.Drawing.Size(445, 222);
            this.pnlMid.TabIndex = 6;
            // 
            // lblNumClipPlaneOn
            // 
            this.lblNumClipPlaneOn.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblNumClipPlaneOn.AutoSize = true;
            // 
            // 
            // 
            this.lblNumClipPlaneOn.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNumClipPlaneOn.ForeColor = System.Drawing.Color.Black;
            this.lblNumClipPlaneOn.Location = new System.Drawing.Point(3, 6);
            this.lblNumClipPlaneOn.Name = "lblNumClipPlaneOn";
            this.lblNumClipPlaneOn.Size = new System.Drawing.Size(138, 18);
            this.lblNumClipPlaneOn.TabIndex = 7;
            this.lblNumClipPlaneOn.Text = "Number of Clip Plane On:";
            this.lblNumClipPlaneOn.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // sldrMinX
            // 
            this.sldrMinX.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMinX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMinX.ForeColor = System.Drawing.Color.Black;
            this.sldrMinX.LabelWidth = 128;
            this.sldrMinX.Location = new System.Drawing.Point(3, 34);
            this.sldrMinX.Name = "sldrMinX";
            this.sldrMinX.Size = new System.Drawing.Size(439, 28);
            this.sldrMinX.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMinX.TabIndex = 4;
            this.sldrMinX.Tag = "minX";
            this.sldrMinX.Text = "Min X:";
            this.sldrMinX.Value = 0;
            // 
            // cmboNumClipPlaneOn
            // 
            this.cmboNumClipPlaneOn.DisplayMember = "Text";
            this.cmboNumClipPlaneOn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboNumClipPlaneOn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboNumClipPlaneOn.ForeColor = System.Drawing.Color.Black;
            this.cmboNumClipPlaneOn.FormattingEnabled = true;
            this.cmboNumClipPlaneOn.ItemHeight = 18;
            this.cmboNumClipPlaneOn.Items.AddRange(new object[] {
            this.comboItem1,
            this.comboItem2,
            this.comboItem3,
            this.comboItem4});
            this.cmboNumClipPlaneOn.Location = new System.Drawing.Point(147, 4);
            this.cmboNumClipPlaneOn.Name = "cmboNumClipPlaneOn";
            this.cmboNumClipPlaneOn.Size = new System.Drawing.Size(295, 24);
            this.cmboNumClipPlaneOn.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboNumClipPlaneOn.TabIndex = 8;
            this.cmboNumClipPlaneOn.Tag = "numberOfClipPlaneOn";
            // 
            // comboItem1
            // 
            this.comboItem1.Text = "0";
            this.comboItem1.Value = "0";
            // 
            // comboItem2
            // 
            this.comboItem2.Text = "1";
            this.comboItem2.Value = "1";
            // 
            // comboItem3
            // 
            this.comboItem3.Text = "2";
            this.comboItem3.Value = "2";
            // 
            // comboItem4
            // 
            this.comboItem4.Text = "6";
            this.comboItem4.Value = "6";
            // 
            // sldrMaxX
            // 
            this.sldrMaxX.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMaxX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMaxX.ForeColor = System.Drawing.Color.Black;
            this.sldrMaxX.LabelWidth = 128;
            this.sldrMaxX.Location = new System.Drawing.Point(3, 64);
            this.sldrMaxX.Name = "sldrMaxX";
            this.sldrMaxX.Size = new System.Drawing.Size(439, 28);
            this.sldrMaxX.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMaxX.TabIndex = 9;
            this.sldrMaxX.Tag = "maxX";
            this.sldrMaxX.Text = "Max X:";
            this.sldrMaxX.Value = 100;
            // 
            // sldrMinY
            // 
            this.sldrMinY.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMinY.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMinY.ForeColor = System.Drawing.Color.Black;
            this.sldrMinY.LabelWidth = 128;
            this.sldrMinY.Location = new System.Drawing.Point(3, 94);
            this.sldrMinY.Name = "sldrMinY";
            this.sldrMinY.Size = new System.Drawing.Size(439, 28);
            this.sldrMinY.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMinY.TabIndex = 10;
            this.sldrMinY.Tag = "minY";
            this.sldrMinY.Text = "Min Y:";
            this.sldrMinY.Value = 0;
            // 
            // sldrMaxY
            // 
            this.sldrMaxY.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMaxY.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMaxY.ForeColor = System.Drawing.Color.Black;
            this.sldrMaxY.LabelWidth = 128;
            this.sldrMaxY.Location = new System.Drawing.Point(3, 124);
            this.sldrMaxY.Name = "sldrMaxY";
            this.sldrMaxY.Size = new System.Drawing.Size(439, 28);
            this.sldrMaxY.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMaxY.TabIndex = 11;
            this.sldrMaxY.Tag = "maxY";
            this.sldrMaxY.Text = "Max Y:";
            this.sldrMaxY.Value = 100;
            // 
            // sldrMinZ
            // 
            this.sldrMinZ.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMinZ.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMinZ.ForeColor = System.Drawing.Color.Black;
            this.sldrMinZ.LabelWidth = 128;
            this.sldrMinZ.Location = new System.Drawing.Point(3, 154);
            this.sldrMinZ.Name = "sldrMinZ";
            this.sldrMinZ.Size = new System.Drawing.Size(439, 28);
            this.sldrMinZ.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMinZ.TabIndex = 12;
            this.sldrMinZ.Tag = "minZ";
            this.sldrMinZ.Text = "Min Z:";
            this.sldrMinZ.Value = 0;
            // 
            // sldrMaxZ
            // 
            this.sldrMaxZ.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // 
            // 
            // 
            this.sldrMaxZ.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrMaxZ.ForeColor = System.Drawing.Color.Black;
            this.sldrMaxZ.LabelWidth = 128;
            this.sldrMaxZ.Location = new System.Drawing.Point(0, 184);
            this.sldrMaxZ.Name = "sldrMaxZ";
            this.sldrMaxZ.Size = new System.Drawing.Size(439, 28);
            this.sldrMaxZ.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrMaxZ.TabIndex = 13;
            this.sldrMaxZ.Tag = "maxZ";
            this.sldrMaxZ.Text = "Max Z:";
            this.sldrMaxZ.Value = 100;
            // 
            // frmViewClipping
            // 
            this.AcceptButton = this.btnDone;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 281);
            this.ControlBox = false;
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "frmViewClipping";
            this.RenderFormText = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panelEx1.ResumeLayout(false);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.pnlMid.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
