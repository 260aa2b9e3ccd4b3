using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("IXRARIX.Tests.MainWindowLast", "IXRARIX.Tests")]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXRARIX.Tests
{
    // Tests that drive the program's main window (StartTests.MainWindow) run one at a time, after all
    // others: the window keeps the project singleton as it left it, and other tests set it up anew.
    [CollectionDefinition("Main window", DisableParallelization = true)]
    public class MainWindowCollection { }

    public class MainWindowLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName == "Main window").ThenBy(c => c.DisplayName, StringComparer.Ordinal);
    }

    /// <summary>
    /// The one window thread of the test run. Mono's WinForms serves one message loop per process,
    /// so every test that shows a form runs its window work here: one STA thread, one message loop
    /// (Application.Run), started on first use and kept for the whole run.
    /// </summary>
    public static class WindowThread
    {
        private static readonly Control marshal = Start();

        private static Control Start()
        {
            Control control = null;
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    control = new Control();
                    control.CreateControl();
                    // An exception a window's message lets out (libgdiplus under Mono lacks some
                    // region operations a double-buffered paint uses) neither ends the loop nor
                    // opens the error dialog: the tests judge a job by what it leaves behind.
                    Application.ThreadException += (s, e) => { };
                    ready.Set();
                    // A window that ends the loop (Application.Exit) does not end the thread.
                    while (true)
                        Application.Run();
                }) { IsBackground = true, Name = "window thread" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            return control;
        }

        /// <summary>Runs the body on the window thread and waits for it; its exception is the caller's.</summary>
        public static void Run(Action body) => Run<object>(() => { body(); return null; });

        public static T Run<T>(Func<T> body)
        {
            Exception error = null;
            T result = default(T);
            marshal.Invoke((Action)(() =>
            {
                try { result = body(); }
                catch (Exception ex) { error = ex; }
            }));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>Starts the action on the window thread without waiting: for what opens a modal window.</summary>
        public static void Post(Action action) => marshal.BeginInvoke(action);

        /// <summary>
        /// Waits (off the window thread) until the condition, checked on the window thread, holds;
        /// on the window thread itself it pumps the messages while it waits.
        /// </summary>
        public static bool WaitFor(Func<bool> done, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            bool onThread = !marshal.InvokeRequired;
            while (DateTime.Now < end)
            {
                if (onThread ? done() : Run(done))
                    return true;
                if (onThread)
                    Application.DoEvents();
                Thread.Sleep(20);
            }
            return onThread ? done() : Run(done);
        }
    }
}
