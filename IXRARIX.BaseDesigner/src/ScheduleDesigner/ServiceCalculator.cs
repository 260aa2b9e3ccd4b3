/*
 * Estimates startup service days for the current product schedule and, when Calculate is pressed,
 * adds the matching service products to that schedule. The constructor takes a baseline in minutes
 * from StartUpEstimationLogic through CalculatestartupDays and only then turns on EnableEvents.
 * After that, changes to the location combo, the BACNet "Yes" radio and the DMX text box rerun
 * UpdateCalcsAndLabel. UpdateCalcsAndLabel rebuilds largeProjectFluff and otherAdders, which
 * CalculateStartupDays reads, so CreateServices uses the adders from the most recent
 * recalculation. The mouse handlers let the user drag the form by its panels and labels.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.DesignerClasses;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    public partial class ServiceCalculator : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Private Variables

        /// <summary>
        /// Drag state shared by every control wired to the Form1_Mouse* handlers. lastLocation is
        /// the press point in the client coordinates of the control that was pressed.
        /// </summary>
        bool mouseDown;
        Point lastLocation;
        /// <summary>
        /// One working day of 8 hours (480 minutes), used to turn estimated minutes into days.
        /// </summary>
        public const int minutesPerDay = 8 * 60;

        #endregion

        #region Public Variables

        /// <summary>
        /// Baseline minutes from the schedule estimate, without the BACNet and DMX adders.
        /// CalculatedUnroundedStartupDays adds to a local copy, so recalculating never changes this
        /// field.
        /// </summary>
        public double calculatedMinutes;
        public bool hasBACNET;
        /// <summary>
        /// Rebuilt on each UpdateCalcsAndLabel: 1 or 0.25 day when the schedule has BACNet,
        /// otherwise 0.
        /// </summary>
        public double otherAdders;
        /// <summary>
        /// Read by CalculateStartupDays and by the training and meeting thresholds, but not
        /// assigned in this class, so it adds whatever a caller sets (0 by default).
        /// </summary>
        public double smallProjectFluff;
        /// <summary>
        /// Rebuilt on each UpdateCalcsAndLabel: 10% of the unrounded days once they exceed 6,
        /// otherwise 0.
        /// </summary>
        public double largeProjectFluff;
        /// <summary>
        /// Fresco minutes from the estimate; a third of this is added when BACNet integration is
        /// answered "Yes".
        /// </summary>
        public double frescoProdMintues;
        public int numNetworked;
        /// <summary>
        /// Backing field for EnableEvents. Writing it directly changes the flag without attaching
        /// or detaching the handlers.
        /// </summary>
        public bool _EnableEvents;

        #endregion

        public ServiceCalculator()
        {
            InitializeComponent();

            Project.Project.Instance.settings.ThemeAllControls(this);
            this.BackColor = Project.Project.Instance.settings.BackGroundColor;

            btnCalculate.Image = RibbonXMLReader.IconHelper("CalculateStartup", 16);

            // Defaults are selected before EnableEvents is set, so these assignments do not start
            // a recalculation.
            cmboAgencyReqs.SelectedItem = ciUSA;
            cmboGraphics.SelectedItem = ciGraphicsNone;

            // The dialog has no control box, so dragging is done through these handlers on the
            // panels and labels. Input controls are not wired, so they keep their normal mouse
            // behaviour.
            pnlMain.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlMain.MouseUp += new MouseEventHandler(Form1_MouseUp);
            pnlMain.MouseMove += new MouseEventHandler(Form1_MouseMove);

            pnlBACNet.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlBACNet.MouseUp += new MouseEventHandler(Form1_MouseUp);
            pnlBACNet.MouseMove += new MouseEventHandler(Form1_MouseMove);

            pnlFresco.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlFresco.MouseUp += new MouseEventHandler(Form1_MouseUp);
            pnlFresco.MouseMove += new MouseEventHandler(Form1_MouseMove);

            pnlGeneral.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlGeneral.MouseUp += new MouseEventHandler(Form1_MouseUp);
            pnlGeneral.MouseMove += new MouseEventHandler(Form1_MouseMove);

            pnlnLight.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlnLight.MouseUp += new MouseEventHandler(Form1_MouseUp);
            pnlnLight.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblAdditionalDays.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblAdditionalDays.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblAdditionalDays.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblAgencyReqs.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblAgencyReqs.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblAgencyReqs.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblBACNet.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblBACNet.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblBACNet.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblCalculated.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblCalculated.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblCalculated.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblFresco.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblFresco.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblFresco.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblGeneral.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblGeneral.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblGeneral.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblGraphics.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblGraphics.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblGraphics.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblnLight.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblnLight.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblnLight.MouseMove += new MouseEventHandler(Form1_MouseMove);

            lblFrescoDMX.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblFrescoDMX.MouseUp += new MouseEventHandler(Form1_MouseUp);
            lblFrescoDMX.MouseMove += new MouseEventHandler(Form1_MouseMove);


            // Can open a modal list of uncalculated catalogs while the constructor is still
            // running. It also sets the first label text before the handlers are attached.
            CalculatestartupDays();
            EnableEvents = true;
        }

        #region Public Accessors

        /// <summary>
        /// The setter acts only when the value changes, so setting true twice never subscribes
        /// UpdateCalcEvent twice to the same control event.
        /// </summary>
        public bool EnableEvents
        {
            get {
                return _EnableEvents;
            }
            set {
                if (value == true && _EnableEvents == false ) {
                    _EnableEvents = true;
                    cmboAgencyReqs.SelectedIndexChanged += UpdateCalcEvent;
                    rdBACNetYes.CheckedChanged += UpdateCalcEvent;
                    txtFrescoDMX.TextChanged += UpdateCalcEvent;
                    return;
                }
                if (value == false && _EnableEvents == true) {
                    _EnableEvents = false;
                    cmboAgencyReqs.SelectedIndexChanged -= UpdateCalcEvent;
                    rdBACNetYes.CheckedChanged -= UpdateCalcEvent;
                    txtFrescoDMX.TextChanged -= UpdateCalcEvent;
                    return;
                }
            }
        }

        #endregion


        #region UI Controls Events

        void ServiceCalculator_Shown(object sender, EventArgs e)
        {
            // Runs after theming and the BackColor change, so the flow panel takes the form's
            // final background colour.
            flowMain.BackColor = this.BackColor;
        }

        void UpdateCalcEvent(object sender, EventArgs e)
        {
            UpdateCalcsAndLabel();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set and services are added before Close. Handlers are detached so
            // that closing cannot start a recalculation.
            this.DialogResult = DialogResult.OK;
            CreateServices();
            EnableEvents = false;
            this.Close();
            Project.Project.Instance.UI.AddLogEntry("", "CalculatedStartup", "");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            EnableEvents = false;
            this.Close();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Events are turned off during the resets so that several control changes give one
            // UpdateCalcsAndLabel call instead of one per change. The caller's event state is then
            // restored.
            bool tempEvents = EnableEvents;
            EnableEvents = false;
            cmboAgencyReqs.SelectedItem = ciUSA;
            cmboGraphics.SelectedItem = ciGraphicsNone;
            txtAdditionalDays.Text = "0";
            rdBACNetNo.Checked = true;
            UpdateCalcsAndLabel();
            EnableEvents = tempEvents;
        }

        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBoxX txt = sender as TextBoxX;
            if (txt != null)
            {
                // Only the first character of the culture's decimal separator and negative sign is
                // passed, and StringHelper decides whether the typed key is rejected. Setting
                // Handled stops the character from reaching the box.
                var point = Project.Project.Instance.CultureNumberDecimalSeprator[0];
                var dash = Project.Project.Instance.CultureNegativeSign[0];
                String txtText = txt.Text ?? "";
                if (StringHelper.SuppressTextboxKeyPressCheck(txtText, e.KeyChar, txt.SelectionStart, txt.SelectionLength, point, dash, false, false))
                    e.Handled = true;
            }
        }

        #endregion


        #region Form Movement

        private void Form1_MouseDown(Object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(Object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Moves the form by how far the pointer has moved since the press. Both points are
                // in the sender's client coordinates, and the control moves with the form.
                // Example: pressed at (10,5), now at (14,5), so the form moves 4 pixels right.
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                // Forces a repaint at once so the form redraws during the drag instead of lagging.
                this.Update();
            }
        }

        private void Form1_MouseUp(Object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        #endregion

        #region Service Calculation

        public void CalculatestartupDays()
        {
            // The estimate is built once from the whole project schedule. Panels for features the
            // schedule lacks are disabled.
            StartUpEstimationLogic startupLogic = new StartUpEstimationLogic(Project.Project.Instance.ProductSchedule);
            pnlFresco.Enabled = startupLogic.HasFresco;
            pnlnLight.Enabled = startupLogic.HasNlight;
            if (!pnlFresco.Enabled) {
                // When Fresco is absent, these "Yes"/"No" labels are shown inside the BACNet
                // panel, next to the disabled radio buttons.
                lblDisableFresco1.Visible = true;
                lblDisableFresco2.Visible = true;
            }

            hasBACNET = startupLogic.HasBACNET;
            calculatedMinutes = startupLogic.EstimatedMinutes;
            numNetworked = startupLogic.NetworkedDeviceCount;
            frescoProdMintues = startupLogic.FrescoMinutes;

            // Catalogs the estimator could not price are shown modally, owned by the active
            // designer. The baseline is still kept and the dialog carries on.
            if (startupLogic.BadCatalogs.Count > 0) {
                using (frmServiceUncalcedProducts clearPrice = new frmServiceUncalcedProducts()) {
                    clearPrice.LoadCatalogs(startupLogic.BadCatalogs);
                    clearPrice.ShowDialog(Project.Project.Instance.ActiveDesigner);
                }
            }

            UpdateCalcsAndLabel();
        }

        /// <summary>
        /// Adds a third of the Fresco minutes when BACNet is "Yes" and 4.8 minutes per DMX fixture,
        /// then converts to days. Non-numeric DMX text parses as 0. Example: 960 base + 300/3 + 10
        /// × 4.8 = 1108 minutes, which is 2.308 days.
        /// </summary>
        public double CalculatedUnroundedStartupDays()
        {
            double calculatedMinutes = this.calculatedMinutes;
            if (rdBACNetYes.Checked) {
                calculatedMinutes += frescoProdMintues / 3;
            }
            int tempInt = 0;
            int.TryParse(txtFrescoDMX.Text, out tempInt);
            calculatedMinutes += tempInt * 4.8;

            return calculatedMinutes / minutesPerDay;
        }

        public int CalculateStartupDays(double unroundedstartupDays)
        {
            // Rounds the sum up to whole days and clamps it at 0. Example: 2.308 + 0 + 0 + 0.25 =
            // 2.558, which becomes 3.
            int calculatedStartupDays = (int)Math.Ceiling(unroundedstartupDays + smallProjectFluff + largeProjectFluff + otherAdders);
            if (calculatedStartupDays < 0)
                calculatedStartupDays = 0;
            return calculatedStartupDays;
        }

        public void UpdateCalcsAndLabel()
        {
            // Both adders are computed from the unrounded days and stored in fields before
            // CalculateStartupDays reads them, so this order must be kept.
            double unroundedStartupDays = CalculatedUnroundedStartupDays();

            largeProjectFluff = 0.0;
            if (unroundedStartupDays > 6)
            {
                // Example: 7.0 unrounded days gives 0.7 of fluff, a total of 7.7, shown as 8.
                largeProjectFluff = largeProjectFluff + (unroundedStartupDays/10);
            }
            otherAdders = 0.0;
            if (hasBACNET)
            {
                // This tests the baseline field (16 × 60 = 960 minutes, two days), not the minutes
                // after the BACNet and DMX adders.
                if (calculatedMinutes > 16 * 60)
                {
                    otherAdders++;
                }
                else
                {
                    otherAdders = otherAdders + 0.25;
                }
            }
            int tempStartup = CalculateStartupDays(unroundedStartupDays);
            // The suffix "s" is left off only for exactly 1 day, so 0 shows as "0 Days".
            lblCalculated.Text = string.Format("Calculated Startup: {0} Day{1}", tempStartup, (tempStartup == 1 ? "" : "s"));
        }

        public void CreateServices()
        {
            // Days are recomputed from the current inputs but reuse the adders stored by the last
            // UpdateCalcsAndLabel.
            double unroundedStartupServices = CalculatedUnroundedStartupDays();
            int calculatedStartupDays = CalculateStartupDays(unroundedStartupServices);
            // Mexico selects a separate startup service name; every other location uses the
            // default one. If the name is not found, neither the startup service nor the
            // additional-days service is added.
            string serviceType = cmboAgencyReqs.SelectedItem == ciMexico ? "Controls System Startup Mexico" : "Controls System Startup";
            Product serviceProduct = Project.Project.Instance.ProductSchedule.GetServiceType(serviceType);
            //Controls System Startup
            if (calculatedStartupDays > 0 && serviceProduct != null)
            {
                // Each service gets its spec sheet, and then its ServiceProperties, when present,
                // receive the day count and the location text shown in the combo.
                Product serviceSelected = Project.Project.Instance.ProductSchedule.AddNewService(serviceProduct);
                Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceSelected);

                Products.ServiceProperties year = serviceSelected.GetProperty<Products.ServiceProperties>();
                if (year != null)
                {
                    year.Days = calculatedStartupDays;
                    year.Location = cmboAgencyReqs.Text;
                }
            }
            //Controls System Additional Start up days
            int extraStartupDays = 0;
            // Text that does not parse gives 0, so no extra-days service is added.
            int.TryParse(txtAdditionalDays.Text, out extraStartupDays);
            if(extraStartupDays > 0 && serviceProduct!=null)
            {
                Product serviceNewItem = Project.Project.Instance.ProductSchedule.AddNewService(serviceProduct);
                // The suffix "s" is added only when more than one day is requested.
                serviceNewItem.ShortDescription = string.Format("Additional day{0} per spec", extraStartupDays > 1 ? "s" : "");
                Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceNewItem);

                Products.ServiceProperties year = serviceNewItem.GetProperty<Products.ServiceProperties>();
                if (year != null)
                {
                    year.Days = extraStartupDays;
                    year.Location = cmboAgencyReqs.Text;
                }
            }

            //Controls System Onsite Training
            if ((unroundedStartupServices + smallProjectFluff) > 2.0)
            {
                // The training threshold uses the unrounded days plus smallProjectFluff only;
                // BACNet and large-project adders do not count toward it.
                Product serviceType1 = Project.Project.Instance.ProductSchedule.GetServiceType("Controls System Onsite Training");
                if (serviceType1 != null)
                {
                    Product serviceProduct1 = Project.Project.Instance.ProductSchedule.AddNewService(serviceType1);
                    Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceProduct1);
                    Products.ServiceProperties year = serviceProduct1.GetProperty<Products.ServiceProperties>();
                    if (year != null)
                    {
                        year.Location = cmboAgencyReqs.Text;
                    }
                }
            }
            //Controls System Preconstruction Meeting
            if ((unroundedStartupServices + smallProjectFluff) > 3.0)
            {
                // Added only above 3 days on the same measure, so any project that gets this
                // meeting also gets the training service.
                Product serviceType2 = Project.Project.Instance.ProductSchedule.GetServiceType("Controls System Preconstruction Meeting");
                if (serviceType2 != null)
                {
                    Product serviceProduct2 = Project.Project.Instance.ProductSchedule.AddNewService(serviceType2);
                    Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceProduct2);
                    Products.ServiceProperties year = serviceProduct2.GetProperty<Products.ServiceProperties>();
                    if (year != null)
                    {
                        year.Location = cmboAgencyReqs.Text;
                    }
                }
            }
            if (cmboGraphics.SelectedItem == ciGraphicsEnvysion)
            {
                // Rounds the networked device count up to a multiple of 200, with a minimum of
                // 400. For example, 150 devices rounds to 200 and is raised to 400; 2150 devices
                // becomes 2200.
                int numToAdd = (int)(Math.Ceiling(numNetworked / 200.0) * 200.0);
                if (numToAdd < 400)
                    numToAdd = 400;
                // Each pass adds one 2000-device design service and takes 2000 off. Example: 2200
                // leaves 200, which is raised to 400 below, giving "Envysion Design400 1D". A
                // count of exactly 4000 leaves 2000, so one more Design2000 is added by name after
                // the loop.
                while (numToAdd > 2000)
                {
                    Product serviceType2 = Project.Project.Instance.ProductSchedule.GetServiceType("Envysion Design2000 1D");
                    if (serviceType2 != null)
                    {
                        Product serviceProduct2 = Project.Project.Instance.ProductSchedule.AddNewService(serviceType2);
                        Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceProduct2);
                        Products.ServiceProperties year = serviceProduct2.GetProperty<Products.ServiceProperties>();
                        if (year != null)
                        {
                            year.Location = cmboAgencyReqs.Text;
                        }
                    }
                    // The count is reduced even when the 2000 service type is not found, so the
                    // loop always ends.
                    numToAdd -= 2000;
                }
                if (numToAdd < 400)
                    numToAdd = 400;
                // The remaining count is part of the service name, so only counts whose names
                // exist in the schedule are added; others are skipped without notice.
                Product serviceType3 = Project.Project.Instance.ProductSchedule.GetServiceType(string.Format("Envysion Design{0} 1D", numToAdd));
                if (serviceType3 != null)
                {
                    Product serviceProduct3 = Project.Project.Instance.ProductSchedule.AddNewService(serviceType3);
                    Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceProduct3);
                    Products.ServiceProperties year = serviceProduct3.GetProperty<Products.ServiceProperties>();
                    if (year != null)
                    {
                        year.Location = cmboAgencyReqs.Text;
                    }
                }
            }
            else if (cmboGraphics.SelectedItem == ciGraphicsNfloor)
            {
                // nFloorplan adds a single service whatever the device count.
                Product serviceType4 = Project.Project.Instance.ProductSchedule.GetServiceType("nFloorplan Service");
                if (serviceType4 != null)
                {
                    Product serviceProduct4 = Project.Project.Instance.ProductSchedule.AddNewService(serviceType4);
                    Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(serviceProduct4);
                    Products.ServiceProperties year = serviceProduct4.GetProperty<Products.ServiceProperties>();
                    if (year != null)
                    {
                        year.Location = cmboAgencyReqs.Text;
                    }
                }
            }
        }

        #endregion
    }
}
