using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.SidePanels
{
    /// <summary>
    /// Wizard side panel that walks the user through laying out one room: a title and
    /// description for the step, the step's own control in the middle row of tblSub, and
    /// Back / Next / Cancel. The wizard state (room, zones, which device steps are needed) is
    /// kept here so every step's control can read it through its parent.
    /// </summary>
    public class BaseSmartRoomPanel : UserControl
    {
        /// <summary>
        /// The wizard's steps in order. The other names are the ones the step controls use for
        /// the same steps.
        /// </summary>
        public enum subStep
        {
            defineRoom, drawRoom, addLuminaires, addPowerPacks, addSwitches, addSensors, addOther,
            PlaceRoom = defineRoom,
            spacePlanner = drawRoom, Main = drawRoom, RoomSelection = drawRoom, CeillingHeight = drawRoom,
            Obstruction = addLuminaires, Load = addLuminaires, selectionLums = addLuminaires,
            PowerPack = addPowerPacks, Nema = addPowerPacks, product = addPowerPacks,
            Switches = addSwitches, Switch = addSwitches, switches = addSwitches,
            Sensors = addSensors, Sensor = addSensors,
            Other = addOther, Extra = addOther, other = addOther
        }

        /// <summary>The solutions a room can be laid out with.</summary>
        public static List<string> solutionTypes = new List<string>() { "Wired", "nLight Air" };

        /// <summary>One switch leg of the room and how it is controlled.</summary>
        public class ControlZone
        {
            public string SwitchLeg { get; set; } = "";
            public bool Daylight { get; set; }
            public string Dimming { get; set; } = "No";

            public ControlZone() { }

            public ControlZone(string switchLeg, bool daylight, string dimming)
            {
                SwitchLeg = switchLeg;
                Daylight = daylight;
                Dimming = dimming;
            }

            public override string ToString()
            {
                string s = "Zone " + (SwitchLeg ?? "").ToUpperInvariant();
                if (Daylight) s += ", daylight";
                if (!string.IsNullOrEmpty(Dimming) && Dimming != "No") s += ", dimming " + Dimming;
                return s;
            }
        }

        /// <summary>
        /// Loads the thumbnail of one grid row in the background: the saved picture when there is
        /// one, else a picture drawn from the symbol entities or the drawing file, which is then
        /// saved to imgFilePath. The row is the one whose Tag is rowTag. Setting abort drops the
        /// result.
        /// </summary>
        public class ThumbPicLoadHanlder
        {
            public SuperGridControl grid;
            public object rowTag;
            public string productLabel;
            public List<Entity> ents;
            public string dwgFilePath;
            public string imgFilePath;
            public bool abort;
            public int size = 64;

            public void LoadThumbnail()
            {
                Task.Run(() =>
                {
                    Image img = null;
                    try { img = MakeThumbnail(); } catch (Exception) { }
                    if (img == null || abort || grid == null || grid.IsDisposed) return;
                    Action set = () =>
                    {
                        if (abort) return;
                        foreach (var element in grid.PrimaryGrid.Rows)
                        {
                            GridRow row = element as GridRow;
                            if (row != null && Equals(row.Tag, rowTag) && row.Cells.Count > 0)
                            {
                                row.Cells[0].CellStyles.Default.Image = img;
                                row.Cells[0].CellStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                            }
                        }
                    };
                    try
                    {
                        if (grid.IsHandleCreated) grid.BeginInvoke(set); else set();
                    }
                    catch (Exception) { }
                });
            }

            private Image MakeThumbnail()
            {
                if (!string.IsNullOrEmpty(imgFilePath) && File.Exists(imgFilePath))
                {
                    using (var fromFile = Image.FromFile(imgFilePath))
                        return new Bitmap(fromFile);
                }
                Entity[] drawn = ents?.ToArray();
                if ((drawn == null || drawn.Length == 0) && !string.IsNullOrEmpty(dwgFilePath) && File.Exists(dwgFilePath))
                {
                    var cad = IXRARIX.Project.Project.Instance.CADController;
                    drawn = cad?.ImportCADFile(dwgFilePath, new EntityManager.EntityManager(), null, true, false)?.ToArray();
                }
                if (drawn == null || drawn.Length == 0 || abort) return null;
                Bitmap bmp = ToGDIimageHelper.CreateEntityImage(drawn, size, Color.Black);
                if (bmp != null && !string.IsNullOrEmpty(imgFilePath))
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(imgFilePath));
                        bmp.Save(imgFilePath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    catch (Exception) { }
                }
                return bmp;
            }
        }

        public BaseDesigner designer;

        protected PanelEx pnlMain;
        protected TableLayoutPanel tblSub;
        protected LabelX lblStepTitle;
        protected LabelX lblStepDesc;
        protected ButtonX btnBack;
        protected ButtonX btnNext;
        protected ButtonX btnCancel;

        public subStep currentStepIndex;
        public bool EnableEvents { get; set; }

        // wizard state read and written by the step controls
        public Room room;
        public string newRoomName = "";
        public string selectedSolutionType = solutionTypes[0];
        public Dictionary<string, string> selectedRoomTypeConfigValues = new Dictionary<string, string>();
        public List<ControlZone> zones;
        public bool embeddedLums;
        public bool doSwitches;
        public bool doSensors;
        public bool doOther;
        public bool hasCritical;
        public bool hasTuneableWhite;
        public bool onlyUseFavorites;
        public int maxZonesInRoom;

        public BaseSmartRoomPanel()
        {
            InitializeComponent();
        }

        public BaseSmartRoomPanel(BaseDesigner myDesigner) : this()
        {
            designer = myDesigner;
        }

        /// <summary>Shows the first step.</summary>
        public virtual void Start() { }

        /// <summary>Leaves the wizard without finishing.</summary>
        public virtual void Cancel() { }

        /// <summary>
        /// Completes the wizard: the last step's control is finished and the wizard closes the
        /// way Cancel does (the room and what was placed stay in the drawing).
        /// </summary>
        public virtual void Finish()
        {
            Cancel();
        }

        public virtual void ChangeStep(subStep stepIndex)
        {
            currentStepIndex = stepIndex;
        }

        /// <summary>With blockNext set the user cannot go on until the step is complete.</summary>
        public void NextStatus(bool blockNext)
        {
            btnNext.Enabled = !blockNext;
        }

        public virtual void CreatedRoom(Room room) { }
        public virtual void SelectedRoom(Room room) { }
        public virtual void CommandEndedUpdate() { }
        public virtual void UpdateAfterInsertPlaced(ProductInsert insert) { }
        public virtual void UpdateBackgroundElementsGrid(string newDWGFile) { }
        public virtual void UpdateRequiredSteps() { }
        public virtual void LoadProductGrid(string panelType, SuperGridControl grid) { }

        public virtual Product GetProduct(string catalog, bool isCritical = false)
        {
            return IXRARIX.Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false);
        }

        /// <summary>True when the room type's configuration asks for col ("true"/"yes"/a number above 0).</summary>
        public virtual bool HasRequirement(string col, Dictionary<string, string> configValues = null)
        {
            configValues = configValues ?? selectedRoomTypeConfigValues;
            string v;
            if (configValues == null || col == null || !configValues.TryGetValue(col, out v) || string.IsNullOrWhiteSpace(v))
                return false;
            v = v.Trim().ToLowerInvariant();
            double d;
            if (double.TryParse(v, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
                return d > 0;
            return v == "true" || v == "yes" || v == "y" || v == "x";
        }

        /// <summary>
        /// The same test against a room's generated configuration. (Generic so that a plain
        /// null second argument still picks the dictionary form.)
        /// </summary>
        public bool HasRequirement<T>(string col, T config) where T : IXRARIX.Project.SOO2Configuration
        {
            return HasRequirement(col, config?.Values ?? new Dictionary<string, string>());
        }

        public virtual bool MeetsRequirement(string colName)
        {
            return true;
        }

        protected virtual void btnNext_Click(object sender, EventArgs e) { }
        protected virtual void btnBack_Click(object sender, EventArgs e) { }
        protected virtual void btnCancel_Click(object sender, EventArgs e) { }

        /// <summary>Keeps the step control filling the middle row.</summary>
        protected void tblSub_Resize(object sender, EventArgs e)
        {
            Control c = tblSub.GetControlFromPosition(0, 1);
            if (c != null)
            {
                c.Width = tblSub.ClientSize.Width - c.Margin.Horizontal;
            }
        }

        private void InitializeComponent()
        {
            this.pnlMain = new PanelEx();
            this.tblSub = new TableLayoutPanel();
            this.lblStepTitle = new LabelX();
            this.lblStepDesc = new LabelX();
            this.btnBack = new ButtonX();
            this.btnNext = new ButtonX();
            this.btnCancel = new ButtonX();
            var buttons = new FlowLayoutPanel();
            this.SuspendLayout();
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.lblStepDesc.AutoSize = true;
            this.lblStepDesc.MaximumSize = new Size(300, 0);
            this.btnBack.Text = "Back";
            this.btnNext.Text = "Next";
            this.btnCancel.Text = "Cancel";
            this.btnBack.Click += (s, e) => btnBack_Click(s, e);
            this.btnNext.Click += (s, e) => btnNext_Click(s, e);
            this.btnCancel.Click += (s, e) => btnCancel_Click(s, e);
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Fill;
            buttons.AutoSize = true;
            buttons.Controls.Add(this.btnNext);
            buttons.Controls.Add(this.btnBack);
            buttons.Controls.Add(this.btnCancel);
            var header = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
            header.Controls.Add(this.lblStepTitle);
            header.Controls.Add(this.lblStepDesc);
            this.tblSub.ColumnCount = 1;
            this.tblSub.RowCount = 3;
            this.tblSub.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblSub.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblSub.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblSub.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblSub.Controls.Add(header, 0, 0);
            this.tblSub.Controls.Add(buttons, 0, 2);
            this.tblSub.Dock = DockStyle.Fill;
            this.tblSub.Resize += tblSub_Resize;
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Controls.Add(this.tblSub);
            this.Controls.Add(this.pnlMain);
            this.Name = "BaseSmartRoomPanel";
            this.Size = new Size(320, 640);
            this.ResumeLayout(false);
        }
    }
}
