/*
 * Gives each test an isolated console run. The constructor clears the product's registry key,
 * prepares a setup folder under a unique temp state folder, points TC_STANDIN_STATE at that folder
 * and records the seeded products through MsiState. Start builds a StandInEngine from the bundle
 * data, redirects InstallationHelper's paths into the state folder, creates the bootstrapper
 * application and runs the engine loop on a background thread. Tests then poll with WaitFor and
 * WaitUntil, find windows with OpenForm and press buttons with Answer. Dispose closes the console,
 * frees the single-instance mutex, clears the registry, restores the environment variable, saves
 * the engine log and deletes the state folder. Engine is null until Start is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BurnEngine;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerConsole.Tests
{
    /// <summary>
    /// Starts the console the way Burn does, through the engine stand-in, over a fresh state folder
    /// and setup folder, and lets a test drive its window.
    /// </summary>
    public sealed class ConsoleSession : IDisposable
    {
        /// <summary>
        /// Unique per session. The setup, install and temp folders, and any files a test writes,
        /// live under it, and Dispose deletes it.
        /// </summary>
        public readonly string State = Path.Combine(Path.GetTempPath(), "tc-console-" + Guid.NewGuid().ToString("N"));
        public StandInEngine Engine;
        private Thread _engineThread;
        /// <summary>
        /// Stays -1 until RunLoop returns on the engine thread.
        /// </summary>
        public int ExitCode = -1;
        /// <summary>
        /// Captured at construction so that Dispose can restore it, including to null when the
        /// variable was unset.
        /// </summary>
        private readonly string _previousState = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");

        public ConsoleSession(params InstalledProduct[] installed)
        {
            // Run first, so no earlier test's build number or settings are read as this session's.
            ClearProductKey();
            SetupFolder.Write(Path.Combine(State, "setup"), Path.Combine(State, "install"), null);
            Environment.SetEnvironmentVariable("TC_STANDIN_STATE", State);
            // The console runs "net start|stop W3SVC"; the stand-in sits next to the host.
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            // The base directory is prepended only once, so repeated sessions in one process do
            // not keep lengthening PATH.
            if (!path.StartsWith(AppDomain.CurrentDomain.BaseDirectory))
                Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + path);
            // Records the seeded products; with no arguments, the machine starts with none.
            MsiState.WriteProducts(installed);
        }

        /// <summary>
        /// Single throws unless the bundle declares packageId exactly once. Every feature the
        /// package declares is recorded Local if named in localFeatures, otherwise Absent. Names
        /// the package does not declare are ignored: for example, seeding WorkflowComponents.msi
        /// with WorkflowAgent and WebShared leaves WebPortal Absent.
        /// </summary>
        public static InstalledProduct Product(string packageId, string version, params string[] localFeatures)
        {
            var bundle = BundleData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BootstrapperApplicationData.xml"));
            var package = bundle.Packages.Single(p => p.Id == packageId);
            var product = new InstalledProduct { ProductCode = package.ProductCode, UpgradeCode = package.UpgradeCode, Version = Version.Parse(version), PackageId = packageId };
            foreach (var f in package.Features)
                product.Features[f.Id] = localFeatures.Contains(f.Id) ? MsiState.Local : MsiState.Absent;
            return product;
        }

        public void Start()
        {
            // Every step is delayed 50 ms unless a test changes StepDelayMilliseconds afterwards.
            Engine = new StandInEngine(BundleData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BootstrapperApplicationData.xml"))) { StepDelayMilliseconds = 50 };
            // The bundle appears to have been launched from TaskCentre.exe in the session's setup
            // folder.
            Engine.Variables["WixBundleOriginalSource"] = Path.Combine(State, "setup", "TaskCentre.exe");
            MsiState.PrepareMachine();
            TaskCentre_Installer_Console.InstallationHelper.InstallationPath = Path.Combine(State, "install");
            TaskCentre_Installer_Console.InstallationHelper.TempPath = Path.Combine(State, "temp");
            TaskCentre_Installer_Console.InstallationHelper.SetupFolder = Path.Combine(State, "setup");
            // The console of an earlier test must not be taken for this one's.
            TaskCentre_Installer_Console.Bootstrapper.Current = null;
            // The order matters. The application is created and attached to the engine, and
            // OnStartup runs on the test thread before the engine loop starts, so RunLoop always
            // has an application to call.
            var command = Program.MakeCommand(LaunchAction.Install, Display.Full, string.Empty);
            var application = new BootstrapperApplicationFactory().Create(Engine, ref command);
            Engine.Application = application;
            _engineThread = new Thread(() => ExitCode = Engine.RunLoop()) { IsBackground = true };
            application.OnStartup();
            _engineThread.Start();
        }

        /// <summary>
        /// Polls every 100 ms until the probe returns non-null or the time runs out. An exception
        /// from the probe counts as "not yet". On timeout, the message lists each open form's type,
        /// its private msgbox_text field if present, its title and its controls' text.
        /// </summary>
        public static T WaitFor<T>(Func<T> probe, int seconds = 30) where T : class
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                try
                {
                    var value = probe();
                    if (value != null)
                        return value;
                }
                catch (Exception)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("Condition not reached; open windows: " +
                string.Join(" | ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(f) + " " + f.Text + ": " + string.Join(" ", All(f).Select(c => c.Text)))));
        }

        /// <summary>
        /// Any non-null string works as the success marker for WaitFor.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 30) => WaitFor(() => condition() ? "" : null, seconds);

        /// <summary>
        /// OpenForms is copied with ToList because forms open and close on other threads. Only
        /// visible forms can match.
        /// </summary>
        public Form OpenForm(Func<Form, bool> match) =>
            WaitFor(() => Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && match(f)));

        /// <summary>
        /// Waits for a message box or wizard step whose text contains the given words and presses
        /// the button with the given caption.
        /// </summary>
        public string Answer(string button, Func<Form, bool> match = null)
        {
            // The main console window is excluded, so a bare Answer picks up the dialog in front
            // of it.
            var form = OpenForm(f => f.GetType().Name != "TCConsoleMain" && (match == null || match(f)));
            // The label text is taken before clicking, so it can still be returned after the
            // dialog has closed.
            string text = string.Join(" ", All(form).OfType<Label>().Select(l => l.Text));
            Engine.Log(LogLevel.Standard, "TEST answering '" + button + "' to: " + form.Text + " / " + text);
            // First throws when no button caption matches exactly.
            var target = All(form).OfType<Button>().First(b => b.Text == button);
            var onClick = typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The protected OnClick runs on the form's own thread and raises Click just as a
            // user's click would.
            form.Invoke(new Action(() => onClick.Invoke(target, new object[] { EventArgs.Empty })));
            // Wizard steps stay on screen after "Next"; for every other button, it waits until the
            // form is hidden or disposed.
            if (button != "Next")
                WaitUntil(() => !form.Visible || form.IsDisposed);
            return text;
        }

        /// <summary>
        /// The console's single-instance mutex is released only when its process ends (the
        /// console thread leaves it owned); the next console of this test process takes it over.
        /// </summary>
        private static void ReleaseConsoleMutex()
        {
            // Opens or creates the named mutex without taking ownership.
            using (var mutex = new Mutex(false, @"Global\d759bf02-9426-4c92-9ddb-ac14e1f5fc86"))
            {
                // Tries up to 100 times, 100 ms apart, about 10 seconds. If it never gets the
                // mutex, it returns without error.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        // Succeeds only if no live thread holds the mutex. It is released at once
                        // so the next console can acquire it.
                        if (mutex.WaitOne(0))
                        {
                            mutex.ReleaseMutex();
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        // An abandoned mutex still passes ownership to this waiter, so it must be
                        // released here too.
                        mutex.ReleaseMutex();
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// The product's registry key of another test would read as an installed version.
        /// </summary>
        private static void ClearProductKey()
        {
            // Retries up to five times, 200 ms apart, when the registry reports an IOException,
            // then gives up silently.
            for (int attempt = 0; attempt < 5; attempt++)
            {
                try
                {
                    using (var software = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software"))
                    {
                        // The false argument makes deleting an absent key a no-op.
                        software.DeleteSubKeyTree("Allador Software", false);
                        software.Flush();
                    }
                    return;
                }
                catch (IOException)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first, parent before children, and returns every descendant but not
        /// the root.
        /// </summary>
        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public void Dispose()
        {
            var console = TaskCentre_Installer_Console.Bootstrapper.Current?.Controller?.Console;
            if (console != null && !console.IsDisposed)
            {
                // Close is posted to the console's thread. A failure, such as the handle already
                // being gone, is ignored.
                try { console.BeginInvoke(new Action(console.Close)); } catch (Exception) { }
            }
            // Waits at most 10 seconds for RunLoop to return.
            _engineThread?.Join(10000);
            ReleaseConsoleMutex();
            ClearProductKey();
            Environment.SetEnvironmentVariable("TC_STANDIN_STATE", _previousState);
            // The log list is locked while it is copied out. tc-console-last.log is overwritten by
            // each session, so it holds only the latest run.
            if (Engine != null)
                lock (Engine.LogLines)
                    File.WriteAllLines(Path.Combine(Path.GetTempPath(), "tc-console-last.log"), Engine.LogLines);
            // The state folder is left behind if a file in it is still in use.
            try { Directory.Delete(State, true); } catch (IOException) { }
        }
    }
}
