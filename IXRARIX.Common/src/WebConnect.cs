using Microsoft.Win32;
using System;
using System.IO;
using System.Net;


namespace IXRARIX.Common
{
    #region MyPolicy Class
    public class MyPolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint srvPoint, System.Security.Cryptography.X509Certificates.X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            // Accept only certificates without problems
            return certificateProblem == 0;
        }
    }
    #endregion

    public class WebConnect
    {
        /// <summary>
        /// How long to wait for response, in milliseconds, before assuming no connection
        /// </summary>
        public static int IsOnlinePingTimeout = 3000;

        /// <summary>
        /// Opens a link with the desktop's URL handler. Mono's shell execute finds xdg-open but
        /// never runs it, so where the shell start fails there the link goes to xdg-open itself,
        /// a file by its full path (native code takes a path's '\' literally).
        /// </summary>
        public static void OpenLink(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                System.Diagnostics.Process.Start("xdg-open", "\"" + (File.Exists(url) ? Path.GetFullPath(url) : url) + "\"");
            }
        }

        /// <summary>
        /// Returns false for an empty URL and for any failure along the way, which is swallowed.
        /// </summary>
        public static bool DownloadFileFromUrl(string url, string localFile)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    FileInfo fi = new FileInfo(localFile);
                    FileIO.CreateAndValidateDirectory(fi.Directory.FullName);
                    using (WebClient client = new WebClient())
                    {
                        // Sends the current Windows login to servers that ask for authentication.
                        client.Credentials = CredentialCache.DefaultNetworkCredentials;
                        client.DownloadFile(url, localFile);
                        return true;
                    }
                }
                catch
                { }
            }
            return false;
        }

        /// <summary>
        /// 
        /// NOTE: Can throw an error from a web query
        /// </summary>
        public static string DownloadStringFromURL(string requestURL)
        {
            string response = "";
            // errorSrc names the current step and is appended to the error message. It is blank
            // only around GetResponse.
            string errorSrc = "init method";
            try
            {
                //2019-01-14: added function to allow default credentials
                //NOTE: can't add to standard GET, because web service is originally set from VB6 Version 1.1 HTTP GET. .net throws 417 for Expect: 100-Continue.
                using (WebClient client = new WebClient())
                {
                    response = client.DownloadString(requestURL);
                }
            }
            catch (Exception)
            {
                response = "";
            }
            try
            {
                if (string.IsNullOrEmpty(response) || response.Contains("<!DOCTYPE html"))
                {
                    // ERROR - Get more details from the WebClient call
                    errorSrc = "update policy";

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestURL);

                    errorSrc = "get proxy";
                    IWebProxy proxy = request.Proxy;
                    if (proxy != null)
                    {
                        errorSrc = "get proxy url";
                        string proxyURI = proxy.GetProxy(request.RequestUri).ToString();
                        errorSrc = "update proxy";
                        request.UseDefaultCredentials = true;
                        // A bypassed proxy gives back the request's own address, which is no proxy to
                        // send the request through.
                        request.Proxy = proxy.IsBypassed(request.RequestUri) ? proxy : new System.Net.WebProxy(proxyURI, false);
                        request.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }

                    CookieContainer cookieJar;
                    // must set the cookie jar once or the success response always returns blank data!
                    errorSrc = "cookiecontainer";
                    cookieJar = new System.Net.CookieContainer();
                    request.CookieContainer = cookieJar;
                    request.AllowAutoRedirect = false;

                    // get the response - if this still fails, catch below and throw the error msg
                    errorSrc = "";
                    HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse();

                    errorSrc = "GetResponseStream";
                    StreamReader stream = new StreamReader(webResponse.GetResponseStream());
                    errorSrc = "ReadToEnd";
                    response = stream.ReadToEnd();
                }
                // These checks apply to whichever attempt produced the response. Both are caught
                // below and rethrown through FormatConnectErrorMessage.
                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Response content is empty. Visit Visual knowledge base for possible solution.");
                }
                else if (response.Contains("<!DOCTYPE html"))
                {
                    throw new Exception("Response header is HTML and is invalid. See log file for message.");
                }
            }
            catch (Exception wEx)
            {
                string details = wEx.Message;
                if (string.IsNullOrEmpty(errorSrc))
                {
                    throw new Exception(FormatConnectErrorMessage(details));
                }
                else
                {
                    throw new Exception(FormatConnectErrorMessage(details) + " Src: " + errorSrc);
                }
            }

            return response;
        }

        /// <summary>
        /// Takes an error message and turns it into a nicely formatted error message for display to the user.
        /// </summary>
        /// <param name="details">string, the message returned from the exception (e.Message)</param>
        /// <returns>string, short but formatted message for the user</returns>
        private static string FormatConnectErrorMessage(string details)
        {
            // Only these substrings are mapped, in this order. Any other message passes through
            // unchanged.
            if (details == "")
            {
                details = "There was an error connecting to the Visual server. Possible firewall or connection issue.";
            }
            //500
            else if (details.Contains("(500)"))
            {
                details = "Web service returned an error. Please try again later.";
            }
            //404
            else if (details.Contains("404"))
            {
                details = "Web service not found. Please try again later.";
            }
            //407 proxy required authentication
            else if (details.Contains("407"))
            {
                // This text embeds an HTML link, so it reads as intended only where messages are
                // shown as HTML.
                details = "Your proxy server blocked Visual from connecting to vendor-site.example . Please configure your proxy server to allow Visual web access. (<a href=\"http://www.vendor-site.example/support/viewrecord.aspx?ID=179\">Knowledgebase Article</a>)  ";
            }
            //timeout, probably firewall blocking
            else if (details.Contains("Unable to connect to the remote server."))
            {
                details = "Unable to connect to the Visual server. Possible firewall or connection issue.";
            }
            return details;
        }

        public static bool IsOnline()
        {
            string[] urlArray = new string[] { "https://www.vendor-site.example/" };

            // Every listed URL must answer, so a single failure means offline.
            foreach (var url in urlArray)
            {
                if (!UrlIsValid(url))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool UrlIsValid(string url)
        {
            try
            {
                // A non-HTTP scheme makes this cast null. The resulting exception is caught and
                // gives false.
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Timeout = IsOnlinePingTimeout;
                // HEAD avoids downloading the page body.
                request.Method = "HEAD";
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    int statusCode = (int)response.StatusCode;
                    // Any status outside these ranges falls through to false.
                    if (statusCode >= 100 && statusCode < 400) //Good requests
                    {
                        return true;
                    }
                    else if (statusCode >= 500 && statusCode <= 510) //Server Errors
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
    }

    /// <summary>
    /// Used by other classes and forms
    /// </summary>
    public class WindowPosition
    {
        /// <summary>
        /// Test if the given form is on screen, based off its top left position
        /// </summary>
        public static bool IsOnScreen(System.Windows.Forms.Form form)
        {
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                // The whole form rectangle must fit in one screen's working area, so a form that
                // straddles two monitors or overlaps the taskbar counts as off screen.
                System.Drawing.Rectangle formRectangle = new System.Drawing.Rectangle(form.Left, form.Top, form.Width, form.Height);

                if (screen.WorkingArea.Contains(formRectangle))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
