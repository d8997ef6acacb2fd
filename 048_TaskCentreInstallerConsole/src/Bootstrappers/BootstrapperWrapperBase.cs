/*
 * Drives the WiX bootstrapper engine through its detect, plan and apply phases for a console
 * installer, leaving status text, progress and end-of-run behaviour to subclasses through abstract
 * members. Each phase attaches its event handlers just before calling the engine and detaches them
 * when that phase's completion event arrives. Detection fills _packages from package and feature
 * events and _relatedPackages from installed MSI products read through Windows Installer, then
 * publishes them to InstallationData and the controller. RunProcess stores the requested package
 * ids, feature ids and launch action, which the plan handlers read to set each request state.
 * UninstallPreviousBundle sets m_quietUpgrade, which turns detection completion into a
 * whole-bundle uninstall and makes apply completion quit the engine.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Installers.InstallationInfo;
using TaskCentre_Installer_Console.InstallationInfo;
using TaskCentre_Installer_Console.Policies;

namespace TaskCentre_Installer_Console.Bootstrappers
{
    public abstract class BootstrapperWrapperBase
    {
        /// <summary>
        /// Status from the last ApplyComplete, kept so DetectCompleteHandler can pass it to
        /// InstallerChain.ExecutionCompleted when IsAfterApply is set.
        /// </summary>
        protected int _applyStatus;
        protected string _currentPackageId;
        /// <summary>
        /// While true, the detection handlers record nothing, detection completion plans an
        /// uninstall, and apply completion clears the flag and quits the engine.
        /// </summary>
        protected bool m_quietUpgrade;
        /// <summary>
        /// Set when an uninstall request is turned into Modify, so that PlanPackageBeginHandler
        /// marks only the listed packages Absent.
        /// </summary>
        protected bool m_uninstallation;
        protected LaunchAction _launchAction;
        /// <summary>
        /// Filled once by the static constructor; on Install these packages are always requested
        /// Present.
        /// </summary>
        private static readonly HashSet<string> staticPackages;
        /// <summary>
        /// The package whose unrequested features are set Absent when _removeNotIncluded is true.
        /// </summary>
        protected string _packageID = "";
        /// <summary>
        /// An empty list leaves every package at the engine's default request state.
        /// </summary>
        protected List<string> _packageIds = new List<string>();
        /// <summary>
        /// May be null, because the two-argument RunProcess passes null; PlanMsiFeatureHandler then
        /// changes nothing.
        /// </summary>
        protected List<string> _featureIds = new List<string>();
        protected List<PackageInfo> _packages = new List<PackageInfo>();
        protected List<PackageInfo> _relatedPackages = new List<PackageInfo>();
        protected bool _removeNotIncluded;
        protected TCConsoleController _controller = new TCConsoleController();

        public bool RestartInstallationConsole { get; set; }

        public bool PerformFullUninstall { get; set; }

        public TCConsoleController Controller => _controller;

        public bool CancelModification { get; set; }

        public LaunchAction LaunchAction => _launchAction;

        public bool IsUninstalling => m_uninstallation;

        public ManualResetEvent ResetEvent { get; set; }

        private Dictionary<string, string> _commandLineArgs;

        /// <summary>
        /// Any argument counts as quiet unless "reset" is among them; no arguments, or "reset",
        /// gives false.
        /// </summary>
        public virtual bool IsQuietInstallation => CommandLineArgs.Count > 0 && !CommandLineArgs.ContainsKey("reset");

        public Dictionary<string, string> CommandLineArgs
        {
            get
            {
                // The command line is parsed on first access only, and the cached dictionary is
                // reused afterwards.
                if (_commandLineArgs == null)
                    _commandLineArgs = ArgsParser.GetParameters(App.Command.GetCommandLineArgs());
                return _commandLineArgs;
            }
        }
        public bool IsInResetMode => CommandLineArgs.ContainsKey("reset");
        public bool IsUpgrading { get; set; }

        internal Installers.InstallerChain InstallerChain { get; set; }

        public bool IsAfterApply { get; set; }

        private TaskCentreBootstrapperApplication app;

        protected TaskCentreBootstrapperApplication App => app;

        public BootstrapperWrapperBase(TaskCentreBootstrapperApplication app) 
        { 
            this.app = app;
        }

        internal void Log(LogLevel level, string message)
        {
            App.EngineWrapper.Log(level, message);
        }

        /// <summary>
        /// Plans a single action without touching _packageIds or _featureIds; the quiet-upgrade
        /// path calls it with an empty id and Uninstall.
        /// </summary>
        internal void RunProcess(String packageId, LaunchAction action)
        {
            App.EngineWrapper.Log(LogLevel.Verbose, String.Format("Running {0}. Action is: {1}", packageId, action.ToString()));
            _currentPackageId = packageId;
            _launchAction = action;
            
            PlanInstallation();
        }

        internal void RunProcess(List<string> packages, LaunchAction action)
        {
            RunProcess(packages, null, action);
        }

        /// <summary>
        /// Stores the requested packages and features, translates an uninstall request, and then
        /// starts planning.
        /// </summary>
        internal void RunProcess(List<string> packages, List<string> features, LaunchAction action)
        {
            OnBeforeRunProcess();
            _packageIds = packages;
            _featureIds = features;

            _launchAction = action;

            // With PerformFullUninstall false and CanUninstallCore false, an Uninstall becomes
            // Modify with m_uninstallation set, so the listed packages are removed and the bundle
            // stays installed.
            if (action == LaunchAction.Uninstall)
            {
                if (!PerformFullUninstall && !InstallationData.CanUninstallCore)
                {
                    m_uninstallation = true;
                    _launchAction = LaunchAction.Modify;
                }
                else
                {
                    _launchAction = LaunchAction.Uninstall;
                }
            }
            
            PlanInstallation();
        }

        /// <summary>
        /// Sets the removal scope first, because the plan handlers started by the overload below
        /// read _removeNotIncluded and _packageID.
        /// </summary>
        internal void RunProcess(List<string> packages, List<string> features, LaunchAction action, bool removeNotIncluded, string packageId)
        {
            _removeNotIncluded = removeNotIncluded;
            _packageID = packageId;

            RunProcess(packages, features, action);
        }

        /// <summary>
        /// Blocks until the event is set, then drops it so that a later call returns at once; if no
        /// event is set, it returns immediately.
        /// </summary>
        public void WaitForSignal()
        {
            if (ResetEvent != null)
            {
                ResetEvent.WaitOne();
                ResetEvent = null;
            }
        }

        /// <summary>
        /// Runs detection with the quiet-upgrade flag, so DetectCompleteHandler goes straight to an
        /// uninstall of the bundle.
        /// </summary>
        public void UninstallPreviousBundle()
        {
            m_quietUpgrade = true;
            DetectInstallation();
        }

        /// <summary>
        /// Copies each property into an engine string variable; if EngineWrapper is null, the pairs
        /// are skipped.
        /// </summary>
        public void SetRunConditions(MSIPropertyCollection collection)
        {
            foreach (KeyValuePair<string, string> kvp in collection)
            {
                if (App.EngineWrapper != null)
                    App.EngineWrapper.SetStringVariable(kvp.Key, kvp.Value);
            }
        }

        public string GetStringVariable(string name)
        {
            return App.EngineWrapper.GetStringVariable(name);
        }

        /// <summary>
        /// Resets per-run state before detecting, because handlers append to _packages and would
        /// otherwise keep entries from an earlier detection. _relatedPackages is cleared as well.
        /// </summary>
        public void DetectInstallation() {
            _packages.Clear();
            _relatedPackages.Clear();
            _packageID = string.Empty;
            m_uninstallation = false;

            // Handlers are attached before Detect so that no detection event is missed.
            App.DetectRelatedBundle += DetectRelatedBundleHandler;
            App.DetectPackageComplete += DetectPackageCompleteHandler;
            App.DetectRelatedMsiPackage += DetectRelatedMsiPackageHandler;
            App.DetectMsiFeature += DetectMsiFeatureHandler;
            App.DetectComplete += DetectCompleteHandler;

            Detect();
        }

        protected virtual void Detect()
        {           
            App.EngineWrapper.Detect();
        }

        protected virtual void Plan(LaunchAction action)
        {
            App.EngineWrapper.Plan(action);
        }

        protected virtual void Apply()
        {
            App.EngineWrapper.Apply(IntPtr.Zero);
        }

        /// <summary>
        /// On a quiet upgrade, plans a whole-bundle uninstall and returns before anything is
        /// published or any waiter is released.
        /// </summary>
        protected virtual void DetectCompleteHandler(object sender, DetectCompleteEventArgs e)
        {
            if (m_quietUpgrade)
            {
                RunProcess("", LaunchAction.Uninstall);
                return;
            }

            InstallationData.PackageInfo = _packages;
            // The handlers are detached here, so that a later DetectInstallation can attach them
            // again without doubling them.
            RemoveDetectionHandlers();
            // This detection follows an apply, so the stored apply status is reported exactly once
            // and the flag is reset.
            if (IsAfterApply)
            {
                IsAfterApply = false;
                InstallerChain.ExecutionCompleted(_applyStatus);
            }
            _controller.SetDetectedStates(_packages, _relatedPackages);
            // Releases a thread blocked in WaitForSignal.
            if (ResetEvent != null)
                ResetEvent.Set();
        }

        private void RemoveDetectionHandlers()
        {
            App.DetectRelatedBundle -= DetectRelatedBundleHandler;
            App.DetectPackageComplete -= DetectPackageCompleteHandler;
            App.DetectRelatedMsiPackage -= DetectRelatedMsiPackageHandler;
            App.DetectMsiFeature -= DetectMsiFeatureHandler;
            App.DetectComplete -= DetectCompleteHandler;
        }

        /// <summary>
        /// Each related MSI product adds two entries: a bare one to _packages, which the feature
        /// and state handlers update, and one to _relatedPackages marked Present, with its features
        /// read from Windows Installer.
        /// </summary>
        private void DetectRelatedMsiPackageHandler(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            if (m_quietUpgrade)
            {
                return;
            }

            App.EngineWrapper.Log(LogLevel.Verbose, String.Format("Adding package {0} with version {1}", e.PackageId, e.Version));

            _packages.Add(new PackageInfo()
            {
                PackageId = e.PackageId,
                InstalledVersion = e.Version,
                ProductCode = e.ProductCode
            });

            string prodCode = e.ProductCode;

            
            var info = new PackageInfo()
            {
                PackageId = e.PackageId,
                InstalledVersion = e.Version,
                ProductCode = e.ProductCode,
                PackageState = PackageState.Present,
            };

            // Looks up the product by its code in Windows Installer; if it is not installed, the
            // entry is still added as Present with no features.
            var prod = new Microsoft.Deployment.WindowsInstaller.ProductInstallation(prodCode);

            if (prod.IsInstalled)
            {
                foreach (var feature in prod.Features)
                {
                    App.EngineWrapper.Log(LogLevel.Verbose, String.Format("Setting package {0} feature {1} with state {2}", e.PackageId, feature.FeatureName, feature.State));

                    var featureInfo = new FeatureInfo { FeatureId = feature.FeatureName };
                    // Only the Local state counts as installed; every other install state is
                    // recorded as Absent.
                    if (feature.State == Microsoft.Deployment.WindowsInstaller.InstallState.Local)
                    {
                        featureInfo.FeatureState = FeatureState.Local;
                    }
                    else
                    {
                        featureInfo.FeatureState = FeatureState.Absent;
                    }

                    info.Features.Add(featureInfo);
                }
            }

            _relatedPackages.Add(info);
        }

        /// <summary>
        /// Keeps the version and product code of the related bundle; if more than one is reported,
        /// the last one wins.
        /// </summary>
        private void DetectRelatedBundleHandler(object sender, DetectRelatedBundleEventArgs e)
        {
            InstallationData.ExistingBundleVersion = e.Version;
            InstallationData.OldBundleProductCode = e.ProductCode;
        }

        /// <summary>
        /// Adds the feature to every _packages entry with the same id, or creates an entry holding
        /// only this feature when there is none.
        /// </summary>
        private void DetectMsiFeatureHandler(object sender, DetectMsiFeatureEventArgs e)
        {
            if (m_quietUpgrade)
            {
                return;
            }
            var packageInfo = _packages.Where(p => p.PackageId == e.PackageId);

            if (packageInfo.Count() == 0)
            {
                var newPackageInfo = new PackageInfo() { PackageId = e.PackageId };
                newPackageInfo.Features.Add(new FeatureInfo() { FeatureId = e.FeatureId, FeatureState = e.State });

                _packages.Add(newPackageInfo);
            }
            else
            {
                foreach (var package in packageInfo)
                {
                    package.Features.Add(new FeatureInfo() { FeatureId = e.FeatureId, FeatureState = e.State });
                }
            }
        }

        /// <summary>
        /// Sets the state on every matching _packages entry; a package with no entry gets no
        /// record.
        /// </summary>
        void DetectPackageCompleteHandler(object sender, DetectPackageCompleteEventArgs e)
        {
            if (m_quietUpgrade)
            {
                return;
            }

            App.EngineWrapper.Log(LogLevel.Verbose, String.Format("Setting package {0} with state {1}", e.PackageId, e.State));

            var packageInfo = _packages.Where(p => p.PackageId == e.PackageId);

            foreach (var package in packageInfo)
            {
                package.PackageState = e.State;
            }
        }

        /// <summary>
        /// The plan handlers are detached in PlanCompleteHandler, so each plan attaches them once.
        /// </summary>
        protected void PlanInstallation()
        {
            
            App.PlanBegin += PlanBeginHandler;
            App.PlanMsiFeature += PlanMsiFeatureHandler;
            App.PlanPackageBegin += PlanPackageBeginHandler;
            App.PlanComplete += PlanCompleteHandler;
            Plan(_launchAction);
            
        }

        protected virtual void PlanBeginHandler(object sender, PlanBeginEventArgs e)
        {
            SetInstallationStatus("Planning Installation...");
        }

        /// <summary>
        /// A status of 0 moves on to apply; any other status is reported to InstallerChain, except
        /// on a quiet upgrade, where nothing is reported.
        /// </summary>
        protected virtual void PlanCompleteHandler(object sender, PlanCompleteEventArgs e)
        {
            RemovePlanHandlers();
            Logger.LogInfo("PlanCompleteHandler::Status: " + e.Status.ToString());
            if (e.Status == 0)
            {
                SetInstallationStatus("Planning complete. Processing...");
                ApplyInstallation();
            }
            else
            {
                if (!m_quietUpgrade)
                    InstallerChain.ExecutionCompleted(e.Status);
            }
        }

        /// <summary>
        /// Requested features become Local. When _removeNotIncluded is set, other features of
        /// _packageID become Absent, and features of other packages keep the engine default. For
        /// example, with features {A}, _packageID P and removal on: A becomes Local, B in P becomes
        /// Absent, and C in Q is unchanged.
        /// </summary>
        protected virtual void PlanMsiFeatureHandler(object sender, PlanMsiFeatureEventArgs e)
        {
            if (_featureIds != null)
            {
                if (_featureIds.Contains(e.FeatureId))
                {
                    e.State = FeatureState.Local;
                }
                else if (_removeNotIncluded && e.PackageId == _packageID)
                {
                    e.State = FeatureState.Absent; ;
                }
            }
        }

        /// <summary>
        /// The x86 redistributable is always included; a 64-bit OS adds the x64 one and msoledb,
        /// and a 32-bit OS adds msoledb_x86.
        /// </summary>
        private static List<string> GetStaticPackageIds()
        {
            List<string> packages = new List<string>
            {
                "vcredist_x86"
            };
            if (Environment.Is64BitOperatingSystem)
            {
                packages.Add("vcredist_x64");
                packages.Add("msoledb");
            }
            else
            {
                packages.Add("msoledb_x86");
            }
            return packages;
        }

        static BootstrapperWrapperBase()
        {
            staticPackages = new HashSet<string>();

            foreach (var p in GetStaticPackageIds())
            {
                staticPackages.Add(p);
            }
        }

        /// <summary>
        /// The static-package check runs first, so on Install those packages are Present even
        /// during a quiet upgrade or when they are not listed.
        /// </summary>
        protected virtual void PlanPackageBeginHandler(object sender, PlanPackageBeginEventArgs e)
        {
            if (_launchAction == LaunchAction.Install && staticPackages.Contains(e.PackageId))
            {
                Logger.LogInfo("Static package: " + e.PackageId);
                e.State = RequestState.Present;
                return;
            }

            if (m_quietUpgrade)
            {
                return;
            }

            // With a non-empty list, unlisted packages are requested None. Listed ones become
            // Absent only in partial uninstall and otherwise keep the engine's default.
            if (_packageIds.Count > 0)
            {
                if (_packageIds.Where(pck => pck == e.PackageId).Count() == 0)
                {
                    e.State = RequestState.None;
                }
                else
                {
                    if (m_uninstallation)
                    {
                        e.State = RequestState.Absent;
                    }
                }
            }
        }

        protected void RemovePlanHandlers()
        {
            App.PlanBegin -= PlanBeginHandler;
            App.PlanMsiFeature -= PlanMsiFeatureHandler;
            App.PlanPackageBegin -= PlanPackageBeginHandler;
            App.PlanComplete -= PlanCompleteHandler;
        }

        /// <summary>
        /// The apply handlers are attached before Apply and detached in ApplyCompleteHandler; the
        /// engine gets a zero window handle.
        /// </summary>
        protected virtual void ApplyInstallation()
        {
            App.ExecuteMsiMessage += ExecuteMsiMessageHandler;
            App.Progress += ApplyProgressHandler;
            App.ExecuteProgress += ExecuteProgressHandler;
            App.ExecuteComplete += ExecuteCompleteHandler;
            App.ExecuteFilesInUse += ExecuteFilesInUseHandler;
            App.ExecutePackageBegin += ExecutePackageBeginHandler;
            App.ExecutePackageComplete += ExecutePackageCompleteHandler;
            App.ApplyComplete += ApplyCompleteHandler;

            Apply();
        }

        /// <summary>
        /// Resets the per-run flags, quits the engine after a quiet upgrade, detaches the apply
        /// handlers, and then hands the status to the subclass.
        /// </summary>
        protected virtual void ApplyCompleteHandler(object sender, ApplyCompleteEventArgs e)
        {
            IsAfterApply = true;
            _applyStatus = e.Status;
            if (CancelModification)
                CancelModification = false;

            PerformFullUninstall = false;

            if (m_quietUpgrade)
            {
                m_quietUpgrade = false;
                App.EngineWrapper.Quit(0);
            }
            if (_removeNotIncluded)
            {
                _removeNotIncluded = false;
            }
            RemoveApplyHandlers();

            InstallationFinished(e.Status);
        }

        protected virtual void RemoveApplyHandlers()
        {
            App.ExecuteMsiMessage -= ExecuteMsiMessageHandler;
            App.Progress -= ApplyProgressHandler;
            App.ExecuteProgress -= ExecuteProgressHandler;
            App.ExecuteComplete -= ExecuteCompleteHandler;
            App.ExecuteFilesInUse -= ExecuteFilesInUseHandler;
            App.ExecutePackageBegin -= ExecutePackageBeginHandler;
            App.ExecutePackageComplete -= ExecutePackageCompleteHandler;
            App.ApplyComplete -= ApplyCompleteHandler;
        }

        /// <summary>
        /// While CancelModification is set, every progress callback returns Cancel to the engine;
        /// progress is still forwarded.
        /// </summary>
        protected virtual void ExecuteProgressHandler(object sender, ExecuteProgressEventArgs e)
        {
            if (CancelModification)
            {
                e.Result = Result.Cancel;
            }
            SetInstallationProgress(e.OverallPercentage);
        }

        protected virtual void ExecutePackageCompleteHandler(object sender, ExecutePackageCompleteEventArgs e)
        {
            SetInstallationStatus("Execution package complete");
        }

        protected virtual void ExecutePackageBeginHandler(object sender, ExecutePackageBeginEventArgs e)
        {
            SetInstallationStatus("Begin execution");
        }

        protected virtual void ExecuteFilesInUseHandler(object sender, ExecuteFilesInUseEventArgs e)
        {
            SetInstallationStatus("Execution Files in use");
        }

        protected virtual void ExecuteCompleteHandler(object sender, ExecuteCompleteEventArgs e)
        {
            SetInstallationStatus("Execution complete");
        }

        /// <summary>
        /// Returns Cancel in the same way for overall progress, so cancellation applies at both
        /// progress points.
        /// </summary>
        protected virtual void ApplyProgressHandler(object sender, ProgressEventArgs e)
        {
            if (CancelModification)
            {
                e.Result = Result.Cancel;
            }
            SetInstallationProgress(e.OverallPercentage);
        }

        protected virtual void ExecuteMsiMessageHandler(object sender, ExecuteMsiMessageEventArgs e)
        {
            SetInstallationStatus(e.Message);
        }

        /// <summary>
        /// Receives every status text, including each MSI message during apply.
        /// </summary>
        public abstract void SetInstallationStatus(string status);

        /// <summary>
        /// Called before RunProcess stores the new package, feature and action values.
        /// </summary>
        protected abstract void OnBeforeRunProcess();

        protected abstract void SetInstallationProgress(int progress);

        public abstract int Run();

        public abstract void CurrentInstallationFinished();

        /// <summary>
        /// Called last in ApplyCompleteHandler, after the apply handlers are detached.
        /// </summary>
        protected abstract void InstallationFinished(int status);

    }
}
