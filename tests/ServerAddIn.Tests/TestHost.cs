/*
 * Runs the server component's flows against a throwaway machine state so tests can drive them
 * without a Configurator or real services. ServerFixture builds a temporary install folder, points
 * the process at a private state folder and a tools folder placed first on PATH, clears the
 * product's registry values and initializes the component with a TestHost. Tests pick store
 * options through the Storage UI properties, set TestHost.AnswerDialog for any dialog the flow
 * will open, and then call Run with an event name. Failures are collected in Host.Errors rather
 * than thrown. The fixture changes environment variables, registry values and a static field, so
 * test parallelization is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MeltaTor.AddIns.ServerAddIn;
using MeltaTor.Shared.Delegates;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServerAddIn.Tests
{
    /// <summary>
    /// Does the Configurator's part for one component: runs its flow, records progress and the
    /// errors the Configurator would show, and answers the dialogs the flow opens on the UI thread.
    /// </summary>
    public class TestHost : IComponentHost, IProgressObject
    {
        /// <summary>
        /// Set before RunOperationFlow, which runs this component's OperationFlow against its own
        /// Storage, with this host as the progress object.
        /// </summary>
        public IConfigurationComponent Component { get; set; }
        public List<IConfigurationComponent> LoadedComponents { get; } = new List<IConfigurationComponent>();
        public List<Exception> Errors { get; } = new List<Exception>();
        public List<string> Progress { get; } = new List<string>();

        /// <summary>Fills and closes the modal dialog a flow shows.</summary>
        public Action<Form> AnswerDialog { get; set; }

        public void RunOperationFlow()
        {
            // An exception from the flow is recorded instead of rethrown, so a test checks Errors
            // (empty on success) instead of catching it.
            try
            {
                Component.OperationFlow.Run(Component.Storage, this);
            }
            catch (Exception exception)
            {
                Errors.Add(exception);
            }
        }

        public void RunInMainThreadSync<T>(Proc<T> proc, T arg)
        {
            // A WinForms timer only ticks while a message loop is pumping on this thread. While
            // proc runs, that means inside the modal loop of a dialog the flow opens, so every 50
            // ms the tick looks for a visible form to answer.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (dialog != null)
                {
                    // The timer is stopped before answering, so AnswerDialog runs at most once per
                    // call, and a second dialog opened by the same proc is not answered.
                    timer.Stop();
                    AnswerDialog(dialog);
                }
            };
            timer.Start();
            // Runs synchronously on the calling thread, and the timer is stopped afterwards even
            // when no dialog appeared.
            proc(arg);
            timer.Stop();
        }

        /// <summary>
        /// The percentage is ignored and only the text is kept, in call order, so tests can compare
        /// the sequence of steps.
        /// </summary>
        public void UpdateProgress(string text, uint percent) => Progress.Add(text);
        /// <summary>
        /// Labelled updates are stored as "label: text", so label "Store" and text "Created" give
        /// "Store: Created".
        /// </summary>
        public void UpdateProgress(string label, string text, uint percent) => Progress.Add(label + ": " + text);
        /// <summary>
        /// Subflows report into the same Progress list, and skipping a subflow records nothing.
        /// </summary>
        public IProgressObject ProgressObjectForSubflow() => this;
        public void SkipSubflow(uint flowsCount) { }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested child controls by Name. First throws if none matches, and the
            // cast throws if the control has another type, so a renamed control fails the test
            // here.
            return (T)parent.Controls.Find(name, true).First();
        }

        /// <summary>Answers SetCredentialsUI with the password entered twice.</summary>
        public static Action<Form> NewStorePassword(string password)
        {
            return form =>
            {
                Find<TextBox>(form, "txtPassword1").Text = password;
                Find<TextBox>(form, "txtPassword2").Text = password;
                Find<Button>(form, "btnOK").PerformClick();
            };
        }

        /// <summary>Answers AdminCredentials with a login and password.</summary>
        public static Action<Form> AdminLogin(string login, string password)
        {
            return form =>
            {
                Find<TextBox>(form, "txtUsername").Text = login;
                Find<TextBox>(form, "txtPassword").Text = password;
                Find<Button>(form, "btnOK").PerformClick();
            };
        }
    }

    /// <summary>
    /// One installed server on a fresh machine: an install folder with the server executable
    /// (registered as the product's OEMEXEPath), an empty stand-in state folder (services, store
    /// engine) and no store settings. The product's registry values are put back afterwards.
    /// </summary>
    public abstract class ServerFixture : IDisposable
    {
        /// <summary>
        /// This is the registry key under HKLM that holds the product settings. It is opened with
        /// CreateSubKey, so the key exists even on a machine that lacks it.
        /// </summary>
        private const string ProductKey = @"SOFTWARE\Allador Software\TaskCentre";
        /// <summary>
        /// Each value listed here is saved and removed at construction and restored in Dispose. A
        /// setting the component writes must be listed, or it will carry into later tests.
        /// </summary>
        private static readonly string[] Values =
        {
            "OEMEXEPath", "StoreType", "InternalStorePath", "SQLServer", "SQLDatabase", "SQLAuthentication", "SQLLogin",
            "SQLPassword", "SQLDataLocation", "SQLLogLocation", "ResilienceMode", "ServerType", "MasterServer", "AdministratorLogin"
        };

        /// <summary>
        /// Holds the original registry values by name. A null entry marks a value that did not
        /// exist, which Dispose deletes again.
        /// </summary>
        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        /// <summary>
        /// These are the process environment values from before the fixture changed them, and
        /// Dispose restores them.
        /// </summary>
        private readonly string _savedState = Environment.GetEnvironmentVariable("TC_STANDIN_STATE");
        private readonly string _savedPath = Environment.GetEnvironmentVariable("PATH");
        protected readonly string Root;
        protected readonly string StoreHome;
        protected readonly TestHost Host = new TestHost();
        protected readonly ServerComponent Component = new ServerComponent();

        protected ServerFixture()
        {
            // A new GUID per fixture gives each test its own folder under the temp path.
            Root = Path.Combine(Path.GetTempPath(), "serveraddin-" + Guid.NewGuid().ToString("N"));
            string install = Path.Combine(Root, "install");
            Directory.CreateDirectory(install);
            // An empty file is enough for the executable to exist in the install folder.
            File.WriteAllText(Path.Combine(install, "iwtsksvr.exe"), "");
            // The state folder is only named here, and creating StoreHome below makes it exist on
            // disk.
            Environment.SetEnvironmentVariable("TC_STANDIN_STATE", Path.Combine(Root, "state"));
            // sc.exe on the PATH is the stand-in stubs/ServiceControl/build.sh places.
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test output folder toward the file system root until a folder
            // containing stubs/ServiceControl is found.
            while (!Directory.Exists(Path.Combine(repo, "stubs", "ServiceControl")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            // The tools folder is prepended so its programs are found before the system's, and the
            // saved PATH follows it.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "ServiceControl", "system32") + Path.PathSeparator + _savedPath);
            StoreHome = Path.Combine(Root, "state", "store");
            Directory.CreateDirectory(StoreHome);
            // Server list file in the store folder. ChooseSqlStore selects SQLHOST\TC with login
            // sa and default password secret, all of which appear on the first line.
            File.WriteAllLines(Path.Combine(StoreHome, "sqlservers.txt"), new[]
            {
                @"SQLHOST\TC;windows=none;sa:secret:create;reader:pw:connect",
                @"WINHOST;windows=create"
            });

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                foreach (string value in Values)
                {
                    _saved[value] = key.GetValue(value);
                    // DeleteValue with false does not throw when the value is absent, so the loop
                    // also works on a clean machine.
                    key.DeleteValue(value, false);
                }
                // Only the executable path is written back, so the component starts with no store
                // settings.
                key.SetValue("OEMEXEPath", Path.Combine(install, "tcoem.exe"));
            }

            // The install path is read before the licence check, which the stand-in refuses.
            try { TaskCentreHelper.Initialize(true); } catch (Exception) { }
            // The exception above is swallowed, so this check confirms that the helper still
            // resolved the folder of the registered executable.
            Assert.Equal(install, TaskCentreHelper.InstallPath);

            // The host's component and loaded list are filled before Initialize, which receives
            // the host.
            Host.Component = Component;
            Host.LoadedComponents.Add(Component);
            Component.Initialize(Host, false, ComponentInitMode.Normal, false);
        }

        /// <summary>
        /// Casts the component's storage to the concrete Storage type so tests can set its UI
        /// properties.
        /// </summary>
        protected Storage Storage => (Storage)Component.Storage;

        /// <summary>
        /// First throws if no module has that id.
        /// </summary>
        protected IModule Module(string id) => Component.Modules.First(m => m.Id == id);

        protected void Run(string eventName)
        {
            // The event name is set on storage before the flow runs, so the flow sees which action
            // it handles, for example "SAVE_CHANGES" from SaveNewStore.
            Storage.Event = eventName;
            Host.RunOperationFlow();
        }

        /// <summary>Sets the edition's minimum administrator password length (edition data).</summary>
        protected static void SetMinPasswordLength(int length)
        {
            // Writes a private static field by reflection. Dispose sets it back to 0 so the value
            // does not carry into the next test.
            typeof(OEMHelper).GetField("_MinPasswordLength", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, length);
        }

        /// <summary>Picks one of the four store options, as the option buttons of the page do.</summary>
        protected void ChooseOption(bool sql = false, bool internalStore = false, bool intToSql = false, bool sqlToInt = false)
        {
            // Every option flag is assigned, so the options not named become false and any
            // previous choice is cleared.
            Storage.UIModifyStoreSettings = true;
            Storage.UIIsConnectOrCreateSQLStore = sql;
            Storage.UIIsConnectOrCreateInternalStore = internalStore;
            Storage.UIIsMigrateINTToSQL = intToSql;
            Storage.UIIsMigrateSQLToINT = sqlToInt;
        }

        /// <summary>Chooses a new SQL store on SQLHOST\TC with the sa login.</summary>
        protected void ChooseSqlStore(string password = "secret")
        {
            ChooseOption(sql: true);
            Storage.UISQLServer = @"SQLHOST\TC";
            Storage.UIIsSQLAuthentication = true;
            Storage.UISQLLogin = "sa";
            Storage.UISQLPassword = password;
            Storage.UISQLDatabaseName = "TCStore";
        }

        protected void ChooseInternalStore(string location)
        {
            ChooseOption(internalStore: true);
            Storage.UIOverrideDefaultInternalLocation = true;
            Storage.UIInternalLocationOverride = location;
        }

        protected void SaveNewStore(string adminPassword = "Password1")
        {
            // The handler fills the new-store password dialog the save opens, entering the
            // password twice and clicking OK.
            Host.AnswerDialog = TestHost.NewStorePassword(adminPassword);
            Run("SAVE_CHANGES");
        }

        /// <summary>The command line the scheduler service is registered with.</summary>
        protected string SchedulerCommandLine => File.ReadAllText(Path.Combine(Root, "state", "services", ServicesHelper.SchedulerServiceName)).Split('|')[2];

        public void Dispose()
        {
            // Each saved value is written back, or deleted when it was absent before, leaving the
            // key as it was found.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                foreach (var saved in _saved)
                {
                    if (saved.Value == null) key.DeleteValue(saved.Key, false);
                    else key.SetValue(saved.Key, saved.Value);
                }
            }
            Environment.SetEnvironmentVariable("TC_STANDIN_STATE", _savedState);
            Environment.SetEnvironmentVariable("PATH", _savedPath);
            // Resets the static edition data changed by SetMinPasswordLength.
            SetMinPasswordLength(0);
            // A file still in use makes Delete throw IOException, and the folder is then left
            // behind rather than failing the test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
