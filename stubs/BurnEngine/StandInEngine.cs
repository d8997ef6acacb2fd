// Part of the Burn engine stand-in: the engine interface the BA calls. Detect, Plan and Apply are
// queued to the engine thread (RunLoop) and answered through the BA's callbacks, as Burn does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BurnEngine
{
    /// <summary>
    /// Runs Detect, Plan and Apply on the thread inside RunLoop, in the order the BA queues them,
    /// until Quit queues a null that ends the loop. Detect compares the bundle's packages with the
    /// products and exe ids that MsiState reads. Plan stores each package's requested state and
    /// feature states in _plannedPackages and _plannedFeatures, so Apply does nothing unless a Plan
    /// ran before it. Apply changes working copies of the state and saves them only if no progress
    /// callback cancelled; otherwise it writes back the snapshot it read first. Variables are held
    /// as strings, and numeric and version values are parsed from them or turned into them.
    /// </summary>
    public class StandInEngine : IBootstrapperEngine
    {
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        /// <summary>HRESULT_FROM_WIN32(ERROR_INSTALL_USEREXIT): the user cancelled.</summary>
        public const int E_USEREXIT = unchecked((int)0x80070642);

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly BundleData _bundle;
        private readonly Dictionary<string, RequestState> _plannedPackages = new Dictionary<string, RequestState>();
        private readonly Dictionary<string, Dictionary<string, FeatureState>> _plannedFeatures = new Dictionary<string, Dictionary<string, FeatureState>>();
        private int _exitCode;

        public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
        public readonly List<string> LogLines = new List<string>();
        public IBootstrapperApplication Application { get; set; }
        public int StepDelayMilliseconds { get; set; } = 150;

        public StandInEngine(BundleData bundle)
        {
            _bundle = bundle;
        }

        /// <summary>
        /// Serves queued engine work until the BA calls Quit; returns the exit code.
        /// </summary>
        public int RunLoop()
        {
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                if (action == null)
                    break;
                action();
            }
            return _exitCode;
        }

        public void Detect(IntPtr hwndParent) => _queue.Add(DoDetect);
        public void Plan(LaunchAction action) => _queue.Add(() => DoPlan(action));
        public void Apply(IntPtr hwndParent) => _queue.Add(DoApply);

        public void Quit(int dwExitCode)
        {
            _exitCode = dwExitCode;
            _queue.Add(null);
        }

        private string SetupFolder => Path.GetDirectoryName(Variables["WixBundleOriginalSource"]);

        private InstalledProduct Find(List<InstalledProduct> products, PackageData p) =>
            products.FirstOrDefault(i => i.ProductCode == p.ProductCode) ?? products.FirstOrDefault(i => i.UpgradeCode == p.UpgradeCode && i.PackageId == p.Id);

        private static long Pack(Version v) => ((long)v.Major << 48) | ((long)v.Minor << 32) | ((long)v.Build << 16) | (long)Math.Max(0, v.Revision);

        private PackageState CurrentState(PackageData p, List<InstalledProduct> products, HashSet<string> exes)
        {
            if (!p.IsMsi)
                return exes.Contains(p.Id) ? PackageState.Present : PackageState.Absent;
            var installed = Find(products, p);
            return installed != null && installed.Version == p.Version ? PackageState.Present : PackageState.Absent;
        }

        private void DoDetect()
        {
            var products = MsiState.ReadProducts();
            var exes = MsiState.ReadExes();
            // The first argument is true whenever any product is recorded, whereas Burn sets it
            // from whether the bundle itself is registered.
            Application.OnDetectBegin(products.Count > 0, _bundle.Packages.Count);
            foreach (var p in _bundle.Packages)
            {
                Application.OnDetectPackageBegin(p.Id);
                var state = CurrentState(p, products, exes);
                var installed = p.IsMsi ? Find(products, p) : null;
                if (installed != null && installed.Version < p.Version)
                    Application.OnDetectRelatedMsiPackage(p.Id, installed.ProductCode, true, Pack(installed.Version), RelatedOperation.MajorUpgrade);
                foreach (var f in p.Features)
                {
                    int s;
                    var fs = state == PackageState.Present && installed.Features.TryGetValue(f.Id, out s) && s == MsiState.Local ? FeatureState.Local : FeatureState.Absent;
                    Application.OnDetectMsiFeature(p.Id, f.Id, fs);
                }
                Application.OnDetectPackageComplete(p.Id, 0, state);
            }
            Application.OnDetectComplete(0);
        }

        private void DoPlan(LaunchAction action)
        {
            var products = MsiState.ReadProducts();
            var exes = MsiState.ReadExes();
            _plannedPackages.Clear();
            _plannedFeatures.Clear();
            Application.OnPlanBegin(_bundle.Packages.Count);
            bool clientOnly = GetVariable("CLIENT_ONLY_INSTALLATION") == "TRUE";
            foreach (var p in _bundle.Packages)
            {
                var current = CurrentState(p, products, exes);
                var installed = p.IsMsi ? Find(products, p) : null;
                RequestState requested;
                switch (action)
                {
                    case LaunchAction.Uninstall: requested = RequestState.Absent; break;
                    case LaunchAction.Repair: requested = current == PackageState.Present ? RequestState.Repair : RequestState.None; break;
                    case LaunchAction.Modify: requested = current == PackageState.Present ? RequestState.Present : RequestState.None; break;
                    default: requested = RequestState.Present; break;
                }
                Application.OnPlanPackageBegin(p.Id, ref requested);
                var features = new Dictionary<string, FeatureState>();
                foreach (var f in p.Features)
                {
                    int s = 0;
                    bool local = installed != null && installed.Features.TryGetValue(f.Id, out s) && s == MsiState.Local;
                    // Level 2 features are the server features, which a client-only install leaves out.
                    FeatureState fs = requested == RequestState.Absent ? FeatureState.Absent
                        : local ? FeatureState.Local
                        : requested == RequestState.Present && (f.Level == 1 || !clientOnly) && installed == null ? FeatureState.Local
                        : FeatureState.Absent;
                    Application.OnPlanMsiFeature(p.Id, f.Id, ref fs);
                    features[f.Id] = fs;
                }
                _plannedPackages[p.Id] = requested;
                _plannedFeatures[p.Id] = features;
                Application.OnPlanPackageComplete(p.Id, 0, current, requested, requested == RequestState.None ? ActionState.None : ActionState.Install, ActionState.None);
            }
            Application.OnPlanComplete(0);
        }

        private void DoApply()
        {
            var snapshotProducts = MsiState.ReadProducts();
            var snapshotExes = MsiState.ReadExes();
            var products = MsiState.ReadProducts();
            var exes = MsiState.ReadExes();
            var work = _bundle.Packages.Where(p => _plannedPackages.TryGetValue(p.Id, out var r) && r != RequestState.None).ToList();
            int status = 0;

            Application.OnApplyBegin();
            // Apply here has only an execute phase, whose progress is timed 25% steps, whereas
            // Burn also runs a cache phase before it executes packages.
            Application.OnApplyPhaseCount(1);
            Application.OnExecuteBegin(work.Count);
            for (int i = 0; i < work.Count && status == 0; i++)
            {
                var p = work[i];
                Application.OnExecutePackageBegin(p.Id, true);
                Application.OnExecuteMsiMessage(p.Id, InstallMessage.ActionStart, 0, "Processing " + p.Id, 0, new string[0], 0);
                for (int step = 0; step <= 100 && status == 0; step += 25)
                {
                    Thread.Sleep(StepDelayMilliseconds);
                    int overall = (i * 100 + step) / Math.Max(1, work.Count);
                    if (Application.OnExecuteProgress(p.Id, step, overall) == Result.Cancel || Application.OnProgress(step, overall) == Result.Cancel)
                        status = E_USEREXIT;
                }
                if (status == 0)
                    Execute(p, products, exes);
                Application.OnExecutePackageComplete(p.Id, status, ApplyRestart.None, 0);
            }

            if (status == 0)
            {
                MsiState.WriteProducts(products);
                MsiState.WriteExes(exes);
                if (_bundle.BundleId != null)
                    MsiState.RegisterBundle(_bundle.BundleId, _bundle.UpgradeCode, products.Count > 0);
            }
            else
            {
                // Rollback: the machine keeps the state it had before the apply.
                MsiState.WriteProducts(snapshotProducts);
                MsiState.WriteExes(snapshotExes);
            }
            Application.OnExecuteComplete(status);
            Application.OnApplyComplete(status, ApplyRestart.None);
        }

        private void Execute(PackageData p, List<InstalledProduct> products, HashSet<string> exes)
        {
            var requested = _plannedPackages[p.Id];
            string installFolder = GetVariable("INSTALLFOLDER");
            if (!p.IsMsi)
            {
                if (requested == RequestState.Absent) exes.Remove(p.Id); else exes.Add(p.Id);
                return;
            }
            var installed = Find(products, p);
            var features = _plannedFeatures[p.Id];
            bool anyLocal = features.Values.Any(f => f == FeatureState.Local);
            if (requested == RequestState.Absent || (installed != null && !anyLocal && p.Features.Count > 0))
            {
                if (installed != null)
                {
                    products.Remove(installed);
                    MsiState.OnRemoved(p, installFolder, SetupFolder);
                }
                return;
            }
            if (installed != null)
                products.Remove(installed);
            products.Add(new InstalledProduct
            {
                ProductCode = p.ProductCode,
                UpgradeCode = p.UpgradeCode,
                Version = p.Version,
                PackageId = p.Id,
                Features = features.ToDictionary(kv => kv.Key, kv => kv.Value == FeatureState.Local ? MsiState.Local : MsiState.Absent)
            });
            MsiState.OnInstalled(p, installFolder, SetupFolder);
        }

        private string GetVariable(string name) => Variables.TryGetValue(name, out var v) ? v : null;

        public void GetPackageCount(out int pcPackages) => pcPackages = _bundle.Packages.Count;

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            pllValue = 0;
            return Variables.TryGetValue(wzVariable, out var v) && long.TryParse(v, out pllValue) ? 0 : E_NOTFOUND;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            if (!Variables.TryGetValue(wzVariable, out var value))
                return E_NOTFOUND;
            value = value ?? string.Empty;
            if (wzValue == IntPtr.Zero || pcchValue < value.Length + 1)
            {
                pcchValue = value.Length;
                return E_MOREDATA;
            }
            var chars = (value + "\0").ToCharArray();
            Marshal.Copy(chars, 0, wzValue, chars.Length);
            pcchValue = value.Length;
            return 0;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            pqwValue = 0;
            if (!Variables.TryGetValue(wzVariable, out var v) || !Version.TryParse(v, out var version))
                return E_NOTFOUND;
            pqwValue = Pack(version);
            return 0;
        }

        /// <summary>
        /// Only [Name] references made of word characters are replaced, and unknown names give
        /// empty text; unlike Burn, escapes such as [\[] are left unchanged.
        /// </summary>
        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            string result = System.Text.RegularExpressions.Regex.Replace(wzIn ?? string.Empty, @"\[(\w+)\]", m => GetVariable(m.Groups[1].Value) ?? string.Empty);
            return Copy(result, wzOut, ref pcchOut);
        }

        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            return Copy((wzIn ?? string.Empty).Replace("[", "[\\[]").Replace("]", "[\\]]"), wzOut, ref pcchOut);
        }

        private static int Copy(string value, StringBuilder output, ref int pcch)
        {
            if (output == null || pcch < value.Length + 1)
            {
                pcch = value.Length;
                return E_MOREDATA;
            }
            output.Clear().Append(value);
            pcch = value.Length;
            return 0;
        }

        /// <summary>
        /// Unlike Burn, which parses condition expressions, this is true only when the whole
        /// condition is the name of a variable with non-empty text.
        /// </summary>
        public void EvaluateCondition(string wzCondition, out bool pf)
        {
            pf = !string.IsNullOrEmpty(GetVariable(wzCondition ?? string.Empty));
        }

        public void Log(LogLevel level, string wzMessage)
        {
            string line = $"[{DateTime.Now:HH:mm:ss}] {level}: {wzMessage}";
            lock (LogLines)
                LogLines.Add(line);
            try
            {
                File.AppendAllText(Path.Combine(MsiState.Root, "bundle.log"), line + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

        public void SetVariableNumeric(string wzVariable, long llValue) => Variables[wzVariable] = llValue.ToString();

        public void SetVariableString(string wzVariable, IntPtr wzValue) =>
            Variables[wzVariable] = wzValue == IntPtr.Zero ? null : Marshal.PtrToStringUni(wzValue);

        public void SetVariableVersion(string wzVariable, long qwValue) =>
            Variables[wzVariable] = new Version((int)(qwValue >> 48 & 0xffff), (int)(qwValue >> 32 & 0xffff), (int)(qwValue >> 16 & 0xffff), (int)(qwValue & 0xffff)).ToString();

        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) => pnResult = 0;
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) => pnResult = 0;
        /// <summary>
        /// The update and the local and download sources are ignored here, whereas Burn records
        /// them.
        /// </summary>
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { }
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { }
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { }
        public void CloseSplashScreen() { }
        /// <summary>
        /// Reports success without starting an elevated process, unlike Burn.
        /// </summary>
        public int Elevate(IntPtr hwndParent) => 0;
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { }
    }
}
