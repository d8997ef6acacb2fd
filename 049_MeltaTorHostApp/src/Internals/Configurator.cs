/*
 * Parses the command line into options and runs one Configurator session. Shared resources and
 * install data are initialised first, then the components manager loads the add-ins behind an
 * optional splash, and then the wizard is shown unless the run is silent. A failure in the early
 * initialisation is traced, shown in a message box when the run isn't silent, and ends the run
 * before any add-in loads. The finally block closes the splash on every path out of the loading
 * phase, and Dispose passes on to the manager.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using MeltaTor.HostApp.Internals.WinForms;
using MeltaTor.Shared.Enums;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.HostApp.Internals
{
    /// <summary>
    /// Command line of TCConfig.exe. Names are case-insensitive and may start with '/' or '-':
    /// /ParentWindowHandle:&lt;hwnd&gt; (window of the installation console), /SilentInit (initialise
    /// without UI), /BasicData (load basic data only), /Upgrade[:&lt;build&gt;], /AfterUpgrade,
    /// /Uninstall, /Maintenance (the init mode), /InstallerInit (started by the installer),
    /// /SkipMaintenance, /StartReadyTCServices (start the ready services after the initialisation).
    /// </summary>
    internal class ConfiguratorOptions
    {
        public IntPtr ParentWindowHandle { get; private set; }
        public bool Silent { get; private set; }
        public bool LoadBasicDataOnly { get; private set; }
        public ComponentInitMode InitMode { get; private set; }
        public string UpgradedFromBuild { get; private set; }
        public bool InstallerInit { get; private set; }
        public bool SkipMaintenance { get; private set; }
        public bool StartReadyServices { get; private set; }

        /// <summary>
        /// Later switches overwrite earlier ones: with /Upgrade:1234 /Uninstall, InitMode ends as
        /// Uninstall while UpgradedFromBuild keeps 1234.
        /// </summary>
        public static ConfiguratorOptions Parse(string[] args)
        {
            var options = new ConfiguratorOptions();
            // GetCommandLineArgs puts the executable path first (under Mono it starts with '/').
            foreach (string arg in (args ?? new string[0]).Skip(1))
            {
                // An empty argument or one without a '/' or '-' prefix is skipped silently rather
                // than warned about.
                if (string.IsNullOrEmpty(arg) || (arg[0] != '/' && arg[0] != '-'))
                {
                    // A stray word.
                    continue;
                }
                // The value is everything after the first colon, kept as typed with any further
                // colons; only the name is lower-cased, so -UPGRADE:Build7 and /upgrade:Build7 are
                // the same switch with the value Build7.
                string body = arg.Substring(1);
                int colon = body.IndexOf(':');
                string name = (colon < 0 ? body : body.Substring(0, colon)).ToLowerInvariant();
                string value = colon < 0 ? null : body.Substring(colon + 1);
                switch (name)
                {
                    case "parentwindowhandle":
                        long handle;
                        // A missing value (null) or a non-number fails TryParse and leaves the
                        // handle at IntPtr.Zero, which Run treats as having no parent window.
                        if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out handle))
                        {
                            options.ParentWindowHandle = new IntPtr(handle);
                        }
                        break;
                    case "silentinit":
                    // Both spellings set silent mode.
                    case "silent":
                        options.Silent = true;
                        break;
                    case "basicdata":
                        options.LoadBasicDataOnly = true;
                        break;
                    case "upgrade":
                        options.InitMode = ComponentInitMode.Upgrade;
                        // /Upgrade without a colon sets the mode and leaves UpgradedFromBuild
                        // null.
                        options.UpgradedFromBuild = value;
                        break;
                    case "afterupgrade":
                        options.InitMode = ComponentInitMode.AfterUpgrade;
                        break;
                    case "uninstall":
                        options.InitMode = ComponentInitMode.Uninstall;
                        break;
                    case "maintenance":
                        options.InitMode = ComponentInitMode.Maintenance;
                        break;
                    case "installerinit":
                        options.InstallerInit = true;
                        break;
                    case "skipmaintenance":
                        options.SkipMaintenance = true;
                        break;
                    case "startreadytcservices":
                        options.StartReadyServices = true;
                        break;
                    default:
                        // Unknown switches are only traced, so the run goes on.
                        TraceHelper.Warning("Unknown argument: " + arg);
                        break;
                }
            }
            return options;
        }
    }

    /// <summary>
    /// One run of the Configurator: reads the product's install data (with the licence check),
    /// loads and initialises the add-ins behind a splash, and shows the wizard.
    /// </summary>
    internal class Configurator : IDisposable
    {
        private readonly ComponentsManager _manager = new ComponentsManager();

        public ConfiguratorOptions Options { get; private set; }

        public ComponentsManager Manager
        {
            get { return _manager; }
        }

        public void Run(string[] args)
        {
            Options = ConfiguratorOptions.Parse(args);
            ResourceHelper.Initialize();

            SplashForm splash = null;
            // Refresh paints the splash at once, because no message loop runs yet while loading
            // happens on this thread.
            if (!Options.Silent)
            {
                splash = new SplashForm();
                splash.Show();
                splash.Refresh();
            }
            try
            {
                try
                {
                    // With LoadBasicDataOnly the OEM step is skipped.
                    TaskCentreHelper.Initialize(Options.LoadBasicDataOnly);
                    if (!Options.LoadBasicDataOnly)
                    {
                        OEMHelper.Initialize();
                    }
                }
                catch (Exception exception)
                {
                    TraceHelper.Error("Initialisation failed: " + exception);
                    if (!Options.Silent)
                    {
                        // splash is non-null here, because it is created whenever the run isn't
                        // silent; it is hidden before the message box is shown.
                        splash.Hide();
                        TopMostMessageBox.Show(exception.Message, ResourceSharedHelper.Configurator, MessageBoxIcon.Error);
                    }
                    // Returning from inside the outer try still runs its finally, so the splash
                    // closes and no wizard opens.
                    return;
                }

                // The manager gets the splash, which is null in silent runs, together with all the
                // init switches.
                _manager.Initialize(splash, Options.Silent, Options.LoadBasicDataOnly, Options.InitMode, Options.InstallerInit, Options.SkipMaintenance);

                if (Options.StartReadyServices)
                {
                    StartReadyServices();
                }
            }
            finally
            {
                if (splash != null)
                {
                    splash.CloseSplash();
                }
            }

            if (!Options.Silent)
            {
                using (var wizard = new WizardForm(_manager.LoadedComponents))
                {
                    // A parent handle is used only on Windows NT platforms. The NativeWindow wraps
                    // the foreign handle so the wizard is modal to it and centred on it, and
                    // ReleaseHandle detaches the wrapper afterwards without destroying the parent
                    // window.
                    if (Options.ParentWindowHandle != IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        var owner = new NativeWindow();
                        owner.AssignHandle(Options.ParentWindowHandle);
                        wizard.StartPosition = FormStartPosition.CenterParent;
                        wizard.ShowDialog(owner);
                        owner.ReleaseHandle();
                    }
                    else
                    {
                        // Without a parent, the wizard runs its own message loop, and Run returns
                        // when the wizard closes.
                        Application.Run(wizard);
                    }
                }
            }
        }

        /// <summary>Starts every component's services in the order of their keys.</summary>
        public void StartReadyServices()
        {
            // Flattens every (component, key) pair across all hosts and sorts by key alone, so
            // services of different components interleave by key; OrderBy is stable, so equal keys
            // keep the components' load order.
            var services = _manager.LoadedComponents
                .SelectMany(h => h.Component.ServiceOrderKeys.Select(key => new { h.Component, key }))
                .OrderBy(s => s.key);
            foreach (var service in services)
            {
                service.Component.StartService(service.key);
            }
        }

        public void Dispose()
        {
            _manager.Dispose();
        }
    }
}
