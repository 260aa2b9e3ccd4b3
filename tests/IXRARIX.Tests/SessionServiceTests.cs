using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IXRARIX.Tests
{
    using Project = IXRARIX.Project.Project;

    // The session/log service (VisualControls' ApplicationCloudState) reached over https at its stand-in
    // (stubs/VisualServices), started as its own program on the address of the client's config.
    [Collection("Main window")]
    public class SessionServiceTests
    {
        [Fact]
        public void ErrorReportStartsASessionAndReachesTheServiceBeforeTheDialogAndTheSessionEnds()
        {
            string log = Path.Combine(Path.GetTempPath(), "visualservices-" + Guid.NewGuid().ToString("N") + ".log");
            string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualServicesStub.exe");
            var window = StartTests.MainWindow();
            using (Process service = Process.Start(new ProcessStartInfo(stub, "https://127.0.0.1:8771/ \"" + log + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // It says so once it listens.
                    Assert.StartsWith("session service listening", service.StandardOutput.ReadLine());
                    // An activated user has an id; without one the program tracks no session.
                    WindowThread.Run(() => window.settings.User.VisualUserID = 7);
                    // The error dialog opens once the service has answered the report.
                    WindowThread.Post(() => Project.Instance.UI.HandleError("Test error", new InvalidOperationException("test failure")));
                    Form dialog = null;
                    Assert.True(WindowThread.WaitFor(() => (dialog = Application.OpenForms.OfType<VisualControls.ErrorDialog>().FirstOrDefault(f => f.Visible)) != null, 60), "no error dialog");
                    WindowThread.Run(() => dialog.Close());
                    Assert.True(Logged(log, "StartApplicationSession") && Logged(log, "SendApplicationError"), "no session or error report reached the service");

                    WindowThread.Run(() => window.AppState.EndApplicationSession());
                    Assert.True(WindowThread.WaitFor(() => Logged(log, "EndApplicationSession"), 60), "the session did not end at the service");
                }
                finally
                {
                    WindowThread.Run(() => window.settings.User.VisualUserID = 0);
                    service.Kill();
                }
            }
        }

        static bool Logged(string log, string operation)
        {
            try
            {
                return File.Exists(log) && File.ReadAllText(log).Contains(operation);
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
