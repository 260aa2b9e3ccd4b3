/*
 * Fills the activation state in the application settings with product and machine details, and
 * defines the record that reports a license check. Product fields come from the executing assembly
 * and the main form. The user name, device name and MAC value are read inside a try.
 */
using System;
using System.Windows.Forms;
using LANVATIA.Cloud;
using LT_Cloud_Base;
using ip = IXRARIX.Project;
using System.Net.Http;
using VisualControls.Dialogs;
using System.Net.NetworkInformation;
using System.Reflection;

namespace VisualControls.Class
{
    public class LicenseMng
    {
        public void FillUserState(frmMain mainForm, IXRARIX.Project.ApplicationSettings setting)
        {
            setting.ActivationState.ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            setting.ActivationState.ProductName = mainForm.appTitle;
            setting.ActivationState.ProductInternalName = mainForm.appInternalName;
            // A failure here is swallowed: fields set before the throw keep their new values, and
            // the rest keep whatever they held.
            try
            {
                setting.ActivationState.NetworkUserID = Environment.UserName;
                setting.ActivationState.DeviceName = SystemInformation.ComputerName;
                setting.ActivationState.DeviceMAC = GetMACAddress();
            }
            catch (Exception)
            {
            }
        }

        public static string GetMACAddress()
        {
            string macAddresses = "notavailable";

            try
            {
                // Takes the Id of the first interface, in enumeration order, whose status is Up.
                // "notavailable" remains when none is up or when enumeration throws.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        macAddresses = nic.Id;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return macAddresses;
        }
    }

    public class LicenseStatus
    {
        public int DaysPastExpire { get; set; } = 0;

        /// <summary>
        /// A new instance counts as expired until something sets this to false.
        /// </summary>
        public bool IsExpired { get; set; } = true;
        public string Reason { get; set; } = "";

        public bool CloseIfCanceled { get; set; } = true;

        public LT_Cloud_Base.License License { get; set; }

        public bool Relogin { get; set; } = false;

        public bool InGracePeriod { get; set; } = false;
    }
}
