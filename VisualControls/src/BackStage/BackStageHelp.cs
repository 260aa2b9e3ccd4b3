/*
 * Turns a help key chosen in the backstage into a link and opens it. Most keys map to fixed
 * redirect links, while the support key builds a mail link whose subject carries the application's
 * title and version. A key that matches no case leaves the link empty, so nothing opens. A failure
 * while opening the link is reported through the active designer.
 */
using VisualControls.Class;

namespace VisualControls.BackStage
{
    #region References
    using IXRARIX.BaseDesigner.DesignerClasses;
    using IXRARIX.BaseDesigner.Project;
    using IXRARIX.Common.WindowsControls;
    using IXRARIX.PrintPageDesigner;
    using IXRARIX.Project;
    using IXRARIX.SharedData;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using Path = System.IO.Path;
    #endregion

    /// <summary>
    /// This class handles the processing of the help button events
    /// </summary>
    public class BackStageHelp
    {
        /// <summary>
        /// Global Event Handler for the Help Page links
        /// </summary>
        /// <param name="helpKey">A string to be used as a key for a switch statement</param>
        public static void HelpSelected(string helpKey, frmMain mainForm)
        {
            // Stays empty unless a case below matches; the match is exact and case-sensitive, so
            // "Support" would not match.
            string url = "";

            switch (helpKey)
            {
                case "download":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1026";
                    break;
                case "documentation":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1027";
                    break;
                case "support":
                    {
                        // Title and version are joined by a space; for example, title X with
                        // version 2 gives the subject "Support Issue: X 2".
                        string title = $"{mainForm.appTitle} {mainForm.appVersion}";

                        // The body parameter is left empty, so only the recipient and subject are
                        // filled in.
                        url = string.Format("mailto:{0}?subject={1}&body={2}", "support@product-site.example", "Support Issue: " + title, "");
                        break;
                    }
                    
                case "nlight resources":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1028";
                    break;
                case "videos":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1029";
                    break;
                case "features":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1023";
                    break;
                case "newsletter":
                    url = "https://www.product-site.example/Links/LinkRedirect.aspx?LinkID=1043";
                    break;
            }

            try
            {
                // Skips opening anything when no case matched.
                if (string.IsNullOrEmpty(url) == false)
                {
                    // Open the url in the users predefined web browser
                    IXRARIX.Common.WebConnect.OpenLink(url);
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown, so the caller continues normally.
                mainForm.ActiveDesigner.UI.HandleError("Cannot open help item.", ex);
            }
        }
    }

}
