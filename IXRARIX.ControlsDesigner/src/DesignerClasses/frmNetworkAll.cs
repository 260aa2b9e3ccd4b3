/*
 * Collects auto-networking options: NECY catalog, spare ports per bridge, maximum bridges per hub
 * port, LAN, backbone-page and favorites flags, ceiling or wall run, and a device limit per NECY.
 * The static default fields carry the last choices from one dialog to the next within the process.
 * The constructor copies them into the controls and only then subscribes the handlers through
 * EnableEvents. OK and Cancel both call CleanupBeforeClose, which writes control values back into
 * the statics and the public fields the caller reads. The NECY device limit is written straight to
 * user settings on each edit, with 0 meaning the maximum.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ProductSelection;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmNetworkAll : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Left empty until the first dialog is built; the constructor then fills it from the rule
        /// lookup, and later dialogs reuse whatever catalog was last chosen.
        /// </summary>
        private static string defaultNECYCAT;
        private static bool defaultUseLAN = false;
        private static bool defaultCreateBackbonePage = true;
        private static bool defaultUseFavorites = false;
        private static int defaultSparePorts = 1;
        private static int defaultMaxBridgesPerHubPort = 3;
        private static bool defaultPreferLower = false;


        //passed back to the caller...
        public string NECYCat;
        public bool useLAN;
        public bool useFavorites;
        public bool createBackbonePage = true;
        public int sparePorts = 1;
        public int maxBridgesPerHubPort = 3;
        public bool preferLower = false;
        /// <summary>
        /// Upper bound for the per-NECY device limit; it is also the value shown when the user
        /// setting is 0 or below.
        /// </summary>
        public int maxNECYDeviceLimit = 750;

        /// <summary>
        /// Hold the drag state for the Form1_Mouse handlers: whether the button is down, and where
        /// the pointer was grabbed relative to the form.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;

        private bool _EnableEvents;

        public frmNetworkAll()
        {
            InitializeComponent();
            // Items are added before the Text assignments below so the combo boxes hold their
            // lists when the defaults are applied.
            InitializeComboBoxes();
            if (String.IsNullOrWhiteSpace(defaultNECYCAT)) { defaultNECYCAT = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("AutoNetworkDefaultNECY"); }
            chkIncludeLAN.Checked = defaultUseLAN;
            cmboNECYCat.Text = defaultNECYCAT;
            cmboBridgeSpares.Text = defaultSparePorts.ToString();
            sparePorts = defaultSparePorts;
            chkCreateBackbonePage.Checked = defaultCreateBackbonePage;
            chkUseFavorites.Checked = defaultUseFavorites;
            txtMaxHubPortBridges.Text = defaultMaxBridgesPerHubPort.ToString();
            maxBridgesPerHubPort = defaultMaxBridgesPerHubPort;
            radWall.Checked = defaultPreferLower;
            // A stored limit of 0 or less means the maximum; for example, 0 shows "750" and checks
            // Max on the next line.
            txtNECYLimit.Text = Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit <= 0 ? maxNECYDeviceLimit.ToString() : Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit.ToString();
            chkMaxNECYLimit.Checked = Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit <= 0;
            txtNECYLimit.ReadOnly = chkMaxNECYLimit.Checked;

            // Handlers are subscribed last, so setting Text and Checked above does not run
            // TextChanged or CheckedChanged and does not write to settings.
            EnableEvents = true;
        }

        /// <summary>
        /// Subscribes or unsubscribes only on a real change of state, so setting true twice does
        /// not attach handlers twice. Removing with new delegate instances works because delegates
        /// compare equal by target and method.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if (value == true && _EnableEvents == false)
                {
                    _EnableEvents = true;
                    this.btnOK.Click += new EventHandler(btnOK_Click);
                    this.btnCancel.Click += new EventHandler(btnCancel_Click);
                    this.cmboBridgeSpares.TextChanged += new EventHandler(this.cmboBridgeSpares_TextChanged);
                    this.txtMaxHubPortBridges.LostFocus += new EventHandler(this.txtMaxHubPortBridges_LostFocus);
                    this.txtNECYLimit.LostFocus += new EventHandler(this.txtNECYLimit_LostFocus);
                    this.chkMaxNECYLimit.CheckedChanged += chkMaxNECYLimit_CheckedChanged;

                }
                else if (value == false && _EnableEvents == true)
                {
                    _EnableEvents = false;
                    this.btnOK.Click -= new EventHandler(btnOK_Click);
                    this.btnCancel.Click -= new EventHandler(btnCancel_Click);
                    this.cmboBridgeSpares.TextChanged -= new EventHandler(this.cmboBridgeSpares_TextChanged);
                    this.txtMaxHubPortBridges.LostFocus -= new EventHandler(this.txtMaxHubPortBridges_LostFocus);
                    this.txtNECYLimit.LostFocus -= new EventHandler(this.txtNECYLimit_LostFocus);
                    this.chkMaxNECYLimit.CheckedChanged -= chkMaxNECYLimit_CheckedChanged;
                }
                //add any others here that need to be bound
            }
        }

        /// <summary>
        /// Text that does not parse, or lies outside 1 to 100, reverts to the last accepted value;
        /// for example, "150" with 3 accepted shows "3" again.
        /// </summary>
        private void txtMaxHubPortBridges_LostFocus(object sender, EventArgs e)
        {
            int val = 0;
            if (!Int32.TryParse(txtMaxHubPortBridges.Text, out val))
            {
                txtMaxHubPortBridges.Text = maxBridgesPerHubPort.ToString();
                return; //bad input...
            }

            if (val < 1 || val > 100)
            {
                txtMaxHubPortBridges.Text = maxBridgesPerHubPort.ToString();
                return; //too big, too small...
            }

            maxBridgesPerHubPort = val;
            return;
        }

        /// <summary>
        /// Shared KeyPress handler for both integer text boxes; it passes the culture's decimal and
        /// negative-sign characters, and the key is swallowed when the helper returns true.
        /// </summary>
        private void txtInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            //handles the supression of any disallowed characters
            char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSep = Project.Project.Instance.CultureNegativeSign[0];

            if (StringHelper.SuppressTextboxKeyPressCheck(((TextBox)sender).Text ?? "", e.KeyChar, ((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength, decSep, negSep, false, false) == true)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the limit between 1 and maxNECYDeviceLimit: "900" becomes 750 and "0" becomes 1.
        /// On unparsable text, TryParse leaves val at 0, so 0 is stored, which the constructor
        /// reads as the maximum.
        /// </summary>
        private void txtNECYLimit_LostFocus(object sender, EventArgs e)
        {
            int val = 0;
            if (!Int32.TryParse(txtNECYLimit.Text, out val))
            {
                txtNECYLimit.Text = maxNECYDeviceLimit.ToString();
            }
            else
            {
                if (val < 1)
                {
                    txtNECYLimit.Text = "1";
                    val = 1;
                }

                if (val > maxNECYDeviceLimit)
                {
                    txtNECYLimit.Text = maxNECYDeviceLimit.ToString();
                    val = maxNECYDeviceLimit;
                }    
            }

            Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit = val;
        }

        /// <summary>
        /// Max locks the box and stores 0, the "use maximum" value. Unchecking stores 750 until the
        /// user edits the box.
        /// </summary>
        private void chkMaxNECYLimit_CheckedChanged(object sender, EventArgs e)
        {
            // if 'max' checked = true; then we need to set the backing to 0...
            if (chkMaxNECYLimit.Checked)
            {
                txtNECYLimit.ReadOnly = true;
                txtNECYLimit.ForeColor = Color.Gray;
                txtNECYLimit.Text = maxNECYDeviceLimit.ToString();

                Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit = 0;

            }
            else // not checked 
            {
                txtNECYLimit.ReadOnly = false;
                txtNECYLimit.ForeColor = Project.Project.Instance.settings.FontColor;
                Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit = maxNECYDeviceLimit;
            }
        }

        /// <summary>
        /// Events are turned off while this runs, so rewriting Text here does not re-enter the
        /// handler. This also detaches the OK and Cancel handlers until the previous state is
        /// restored. Valid values are 0 to 6, matching the list items; anything else reverts to the
        /// last accepted value.
        /// </summary>
        private void cmboBridgeSpares_TextChanged(object sender, EventArgs e)
        {
            bool enableEvents = EnableEvents; //store the original state and restore it at the end...
            EnableEvents = false;

            int val = 0;
            if (!Int32.TryParse(cmboBridgeSpares.Text, out val))
            {
                cmboBridgeSpares.Text = sparePorts.ToString();
            }
            else
            {
                if (val < 0 || val > 6)
                {
                    cmboBridgeSpares.Text = sparePorts.ToString();
                }
                else
                {
                    sparePorts = val;
                }
            }

            cmboBridgeSpares.SelectAll();
            EnableEvents = enableEvents; //restore...
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Moves the form by the pointer's shift from the grab point; grabbed at (10,5) and
                // now at (14,8), the form moves by (4,3).
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                this.Update();
            }
        }



        /// <summary>
        /// CleanupBeforeClose runs first, so the public fields are filled before the caller sees
        /// DialogResult. Saving settings persists the NECY limit, which was already written during
        /// editing.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            CleanupBeforeClose();
            this.DialogResult = DialogResult.OK;

            Project.Project.Instance.UI.RaiseSaveSettings();

            this.Close();
        }

        /// <summary>
        /// Cancel also runs CleanupBeforeClose, so the remembered defaults and public fields take
        /// the current control values here too.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            CleanupBeforeClose();
            this.DialogResult = DialogResult.Cancel;

            Project.Project.Instance.UI.RaiseSaveSettings();

            this.Close();
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        /// <summary>
        /// Fills the spare-port choices 0 to 6 and the catalog list. Catalogs come from the online
        /// NECY search, or an empty list in offline mode. Favorites are then added in upper case
        /// when not already present. Entries containing "NECYD" or "AIR" are dropped, and the list
        /// is sorted with the default string comparer.
        /// </summary>
        private void InitializeComboBoxes()
        {
            cmboBridgeSpares.Items.AddRange(new object[] { "0", "1", "2", "3", "4", "5", "6" });

            List<string> cats = null;

            if (!Project.Project.Instance.settings.OfflineMode)
            {
                cats = (new SelectionController()).GetCatalogSearchResults("NECY");
            }
            else
            {
                cats = new List<string>();
            }

            //search the favorites for additional products...
            if (Project.Project.Instance.FavManager != null)
            {
                foreach (var net in Project.Project.Instance.FavManager.SearchFavorites("NECY"))
                {
                    if (!String.IsNullOrWhiteSpace(net.Catalog) && !cats.Contains(net.Catalog.ToUpperInvariant()))
                    {
                        cats.Add(net.Catalog.ToUpperInvariant());
                    }
                }
            }

            //remove AIR and NECYD from the list
            for (int i = cats.Count - 1; i >= 0; i--)
            {
                if (cats[i].Contains("NECYD") || cats[i].Contains("AIR"))
                {
                    cats.RemoveAt(i);
                }
            }

            //we want to sort the cats....
            cats.Sort();

            cmboNECYCat.Items.AddRange(cats.ToArray());
        }

        private void CleanupBeforeClose()
        {
            // Detaches handlers first so that no handler runs while the form closes.
            EnableEvents = false;

            defaultUseLAN = chkIncludeLAN.Checked;
            defaultCreateBackbonePage = chkCreateBackbonePage.Checked;
            defaultUseFavorites = chkUseFavorites.Checked;
            defaultNECYCAT = cmboNECYCat.Text;
            defaultPreferLower = radWall.Checked;

            int val = 0;
            // Unparsable text leaves val at 0; the value is then clamped to 0 to 6.
            Int32.TryParse(cmboBridgeSpares.Text, out val);

            if (val < 0)
                val = 0;
            else if (val > 6)
                val = 6;

            defaultSparePorts = val;


            int val2 = 0;
            // An invalid value falls back to 1 here, not to the previous value as in LostFocus;
            // for example, "abc" becomes 1.
            if (!Int32.TryParse(txtMaxHubPortBridges.Text, out val2))
            {
                defaultMaxBridgesPerHubPort = 1;
            }
            else
            {
                if (val2 < 1 || val2 > 100)
                {
                    defaultMaxBridgesPerHubPort = 1;
                }
                else
                {
                    defaultMaxBridgesPerHubPort = val2;
                }
            }

            NECYCat = defaultNECYCAT;
            useLAN = defaultUseLAN;
            createBackbonePage = defaultCreateBackbonePage;
            useFavorites = defaultUseFavorites;
            sparePorts = defaultSparePorts;
            maxBridgesPerHubPort = defaultMaxBridgesPerHubPort;
            preferLower = defaultPreferLower;
        }

        /// <summary>
        /// The constructor sets only ReadOnly, so the text colour for the Max state is applied
        /// here, once the form is shown.
        /// </summary>
        private void frmNetworkAll_Shown(object sender, EventArgs e)
        {
            if (chkMaxNECYLimit.Checked)
            {
                this.txtNECYLimit.ForeColor = Color.Gray;
            }
            else
            {
                this.txtNECYLimit.ForeColor = Project.Project.Instance.settings.FontColor;
            }
        }
    }
}
