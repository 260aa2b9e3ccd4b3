/*
 * A diagnostic window for one of the cloud environments, which shows whether the service answers
 * and lets the user sign in and pick a site. Both buttons first call Connect, which builds a
 * LanvatiaApiWrapper for the environment chosen in the list. An existing client is kept until a
 * different environment is chosen. Results and error messages appear in the read-only status box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Cloud;
using LANVATIA.Cloud.CloudJson;

namespace LANVATIA.Cloud.UI
{
    /// <summary>
    /// Cloud diagnostics: pick an environment, see its address and service state, sign in and
    /// browse its organizations and sites.
    /// </summary>
    public class frmLANVATIADebug : MetroForm
    {
        private readonly string commonPath;
        private readonly ComboBox drpEnvironment;
        private readonly TextBox txtStatus;
        /// <summary>
        /// Built lazily by Connect and replaced whenever the selected environment changes.
        /// </summary>
        private LanvatiaApiWrapper client;

        public frmLANVATIADebug(LANVATIAEnvironment environment, string commonApplicationPath)
        {
            commonPath = commonApplicationPath;
            Text = "Cloud Debug";
            ClientSize = new Size(420, 260);
            drpEnvironment = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 8), Size = new Size(200, 24) };
            // Only these four environments are offered, in this order.
            foreach (LANVATIAEnvironment env in new[] { LANVATIAEnvironment.Development, LANVATIAEnvironment.QA, LANVATIAEnvironment.Production, LANVATIAEnvironment.Local })
                drpEnvironment.Items.Add(env);
            drpEnvironment.SelectedItem = environment;
            var btnCheck = new ButtonX() { Text = "Check", Location = new Point(216, 8), Size = new Size(90, 24) };
            var btnSites = new ButtonX() { Text = "Browse Sites", Location = new Point(314, 8), Size = new Size(98, 24) };
            txtStatus = new TextBox() { Multiline = true, ReadOnly = true, Location = new Point(8, 40), Size = new Size(404, 212) };
            btnCheck.Click += async (s, e) =>
            {
                await Connect();
                // Connect always runs first, so the health check goes to the currently selected
                // environment.
                bool up = await client.CheckHealth();
                txtStatus.Text = (up ? "Service available" : "Service unavailable") + Environment.NewLine + client.GetVersionSummary();
            };
            btnSites.Click += async (s, e) =>
            {
                try
                {
                    await Connect();
                    // Sign-in comes after Connect because Connect may have replaced the client,
                    // and the sign-in has to happen on the client that is used next; the form's
                    // window handle is passed along.
                    await client.Login(Handle);
                    // The using block disposes the selection dialog once it is closed; the name
                    // and Guid are read before that.
                    using (var select = new LANVATIASiteSelect(client, SiteIcon, OrgIcon, false))
                    {
                        if (select.ShowDialog(this) == DialogResult.OK)
                            txtStatus.Text = "Site: " + select.SiteName + Environment.NewLine + select.SiteGuid;
                    }
                }
                catch (Exception ex)
                {
                    txtStatus.Text = ex.Message;
                }
            };
            Controls.Add(drpEnvironment);
            Controls.Add(btnCheck);
            Controls.Add(btnSites);
            Controls.Add(txtStatus);
        }

        /// <summary>
        /// Set by the caller before Browse Sites is used; the two images are handed to
        /// LANVATIASiteSelect unchanged.
        /// </summary>
        public Image SiteIcon { get; set; }
        public Image OrgIcon { get; set; }

        private async System.Threading.Tasks.Task Connect()
        {
            // With nothing selected, Production is used.
            var env = drpEnvironment.SelectedItem is LANVATIAEnvironment e ? e : LANVATIAEnvironment.Production;
            if (client == null || client.EnvironmentId != env)
                client = new LanvatiaApiWrapper(await MSALPublicClientApplication.CreateClientForEnvironment(env, commonPath));
        }
    }
}
