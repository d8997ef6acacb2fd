/*
 * Builds and runs one installation action (install, upgrade, uninstall, repair or modify) over a
 * list of installer objects. Each public action checks preconditions, sets ActionType, adds the
 * core MSI installer and, where it applies, the x64 components installer, and fills the shared
 * PackageIds list in chain order. It then picks one main installer, hooks its begin event and asks
 * it alone to run the action, mostly through UIInvoker on the invoking control. When the work
 * ends, an outside caller reports the result through ExecutionCompleted, which raises the finished
 * or failed event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installer;
using TaskCentre_Installer_Console.Installers.InstallationInfo;

namespace TaskCentre_Installer_Console.Installers
{
    internal class InstallerChain
    {
        /// <summary>
        /// The caller's list itself, not a copy; the action methods add to it, so running a second
        /// action on the same chain adds another core installer.
        /// </summary>
        private List<Installer.Installer> _installers;

        public delegate void ActionEventHandler(InstallerChain chain, InstallerChainEventArgs args);

        private const int ERROR_USER_CANCELLED = -2147023294;

        /// <summary>
        /// Control that UIInvoker marshals installer calls and error dialogs through; it may be
        /// null, and the uninstall error path checks for that.
        /// </summary>
        private Control _invokingObject;

        private MSIPropertyCollection _properties;

        public event ActionEventHandler ActionBegin;

        public event ActionEventHandler ActionChainFinished;

        public event ActionEventHandler ActionChainFailed;

        public event ActionEventHandler ActionChainUserCancelled;

        /// <summary>
        /// Static, so it is shared by every chain; each action replaces it with the PackageId of
        /// each installer in the current list order.
        /// </summary>
        public static List<string> PackageIds { get; set; }

        private ActionType ActionType { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// Follows GetMainInstaller, so it depends on the list contents at the moment it is read.
        /// </summary>
        public string ComponentId => GetMainInstaller().ComponentId;

        /// <summary>
        /// Only installers flagged as component installers count, each id mapped to a display name
        /// through InstallationData.
        /// </summary>
        public string[] ComponentNames => _installers.Where(i => i.IsComponentInstaller).Select(i => InstallationData.GetComponentNameById(i.ComponentId)).ToArray();

        public bool IsUpgrade { get; set; }

        public int UpgradedFromBuild { get; set; }

        /// <summary>
        /// The list is stored as given and later changed in place by Insert and Add calls.
        /// </summary>
        public InstallerChain(List<Installer.Installer> installers, Control invokingObject)
        {
            this._installers = installers;
            this._invokingObject = invokingObject;
        }

        /// <summary>
        /// Only write permission is checked on this path; the maintenance check in CanStartProcess
        /// is not made.
        /// </summary>
        public void Upgrade(MSIPropertyCollection properties)
        {
            if (!PermissionHelper.CheckWritePermission()) return;
            IsUpgrade = true;
            // Read before anything runs, so ExecuteUpgradeActions can pass the build that was
            // installed before this upgrade.
            UpgradedFromBuild = CommonHelpers.GetInstalledBuildNumber();
            this.ActionType = ActionType.Install;
            // The core installer goes to the front here and on the install paths, but is appended
            // on the uninstall, repair and modify paths.
            this._installers.Insert(0, new MSICoreInstaller());
            if (Environment.Is64BitOperatingSystem)
            {
                var installer = new X64ComponentsInstaller();
                this._installers.Add(installer);
            }
            this.PerformUpgrade(properties);
        }

        private void PerformUpgrade(MSIPropertyCollection properties)
        {
            this.PerformAction(properties, ActionType.Upgrade);
        }

        private void PerformInstall(MSIPropertyCollection properties)
        {
            this.PerformAction(properties, ActionType.Install);
        }

        /// <summary>
        /// An empty or null list makes this a no-op, so no installer runs and no event is raised.
        /// </summary>
        private void PerformAction(MSIPropertyCollection properties, ActionType type)
        {
            if (_installers != null && _installers.Count > 0)
            {
                // The list must be complete before this loop, because the core and x64 installers
                // added by callers have to appear in PackageIds too.
                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                var mainInstaller = GetMainInstaller();
                // Subscribed before the action starts so the first begin notification is forwarded
                // as ActionBegin.
                mainInstaller.InstallerActionBegin += InstallationBeginHandler;

                switch (type)
                {
                    case ActionType.Install:
                        mainInstaller.Install(properties);
                        break;
                    case ActionType.Upgrade:
                        mainInstaller.Upgrade(properties);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false when write permission is missing or maintenance is running; every caller
        /// then returns without changing the list or ActionType.
        /// </summary>
        private bool CanStartProcess()
        {
            if (!PermissionHelper.CheckWritePermission()) return false;
            MaintenaceStatusProvider maintenaceStatusProvider = new MaintenaceStatusProvider(new CheckMaintenanceCommand(), new MaitenanceCommandResultParser());
            if (maintenaceStatusProvider.InProgress)
            {
                // In quiet mode nothing is shown; otherwise the user is told, and the console is
                // re-enabled and switched out of installation so the UI is not left locked.
                if (Bootstrapper.Current.IsQuietInstallation)
                    Logger.LogInfo("Maintenance in progress. Exiting.");
                else
                {
                    MessageDialog.Show(Resources1.MaintenanceInProgress, MessageBoxButtons.OK);
                    Bootstrapper.Current.Controller.Console.EnableConsole();
                    Bootstrapper.Current.Controller.Console.SwitchInstallation(false);
                }
                return false;
            }
            return true;
        }

        public void Install(MSIPropertyCollection properties)
        {
            if (!CanStartProcess()) return;

            this.ActionType = ActionType.Install;

            // When only the Oracle component is present, no core or x64 installers are added and
            // the given list runs alone.
            if (!InstallationData.IsOnlyOraclePresent)
            {
                if (InstallationData.IsCoreInstalled==false)
                    this._installers.Insert(0, new MSICoreInstaller());

                if (InstallationData.Is64BitInstalled==false && Environment.Is64BitOperatingSystem)
                {
                    var installer = new X64ComponentsInstaller();
                    this._installers.Add(installer);
                }
            }
            
            this.PerformInstall(properties);
        }

        /// <summary>
        /// Forwards the main installer's begin signal as ActionBegin, using the sender's
        /// ComponentId; the sender is expected to be an Installer.
        /// </summary>
        private void InstallationBeginHandler(object sender, EventArgs e)
        {
            if (this.ActionBegin != null)
            {
                var componentId = (sender as Installer.Installer).ComponentId;
                this.ActionBegin.Invoke(this, new InstallerChainEventArgs { ExecutedAction = this.ActionType, ComponentId = componentId });
            }

            // Unsubscribes after the first call, so ActionBegin fires at most once per action; the
            // main installer is looked up again, which gives the same object while the list is
            // unchanged.
            GetMainInstaller().InstallerActionBegin -= InstallationBeginHandler;
        }


        /// <summary>
        /// addCoreComponents false skips the core and x64 additions, so only the given installers
        /// run.
        /// </summary>
        public void Install(bool addCoreComponents)
        {
            if (!CanStartProcess()) return;
            this.ActionType = ActionType.Install;

            // Each installer is added only when its part is not installed yet, so an existing core
            // is never reinstalled.
            if (addCoreComponents)
            {
                if (InstallationData.IsCoreInstalled != true)
                    this._installers.Insert(0, new MSICoreInstaller());

                if (InstallationData.Is64BitInstalled != true && Environment.Is64BitOperatingSystem)
                {
                    var installer = new X64ComponentsInstaller();
                    this._installers.Add(installer);
                }
            }

            if (_installers != null && _installers.Count > 0)
            {
                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                var mainInstaller = GetMainInstaller();
                mainInstaller.InstallerActionBegin += InstallationBeginHandler;

                // Runs the main installer through the invoking control via UIInvoker, without the
                // property collection used on the other install path.
                UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                {
                    mainInstaller.Install();
                });
            }
        }

        /// <summary>
        /// Unlike Install, this always adds the core installer and, on a 64-bit OS, the x64
        /// installer, whatever is already installed.
        /// </summary>
        public void Upgrade()
        {
            if (!CanStartProcess()) return;
            this.ActionType = ActionType.Upgrade;
            this._installers.Insert(0, new MSICoreInstaller());
            if (Environment.Is64BitOperatingSystem)
            {
                var installer = new X64ComponentsInstaller();
                this._installers.Add(installer);
            }

            if (_installers != null && _installers.Count > 0)
            {
                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                var mainInstaller = GetMainInstaller();
                mainInstaller.InstallerActionBegin += InstallationBeginHandler;

                UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                {
                    mainInstaller.Upgrade();
                });
            }
        }

        /// <summary>
        /// No permission or maintenance check is made before uninstalling.
        /// </summary>
        public void Uninstall(MSIPropertyCollection properties)
        {
            this._properties = properties;
            this.ActionType = ActionType.Uninstall;

            // Core and x64 installers are appended only when InstallationData allows removing the
            // core, so component-only uninstalls leave them in place.
            if (InstallationData.CanUninstallCore)
            {
                this._installers.Add(new MSICoreInstaller());
                if (InstallationData.Is64BitInstalled)
                {
                    this._installers.Add(new X64ComponentsInstaller());
                }
            }

            if (_installers != null && _installers.Count > 0)
            {
                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                // Exceptions that surface here are logged and shown in a dialog when a control
                // exists.
                try
                {
                    var mainInstaller = GetMainInstaller();
                    mainInstaller.InstallerActionBegin += InstallationBeginHandler;

                    UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                    {
                        mainInstaller.Uninstall(_properties);
                    });
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    if (_invokingObject != null)
                    {
                        UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                        {
                            MessageDialog.Show(e.Message, MessageBoxButtons.OK);
                        });
                    }
                    // In quiet mode the exception is rethrown so the caller sees the failure;
                    // interactively it is swallowed after the dialog.
                    if (Bootstrapper.Current.IsQuietInstallation)
                        throw;
                }
            }
        }

        /// <summary>
        /// Reads the required properties through CommonHelpers and runs the property-based
        /// uninstall with them.
        /// </summary>
        public void Uninstall()
        {
            var properties = CommonHelpers.ReadRequiredProperties();
            this.Uninstall(properties);
        }

        /// <summary>
        /// Preference order is the ClientServer installer, then the first component installer, then
        /// the first entry; for example, with [core, A (component), B (component)] and no
        /// ClientServer entry, A is chosen.
        /// </summary>
        private Installer.Installer GetMainInstaller(IList<Installer.Installer> installers)
        {
            if (installers == null) return null;

            var serverComponentInstaller = TryFindServerInstaller(installers);

            if (serverComponentInstaller != null)
            {
                return serverComponentInstaller;
            }

            foreach (var installer in installers)
            {
                if (installer.IsComponentInstaller)
                {
                    return installer;
                }
            }

            // An empty list reaches this index and throws, so callers check Count first.
            return installers[0];
        }

        /// <summary>
        /// SingleOrDefault returns null when no installer has the ClientServer id and throws
        /// InvalidOperationException when more than one has it.
        /// </summary>
        private static Installer.Installer TryFindServerInstaller(IList<Installer.Installer> installers)
        {
            var serverComponentInstaller =
                installers
                .Where(i => i.ComponentId == "ClientServer")
                .SingleOrDefault();
            return serverComponentInstaller;
        }

        private Installer.Installer GetMainInstaller()
        {
            return GetMainInstaller(this._installers);
        }

        /// <summary>
        /// Properties come from CommonHelpers.ReadRequiredProperties, not from the caller, and the
        /// core installer is always appended, so the count check below always passes.
        /// </summary>
        public void RunRepair()
        {
            if (!CanStartProcess()) return;
            this.ActionType = ActionType.Repair;
            _properties = CommonHelpers.ReadRequiredProperties();

            this._installers.Add(new MSICoreInstaller());

            if (InstallationData.Is64BitInstalled)
            {
                var installer = new X64ComponentsInstaller();
                this._installers.Add(installer);
            }

            if (_installers != null && _installers.Count > 0)
            {
                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                var mainInstaller = GetMainInstaller();
                mainInstaller.InstallerActionBegin += InstallationBeginHandler;
                

                UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                {
                    mainInstaller.RunMaintanance(_properties);
                });
            }
        }

        /// <summary>
        /// Raises exactly one of the finished or failed events; 0 means success and any other
        /// value, for example -1, is stored in ErrorCode and reported as failure.
        /// </summary>
        public void ExecutionCompleted(int result)
        {
            if (result == 0)
            {
                OnActionCompleted();
                if (ActionChainFinished != null)
                {
                    ActionChainFinished(this, new InstallerChainEventArgs
                    {
                        ExecutedAction = ActionType,
                        ComponentId = ComponentId
                    });
                }
            }
            else
            {
                OnActionFailed();
                ErrorCode = result;
                if (ActionChainFailed != null)
                {
                    ActionChainFailed(this, new InstallerChainEventArgs
                    {
                        ExecutedAction = ActionType,
                        ErrorCode = result,
                        ComponentId = ComponentId
                    });
                }
            }

            // Cleared after OnActionFailed has read it, so the next action starts as a non-upgrade
            // unless Upgrade sets it again.
            IsUpgrade = false;
        }

        /// <summary>
        /// The registry root is removed only when the core is not installed, this is not an
        /// upgrade, and the run was not an Oracle agent install over an upgradable version.
        /// </summary>
        private void OnActionFailed()
        {
            if (!InstallationData.IsCoreInstalled
                && !IsUpgrade
                && !OracleAgentInstallationTrialBeforeUpgrade())
            {
                CommonHelpers.RemoveRegistryRoot();
            }
        }

        private bool OracleAgentInstallationTrialBeforeUpgrade()
        {
            return CommonHelpers.IsUpgradableVersionInstalled() &&
                ComponentId == "OracleTriggerAgent";
        }

        private void OnActionCompleted()
        {
        }

        /// <summary>
        /// Sets the status text, then starts the product services, passing the build recorded
        /// before the upgrade.
        /// </summary>
        private void ExecuteUpgradeActions()
        {
            Bootstrapper.Current.SetInstallationStatus(Resources1.StartingServices);
            CommonHelpers.StartProductServicesUpgrade(UpgradedFromBuild);
        }

        /// <summary>
        /// Uses the given properties for ActionType Modify, adding core installers only after the
        /// count check.
        /// </summary>
        internal void RunMaintanance(MSIPropertyCollection properties)
        {
            if (!CanStartProcess()) return;
            this.ActionType = ActionType.Modify;
            _properties = properties;
            // An empty chain does nothing here, unlike RunRepair, which adds the core installer
            // before checking the count.
            if (_installers != null && _installers.Count > 0)
            {
                this.AddCoreComponents();

                PackageIds = new List<string>();
                foreach (var installer in _installers)
                {
                    PackageIds.Add(installer.PackageId);
                }
                var mainInstaller = GetMainInstaller();
                mainInstaller.InstallerActionBegin += InstallationBeginHandler;
                UIInvoker.CallInvokeAvare(this._invokingObject, () =>
                {
                    mainInstaller.RunMaintanance(_properties);
                });
            }
        }

        /// <summary>
        /// Appends the core installer unconditionally and the x64 installer only when
        /// InstallationData reports it installed.
        /// </summary>
        private void AddCoreComponents()
        {
            this._installers.Add(new MSICoreInstaller());
            if (InstallationData.Is64BitInstalled)
            {
                var installer = new X64ComponentsInstaller();
                this._installers.Add(installer);
            }
        }

        internal void RunMaintanance()
        {
            var properties = CommonHelpers.ReadRequiredProperties();
            this.RunMaintanance(properties);
        }
    }
}
