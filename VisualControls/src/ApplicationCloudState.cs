/*
 * Tracks one run of the application against a SOAP service: it opens a session, reports errors,
 * queues usage logs, and uploads project schedules and per-session product changes.
 * StartApplicationSession must succeed before the other calls carry a real session id, and until
 * then they send 0. Device details gathered through the AddDeviceInfoLog methods leave only once,
 * inside the session start request, and queued logs leave only when FlushLogs runs. Product
 * changes that cannot be posted are cached to files by the change log and replayed later by
 * SubmitDeltaLogs, while an installer accepted at session start is launched by CloseAppStarted as
 * the app closes.
 */
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.BaseDesigner.ProjectDeltaCache;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using VisualControls.Dialogs;
using VisualControls.VisualServices;
using static VisualControls.VisualServices.ServiceSoapClient;

namespace VisualControls
{
    public class ApplicationCloudState
    {
        /// <summary>
        /// Zero means no session is open. StartApplicationSession sets it from the service and
        /// resets it to 0 on failure, and every request body copies it.
        /// </summary>
        private int sessionID = 0;
        /// <summary>
        /// Passed as the key argument on every service call except the error and log sends.
        /// </summary>
        private string appKey = "";
        /// <summary>
        /// Counts exceptions reported through SendApplicationError this run; any non-zero value
        /// stops StartApplicationSession from offering an update.
        /// </summary>
        private int errorCount = 0;
        /// <summary>
        /// Counts session start attempts that got past the guards; SendApplicationError only
        /// retries a session start while this is below 3.
        /// </summary>
        private int loginAttempts = 0;

        private frmMain mainForm = null;
        private ServiceSoapClient client = null;
        /// <summary>
        /// Logs queued by SendApplicationLog wait here until FlushLogs sends them; an entry is
        /// removed only after its send succeeds.
        /// </summary>
        private List<logBody> logCache = new List<logBody>();
        /// <summary>
        /// Text built by the AddDeviceInfoLog methods and sent whole as the device log when a
        /// session starts.
        /// </summary>
        private StringBuilder logStringBuilder = new StringBuilder();

        /// <summary>
        /// Has the app downloaded a new update as an installer, needs to be run after the app closes
        /// </summary>
        public bool hasDownloads = false;
        /// <summary>
        /// Path of the downloaded installer, set only when the update dialog returns OK;
        /// CloseAppStarted runs it.
        /// </summary>
        public string installFile = "";

        public ApplicationCloudState(frmMain mainForm)
        {
            this.mainForm = mainForm;
            client = new ServiceSoapClient();
            // The binding is chosen by whether the configured endpoint address contains "https",
            // ignoring case. The configured binding must be of the matching type
            // (BasicHttpsBinding or BasicHttpBinding), or the cast throws and the object is never
            // built.
            if (client.Endpoint.Address.ToString().ToLower().Contains("https"))
            {
                ((BasicHttpsBinding)client.Endpoint.Binding).Security.Mode = BasicHttpsSecurityMode.Transport;
                ((BasicHttpsBinding)client.Endpoint.Binding).Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                ((BasicHttpsBinding)client.Endpoint.Binding).Security.Transport.Realm = "";
                ((BasicHttpsBinding)client.Endpoint.Binding).Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.Certificate;
            }
            else
            {
                ((BasicHttpBinding)client.Endpoint.Binding).Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                ((BasicHttpBinding)client.Endpoint.Binding).Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
                ((BasicHttpBinding)client.Endpoint.Binding).Security.Message.AlgorithmSuite = System.ServiceModel.Security.SecurityAlgorithmSuite.Default;
                ((BasicHttpBinding)client.Endpoint.Binding).Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;

            }
        }



