using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BPAClientServices.Model.BpaView.Licensing;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The licensing dialog's model: the main product licence followed by the installed module
    /// keys of the server. New keys are entered through <see cref="NewLicenseModel"/>; the
    /// server decides whether a key is accepted.
    /// </summary>
    public class LicensingModel
    {
        public LicensingModel(ILicenseKeys licenseKeys)
        {
            LicenseKeys = licenseKeys;
            CmdClose = new RelayCommand<object>(_ => Close?.Invoke());
            Refresh();
        }

        public ILicenseKeys LicenseKeys { get; }

        public ObservableCollection<LicenseInfo> Licenses { get; } = new ObservableCollection<LicenseInfo>();

        /// <summary>Set when a key was added or imported, so the caller reloads the tools.</summary>
        public bool LicenceUpdated { get; set; }

        public Action Close { get; set; }

        public Func<string, string, MessageBoxImage, MessageBoxResult> ShowMessage { get; set; }

        public ICommand CmdClose { get; }

        public string DisplayName => "Licensing";

        public void Refresh()
        {
            Licenses.Clear();
            var main = LicenseKeys.GetMainProductLicense();
            if (main != null)
                Licenses.Add(new LicenseInfo(main, LicenseKeys));
            foreach (var key in LicenseKeys.GetInstalledLicenseKeys().Where(k => main == null || k.Key != main.Key))
                Licenses.Add(new LicenseInfo(key, LicenseKeys));
        }
    }
}

namespace BPAClientServices.Model.BpaView.Licensing
{
    /// <summary>One licence key as listed in the licensing dialog, with its details on demand.</summary>
    public class LicenseInfo
    {
        private readonly ILicenseKeys _licenseKeys;
        private string _details;

        public LicenseInfo(ILicenseKey key, ILicenseKeys licenseKeys)
        {
            Key = key;
            _licenseKeys = licenseKeys;
            CmdClose = new RelayCommand<object>(_ => Close?.Invoke());
        }

        public ILicenseKey Key { get; }
        public string Module => Key.Module;
        public string License => Key.License;
        public string LicenseKey => Key.Key;
        public string Expires => Key.ExpireString;

        /// <summary>The server's description of the key (read once).</summary>
        public string LicenseDetails => _details ?? (_details = _licenseKeys.GetProductLicenseDetails(Key.Key));

        public Action Close { get; set; }
        public ICommand CmdClose { get; }
    }

    /// <summary>
    /// Entering a new licence key: the key goes to the server as a product key, or, when the
    /// server says it is no product key, as an upgrade of the main key. What the server refuses
    /// is shown and nothing changes.
    /// </summary>
    public class NewLicenseModel
    {
        private readonly ILicenseKeys _licenseKeys;

        public NewLicenseModel(ILicenseKeys licenseKeys)
        {
            _licenseKeys = licenseKeys;
            CmdOK = new RelayCommand<object>(_ => Add(), _ => !string.IsNullOrWhiteSpace(LicenseKey));
            CmdCancel = new RelayCommand<object>(_ => Close?.Invoke());
        }

        public string LicenseKey { get; set; }

        public bool LicensesUpdated { get; private set; }

        public Action Close { get; set; }

        public Func<string, string, MessageBoxImage, MessageBoxResult> ShowMessage { get; set; }

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }

        /// <summary>Adds the key; true when the server accepted it.</summary>
        public bool Add()
        {
            string key = LicenseKey?.Trim();
            try
            {
                try
                {
                    _licenseKeys.AddProductKey(key);
                }
                catch (Exception ex) when ((ex.InnerException ?? ex) is LicnesingNotProductKeyException)
                {
                    _licenseKeys.UpgradeMainKey(key);
                }
            }
            catch (Exception ex)
            {
                ShowMessage?.Invoke((ex.InnerException ?? ex).Message, "Licensing", MessageBoxImage.Warning);
                return false;
            }
            LicensesUpdated = true;
            Close?.Invoke();
            return true;
        }
    }
}