        /// <summary>
        /// Sends an initial start session
        /// </summary>
        /// <returns>True if new updates are available - false otherwise</returns>
        public async Task<bool> StartApplicationSession()
        {

            //dont track if the user hasnt registered yet
            if (mainForm.settings.User.VisualUserID == 0)
            {
                // Unregistered users are never tracked, and loginAttempts is not counted for them.
                return false;
            }

            if (sessionID > 0)
            {
                // Only one session per run: once an id is held, later calls return false without
                // contacting the service.
                return false;
            }

            // Counted before the call, so failed attempts also count toward the limit of 3 that
            // SendApplicationError checks.
            loginAttempts++;
            sessionResponse results = null;
            try
            {
                sessionBody sessionParams = new sessionBody();
                sessionParams.ApplicationID = mainForm.appID;
                sessionParams.UserID = mainForm.settings.User.VisualUserID;
                sessionParams.DeviceName = SystemInformation.ComputerName;
                sessionParams.Version = mainForm.appVersion;

                deviceBody dBody = new deviceBody();
                // Device details are best effort; a failure here still lets the session start with
                // whatever fields were filled.
                try
                {
                    dBody.DeviceLog = logStringBuilder.ToString();
                    dBody.UserName = Environment.UserDomainName + "\\" + Environment.UserName;
                    dBody.OS = Environment.OSVersion.ToString();
                    dBody.Processor = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
                }
                catch (Exception ex)
                {
                    // something went wrong collecting the device information?
                }

                sessionParams.DeviceInfo = dBody;

                // start the session
                results = await System.Threading.Tasks.Task.Run(() =>
                {
                    // The service call is synchronous, so it runs on a pool thread. No
                    // ConfigureAwait(false) is used, so when called from the UI thread the code
                    // after the await resumes there, which the dialog below needs.
                    return client.StartApplicationSession(sessionParams, appKey);
                });

                // Every later request body reads this id, so it must be stored before anything
                // else in the method can fail.
                sessionID = results.SessionID;

                // An update is offered only if no error has been reported yet this run. For
                // example, one prior SendApplicationError call makes errorCount 1, and the dialog
                // is skipped.
                if (results.HasNewerVersion && errorCount == 0)
                {
                    frmUpdates frm = new frmUpdates(mainForm, results.NewVersion, results.UpdateName, results.DownloadURL, results.ReleaseNotes);
                    if (frm.ShowDialog(mainForm) == DialogResult.OK)
                    {
                        hasDownloads = true;
                        installFile = frm.InstallFile;
                    }
                    frm.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the dialog, clears the session id so a later
                // call may try again.
                ServiceCallFailed(ex);
                sessionID = 0;
                return false;
            }
            // Returns true whenever the session call succeeded, whether or not an update was
            // offered or accepted.
            return true;
        }

        /// <summary>
        /// Send End of Session
        /// </summary>
        public void EndApplicationSession()
        {
            try
            {
                // send any project information
                SendProjectUpdates();

                // The log flush and the end call below are started without being awaited. They run
                // in no fixed order, and exceptions inside them never reach the catch below.
                _ = Task.Run(() => FlushLogs(true));

                _ = Task.Run(() =>
                {
                    client.EndApplicationSession(sessionID, appKey);
                });
            }
            catch (Exception ex)
            {
                ServiceCallFailed(ex);
            }
        }

        public void AddDeviceInfoLog(string value)
        {
            logStringBuilder.AppendLine(value);
        }

        /// <summary>
        /// A null value is formatted as empty text, giving a line like "Name : ".
        /// </summary>
        public void AddDeviceInfoLog(string name, string value)
        {
            string line = string.Format("{0} : {1}", name, value);
            logStringBuilder.AppendLine(line);
        }

        public void AddDeviceInfoLog(string name, object value)
        {
            // Unlike the string overload, a null value writes no line at all.
            if (value != null)
            {
                string line = string.Format("{0} : {1}", name, value.ToString());
                logStringBuilder.AppendLine(line);
            }
        }

        public void AddDeviceInfoLineBreak()
        {
            logStringBuilder.AppendLine("");
        }


        public class ExceptionBody
        {
            public string Message;
            public string InnerMessage;
            public string StackTrace;
            public string Source;
        }

        /// <summary>
        /// Matched by name against the service's severities in SendApplicationError, so the member
        /// names must stay aligned with the service's.
        /// </summary>
        public enum severities
        {
            low = 0, meduim, hi
        }
        public class errorResult
        {
            public int ID;

            public string ErrorCode;
            public string Title;
            public string Message;
            public severities Severity;

        }

        /// <summary>
        /// Log an Exception to the Cloud Severs
        /// </summary>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        /// <param name="source"></param>
        /// <param name="otherInfo"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        public async Task<errorResult> SendApplicationError(string message, Exception ex, string source, string otherInfo, bool handled)
        {
            // A null token means the task manager refused the task, and nothing is sent.
            AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("SendApplicationError");

            if (token == null)
            {
                return null;
            }

            try
            {

                // With no exception the method sends nothing and falls through to return null.
                if (ex != null)
                {

                    // Raising this suppresses the update offer on any later session start.
                    errorCount++;
                    // Tries to open a session first so the report carries a real id, but gives up
                    // after three attempts in total for the run.
                    if (sessionID == 0 && loginAttempts < 3)
                    {
                        await this.StartApplicationSession();
                    }

                    VisualServices.ExceptionBody exBody = new VisualServices.ExceptionBody();
                    exBody.Message = ex.Message;
                    exBody.Source = ex.Source;
                    if (ex.InnerException != null)
                    {
                        exBody.InnerMessage = ex.InnerException.Message;

                    }
                    exBody.StackTrace = ex.StackTrace;

                    errorBody errBody = new errorBody();
                    errBody.SessionID = sessionID;
                    errBody.ex = exBody;
                    // The service takes the handled flag as 0 or 1, not as a bool.
                    errBody.Handled = 0;
                    if (handled == true)
                    {
                        errBody.Handled = 1;
                    }
                    errBody.Message = message;
                    errBody.Source = source;
                    errBody.Parameters = otherInfo;

                    errorResult results = new errorResult();

                    // make the call
                    try
                    {
                        errorResponse errRes = await this.client.SendApplicationErrorAsync(errBody, "").ConfigureAwait(true);
                        results.ErrorCode = errRes.ErrorCode;
                        results.ID = errRes.ID;
                        results.Title = errRes.Title;
                        results.Message = errRes.Message;

                        // Maps the service severity onto the local enum by name: meduim maps to
                        // meduim, hi maps to hi, and any other value becomes low.
                        results.Severity = severities.low;
                        if (errRes.Severity == VisualServices.severities.meduim)
                        {
                            results.Severity = severities.meduim;
                        }
                        if (errRes.Severity == VisualServices.severities.hi)
                        {
                            results.Severity = severities.hi;
                        }

                        // An unhandled error ends the session after it is reported, which also
                        // sends project updates and flushes queued logs.
                        if (handled == false)
                        {
                            // end the session
                            this.EndApplicationSession();
                        }

                        return results;
                    }
                    catch (Exception ex2)
                    {
                        // dont pass this up, just return nothing
                        return null;
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the try, so the
                // token is always released.
                Project.Instance.AsyncManager.TaskComplete(token);
            }

            return null;
        }

        // --------------------------------------------------------


        /// <summary>
        /// Send the Project information for comparison and track the EdnSession
        /// </summary>
        public void SendProjectUpdates()
        {
            // is this a template?

            if (ProjectOpenSave.IsThisATemplate(mainForm.OpenSave.LastOpenFile))
            {
                return; // dont log any project details for templates
            }

            if (Project.Instance.Properties == null)
            {
                return;
            }

            // The schedule is sent only for projects the service already knows. New projects are
            // never registered from here, because LogProjectSession also skips them and caches
            // their changes instead.
            if (Project.Instance.Properties.AtomicID > 0)
            {
                LogProjectSchedule();
            }

            // Called even without an AtomicID, so the change log still gets to cache its changes.
            LogProjectSession();
        }

        public void LogProjectSchedule()
        {
            // Offline mode suppresses the upload entirely; nothing is cached here.
            if (Project.Instance.settings.OfflineMode)
            {
                return;
            }


            projectBody pBody = new projectBody();
            pBody.SessionID = sessionID;
            pBody.AppProjectID = Project.Instance.Properties.CloudID;
            pBody.AtomicID = Project.Instance.Properties.AtomicID;
            pBody.ProjectTitle = Project.Instance.Properties.Title;
            pBody.ProjectFileName = Path.GetFileNameWithoutExtension(Project.Instance.Properties.FileName);
            pBody.ProjectTimer = Project.Instance.ActiveTime.TotalActiveTime;
            pBody.Controls = new controlItem[0];
            pBody.Luminaires = new luminaireItem[0];
            pBody.PreparedFor = Project.Instance.Properties.PreparedFor;
            pBody.Loctaion = Project.Instance.Properties.FullAddress;

            List<controlItem> controls = new List<controlItem>();
            List<luminaireItem> luminaires = new List<luminaireItem>();

            int totalCount = 0;
            // Quantities are grouped by product. Items that are neither controls nor luminaires
            // add to totalCount but to neither list.
            foreach (var item in Project.Instance.ProductSchedule.GetDesignQuantities(null, IXRARIX.Project.ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false))
            {
                if (item.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Control)
                {
                    controlItem ctl = new controlItem();
                    ctl.ControlID = item.product.SyncControlID;
                    ctl.Catalog = item.product.Catalog;
                    ctl.SeriesID = item.product.SeriesID;
                    ctl.Manufac = item.product.Manufacturer;
                    ctl.Quantity = item.Quantity;
                    controls.Add(ctl);
                }
                else if (item.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Luminaire)
                {
                    luminaireItem lum = new luminaireItem();
                    // Luminaires report the product's SyncControlID as their PhotometryID.
                    lum.PhotometryID = item.product.SyncControlID;
                    lum.Catalog = item.product.Catalog;
                    lum.SeriesID = item.product.SeriesID;
                    lum.Manufac = item.product.Manufacturer;
                    lum.Quantity = item.Quantity;
                    // Per-item quantity and pole flag are always sent as 0 and false.
                    lum.QuantityPer = 0;
                    lum.HasPole = false;
                    luminaires.Add(lum);
                }
                totalCount++;
            }

            pBody.Controls = controls.ToArray();
            pBody.Luminaires = luminaires.ToArray();
            // An empty schedule sends nothing. A schedule holding only other product types is
            // still sent, with empty control and luminaire arrays.
            if (totalCount > 0)
            {
                try
                {
                    // SendProjectUpdates only calls this method when AtomicID is positive, so the
                    // NewProject branch is reached only when the method is called directly.
                    if (Project.Instance.Properties.AtomicID > 0)
                    {
                        client.UpdateProject(pBody, appKey);
                    }
                    else
                    {
                        int newProjectID = client.NewProject(pBody, appKey);
                        // Stores the id the service assigned, so the next call updates instead of
                        // creating again.
                        Project.Instance.Properties.AtomicID = newProjectID;
                    }
                }
                catch (Exception ex)
                {
                    ServiceCallFailed(ex);
                }


            }
        }

        private void LogProjectSession()
        {
            // A session is posted only for a project the service knows while online; every other
            // case falls to the cache below.
            if (Project.Instance.Properties.AtomicID > 0 && !Project.Instance.settings.OfflineMode)
            {
                // log the session
                projectSessionBody sBody = new projectSessionBody();
                sBody.ProjectID = Project.Instance.Properties.AtomicID;
                sBody.SessionID = sessionID;
                // Sends ActiveTime.ActiveTime here, whereas the schedule sends TotalActiveTime.
                sBody.ActiveMinutes = Project.Instance.ActiveTime.ActiveTime;
                sBody.SessionDateTime = DateTime.Now;
                sBody.SessionFlag = 0;
                if (Project.Instance.ProductChangeLog.IsQCSession == true)
                {
                    // SessionFlag is 1 for a QC session and 0 otherwise.
                    sBody.SessionFlag = 1;
                }
                // get the accessory changes
                sBody.Products = new catalogDelta[0];
                if (Project.Instance.ProductChangeLog != null)
                {
                    // Gathers the product quantity changes made in this session, turned below into
                    // catalog deltas.
                    List<CatalogBrandQty> brandQty = Project.Instance.ProductChangeLog.EndChanges();
                    List<catalogDelta> deltas = new List<catalogDelta>();
                    foreach (var item in brandQty)
                    {
                        deltas.Add(new catalogDelta()
                        {
                            Catalog = item.Catalog,
                            Manufac = item.Manufacturer,
                            Delta = item.Quantity
                        });
                    }
                    sBody.Products = deltas.ToArray();
                }

                try
                {
                    this.client.UpdateProjectSession(sBody, appKey);
                }
                catch (Exception ex)
                {
                    this.ServiceCallFailed(ex);

                    // cache the delta till we can get to it
                    if (Project.Instance.ProductChangeLog != null)
                    {
                        // A failed post caches the changes so SubmitDeltaLogs can replay them in a
                        // later session.
                        Project.Instance.ProductChangeLog.CacheChanges();
                    }
                }
            }
            else
            {
                // cache the list to the json file
                if (Project.Instance.ProductChangeLog != null)
                {
                    Project.Instance.ProductChangeLog.CacheChanges();
                }
            }
        }

        public async Task<bool> SubmitDeltaLogs()
        {
            AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("SubmitDeltaLogs");
            if (token == null)
            {
                return false;
            }

            try
            {
                if (Project.Instance.ProductChangeLog != null && !Project.Instance.settings.OfflineMode)
                {
                    List<Task> taskList = new List<Task>();
                    List<string> toRemove = new List<string>();


                    if (Directory.Exists(Project.Instance.ProductChangeLog.CachePath))
                    {
                        DirectoryInfo d = new DirectoryInfo(Project.Instance.ProductChangeLog.CachePath);

                        Dictionary<int, int> projAtomicIDs = new Dictionary<int, int>();
                        // Cached sessions are replayed oldest first by file creation time.
                        foreach (var file in d.EnumerateFiles().OrderBy(x => x.CreationTime))
                        {
                            try
                            {
                                using (StreamReader sr = new StreamReader(file.FullName))
                                {
                                    var sessionData = sr.ReadToEnd();
                                    // Each file holds one cached session as JSON. A file that
                                    // fails to read or parse is logged by the outer catch and left
                                    // in place.
                                    ProjectSessionInfo ps = JsonConvert.DeserializeObject<ProjectSessionInfo>(sessionData);

                                    // A session cached before its project had an id needs a
                                    // project record first. projAtomicIDs ensures one record per
                                    // ProjectID per run: if two files both carry ProjectID 7 and
                                    // the first gets id 42, the second reuses 42 without calling
                                    // the service.
                                    if (ps.AtomicID < 1)
                                    {
                                        if (projAtomicIDs.ContainsKey(ps.ProjectID))
                                        {
                                            ps.AtomicID = projAtomicIDs[ps.ProjectID];
                                        }
                                        else
                                        {
                                            projectBody pBody = new projectBody();
                                            pBody.SessionID = sessionID;
                                            pBody.AppProjectID = ps.ProjectID;
                                            pBody.ProjectTitle = ps.Title;
                                            pBody.ProjectFileName = ps.Filename;
                                            pBody.ProjectTimer = ps.ActiveTime;
                                            pBody.Controls = new controlItem[0];
                                            pBody.Luminaires = new luminaireItem[0];
                                            pBody.PreparedFor = ps.PreparedFor;
                                            pBody.Loctaion = ps.Location;
                                            try
                                            {
                                                // The int returned by UpdateProject is taken as the
                                                // project's new id.
                                                int newProjectID = client.UpdateProject(pBody, appKey);
                                                ps.AtomicID = newProjectID;
                                                projAtomicIDs[ps.ProjectID] = newProjectID;
                                            }
                                            catch (Exception ex)
                                            {
                                                ServiceCallFailed(ex);

                                                // cache the delta till we can get to it
                                                if (Project.Instance.ProductChangeLog != null)
                                                {
                                                    Project.Instance.ProductChangeLog.CacheChanges();
                                                }
                                            }

                                        }
                                    }

                                    // If the project still has no id, the file is neither posted
                                    // nor queued for removal, so it stays for the next run.
                                    if (ps.AtomicID > 0)
                                    {
                                        // log the session
                                        projectSessionBody sBody = new projectSessionBody();
                                        sBody.ProjectID = ps.AtomicID;
                                        sBody.SessionID = sessionID;
                                        sBody.ActiveMinutes = ps.ActiveTime;
                                        sBody.SessionDateTime = DateTime.Now;
                                        // Replayed sessions always carry flag 0 and the current
                                        // time rather than the original session time.
                                        sBody.SessionFlag = 0;

                                        // get the accessory changes
                                        sBody.Products = new catalogDelta[0];
                                        List<catalogDelta> deltas = new List<catalogDelta>();
                                        if (ps.Changes != null)
                                        {
                                            foreach (var item in ps.Changes)
                                            {
                                                deltas.Add(new catalogDelta()
                                                {
                                                    Catalog = item.Catalog,
                                                    Manufac = item.Manufacturer,
                                                    Delta = item.Quantity
                                                });
                                            }
                                        }
                                        sBody.Products = deltas.ToArray();


                                        try
                                        {
                                            // The task and the file path are added together, so
                                            // taskList[i] always matches toRemove[i]. If the call
                                            // throws before returning a task, neither list is
                                            // added to.
                                            taskList.Add(this.client.UpdateProjectSessionAsync(sBody, appKey));
                                            toRemove.Add(file.FullName);
                                            // file deletion will need to take place after all have been posted...   incase there is a session and a project that needs to be added
                                        }
                                        catch (Exception ex)
                                        {
                                            ServiceCallFailed(ex);
                                            // no need to do anything - the next app session will cause it to be resent
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Project.Instance.UI.SilentlyLogError("Error Submitting Delta Logs", ex);
                            }


                        }
                    }


                    try
                    {
                        // Waits for all posts. WhenAll throws if any failed, but the loop below
                        // still runs and checks each task on its own.
                        await Task.WhenAll(taskList.ToArray());
                    }
                    catch (Exception ex)
                    {
                        ServiceCallFailed(ex);
                        // failed posts keep their cached file - the next app session will cause it to be resent
                    }



                    try
                    {
                        for (int i = 0; i < toRemove.Count; i++)
                        {
                            // A file is deleted only when its own post completed; files of faulted
                            // or cancelled posts stay for the next run.
                            if (taskList[i].Status == TaskStatus.RanToCompletion)
                            {
                                FileIO.DeleteFile(toRemove[i]);
                            }
                        }
                        // True only when the deletion pass ran, even if some posts failed. Offline
                        // mode, a missing change log or a refused token end in false.
                        return true;
                    }
                    catch
                    {
                        return false;
                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }

            return false;

        }


        public async Task<bool> FlushLogs(bool appEnding)
        {
            AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("FlushLogs");
            if (token == null)
            {
                return false;
            }

            try
            {
                // Outside app shutdown, a missing session triggers the main form's license check
                // before sending.
                if (this.sessionID == 0 && !appEnding)
                {
                    this.mainForm.CheckLicenseInfo();
                }

                // Iterates over a copy so successful entries can be removed from logCache during
                // the loop.
                foreach (var log in logCache.ToList())
                {
                    try
                    {
                        // Each log is sent and awaited in turn. A failure keeps that entry queued
                        // for the next flush and moves on to the next one.
                        await this.client.SendApplicationLogAsync(log, "").ConfigureAwait(true);
                        logCache.Remove(log);
                    }
                    catch (Exception ex)
                    {
                        this.ServiceCallFailed(ex);
                    }
                }
            }
            catch
            {
                // Returns false only when the loop itself fails; individual send failures still
                // end in true.
                return false;
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }

            return true;
        }

        /// <summary>
        /// The body is empty, so every failure routed here ends silently with no record.
        /// </summary>
        private void ServiceCallFailed(Exception ex)
        {
            // nothing yet - same as let the error pass silently as nothign has happened to the user
        }

        public void CloseAppStarted()
        {
            // Set only when the user accepted the update dialog at session start.
            if (hasDownloads)
            {
                Process.Start(installFile);
            }
        }

        public void SendApplicationLog(string message, string features, string parameters)
        {
            logBody log = new logBody();
            // Captures the session id at queue time, so logs queued before a session opens carry 0
            // even if they are flushed later.
            log.SessionID = sessionID;
            log.LogEntry = message;
            log.Feature = features;
            log.Parameters = parameters;
            log.LogDate = DateTime.Now;

            // Only queues the entry; nothing is sent until FlushLogs runs.
            logCache.Add(log);
        }

        public void SendAppCenterApplicationLog(string eventName, Dictionary<string, string> eventProperties)
        {
            // Blank names, a missing user, and users who opted out of event tracking all end the
            // call here.
            if (string.IsNullOrWhiteSpace(eventName))
            {
                return;
            }
            if (this.mainForm == null)
            {
                return;
            }
            if (this.mainForm.settings == null)
            {
                return;
            }
            if (this.mainForm.settings.User == null)
            {
                return;
            }

            if (this.mainForm.settings.User.DontTrackEvents)
            {
                return;
            }

            string key = eventName;
            Dictionary<string, string> properties = eventProperties;


            // Names longer than 256 characters are cut to 256; a 300-character name keeps its
            // first 256.
            if (key.Length > 256)
            {
                key = eventName.Substring(0, 256);
            }

            // no properties passed
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
                return;
            }

            // Loops over a copy of the keys, because keys are removed and added inside the loop.
            foreach (var p in properties.Keys.ToList())
            {
                // Entries with blank keys are dropped.
                if (String.IsNullOrWhiteSpace(p))
                {
                    properties.Remove(p);
                    continue;
                }

                // check the value
                if (properties[p] == null)
                {
                    properties[p] = "";
                }
                else if (properties[p].Length > 125)
                {
                    properties[p] = properties[p].Substring(0, 125);
                }

                // Long keys are re-added under their first 125 characters. Add throws if another
                // key already starts with those same 125 characters.
                if (p.Length > 125)
                {
                    string value = properties[p];
                    string newKey = p.Substring(0, 125);
                    properties.Remove(p);
                    properties.Add(newKey, value);
                }


            }


        }



    }


}
