/*
 * Edits a task's run options in a dialog. The constructor copies the impersonation and advanced
 * settings from the task's options object into this model's own fields and properties, so the
 * dialog works on copies. Only Apply, run by the OK command, writes them back; Cancel just closes.
 * The view supplies Close and BrowseWindowsUser, and the commands call them only when they are
 * set. The setters of the impersonation fields and of Concurrency raise PropertyChanged, so bound
 * controls follow changes made in code, such as a browsed user.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The task options dialog: impersonation (run as a Windows user), concurrency, automatic
    /// disabling and debug logging. OK writes the values to the task's options, which are stored
    /// when the task is saved.
    /// </summary>
    public class TaskOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept from the constructor so that Apply writes into the same options object the values
        /// were read from.
        /// </summary>
        private readonly ITaskOptions _options;
        private bool _impersonationSpecified;
        private string _impersonationDomain;
        private string _impersonationUser;
        private TaskConcurrency _concurrency;

        public TaskOptions(ITask task)
        {
            _options = task.Options;
            var impersonation = _options.ImpersonationSettings;
            _impersonationSpecified = impersonation.Specified;
            _impersonationDomain = impersonation.Domain;
            _impersonationUser = impersonation.Username;
            var advanced = _options.Advanced;
            IsDebugEnabled = advanced.IsDebugEnabled;
            // Only Single and Multiple map by name; any other ConcurrenceMode reads as Unlimited.
            // Apply maps back the same way, so a read followed by Apply keeps each of the three
            // modes.
            _concurrency = advanced.ConcurrenceMode == MaximumConcurrentInstancesEnum.Single ? TaskConcurrency.Single
                : advanced.ConcurrenceMode == MaximumConcurrentInstancesEnum.Multiple ? TaskConcurrency.Multiple
                : TaskConcurrency.Unlimited;
            MaximumConcurrentInstances = advanced.MaximumConcurrentInstances;
            IsAutomaticDisablingEnabled = advanced.IsAutomaticDisablingEnabled;
            AutomaticDisablingConsecutiveFailures = advanced.AutomaticDisablingConsecutiveFailures;

            // Apply runs before Close, so the values are written even when no Close handler is
            // set.
            CmdOK = new RelayCommand<object>(_ =>
            {
                Apply();
                Close?.Invoke();
            });
            // Closing without Apply leaves the task's options as they were read.
            CmdCancel = new RelayCommand<object>(_ => Close?.Invoke());
            CmdBrowseWindowsUser = new RelayCommand<object>(_ =>
            {
                // A null result, from an unset delegate or a cancelled browse, keeps the current
                // account. Otherwise both setters raise PropertyChanged, so the dialog shows the
                // chosen domain and user.
                var user = BrowseWindowsUser?.Invoke();
                if (user == null)
                    return;
                ImpersonationDomain = user.Domain;
                ImpersonationUser = user.Name;
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Func<WindowsUser> BrowseWindowsUser { get; set; }
        public Action Close { get; set; }

        public ICommand CmdOK { get; }
        public ICommand CmdCancel { get; }
        public ICommand CmdBrowseWindowsUser { get; }

        public bool ImpersonationSpecified
        {
            get => _impersonationSpecified;
            set { _impersonationSpecified = value; Changed(); }
        }

        public string ImpersonationDomain
        {
            get => _impersonationDomain;
            set { _impersonationDomain = value; Changed(); }
        }

        public string ImpersonationUser
        {
            get => _impersonationUser;
            set { _impersonationUser = value; Changed(); }
        }

        /// <summary>
        /// Shown in the password box in place of a stored password.
        /// </summary>
        public string PasswordPlaceholder => _impersonationSpecified && !string.IsNullOrEmpty(_impersonationUser) ? "********" : string.Empty;

        /// <summary>
        /// A new password; null keeps the stored one.
        /// </summary>
        public SecureString ImpersonatedPassword { get; set; }

        public bool IsDebugEnabled { get; set; }

        public TaskConcurrency Concurrency
        {
            get => _concurrency;
            // IsMaximumEnabled is derived from Concurrency, so its change is raised here too; for
            // example, a binding to it updates when Concurrency becomes Multiple.
            set { _concurrency = value; Changed(); Changed(nameof(IsMaximumEnabled)); }
        }

        public bool IsMaximumEnabled => Concurrency == TaskConcurrency.Multiple;

        public int MaximumConcurrentInstances { get; set; }

        public bool IsAutomaticDisablingEnabled { get; set; }

        public int AutomaticDisablingConsecutiveFailures { get; set; }

        public void Apply()
        {
            var impersonation = _options.ImpersonationSettings;
            impersonation.Specified = ImpersonationSpecified;
            impersonation.Domain = ImpersonationDomain;
            impersonation.Username = ImpersonationUser;
            // A null or empty new password leaves impersonation.Password untouched, so the stored
            // password is kept while the dialog shows only PasswordPlaceholder.
            if (ImpersonatedPassword != null && ImpersonatedPassword.Length > 0)
            {
                // The SecureString is copied into an unmanaged BSTR so it can be read as a string.
                // ZeroFreeBSTR in the finally block clears and frees that copy even if the
                // assignment throws.
                var ptr = Marshal.SecureStringToBSTR(ImpersonatedPassword);
                try
                {
                    impersonation.Password = Marshal.PtrToStringBSTR(ptr);
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(ptr);
                }
            }
            var advanced = _options.Advanced;
            advanced.IsDebugEnabled = IsDebugEnabled;
            advanced.ConcurrenceMode = Concurrency == TaskConcurrency.Single ? MaximumConcurrentInstancesEnum.Single
                : Concurrency == TaskConcurrency.Multiple ? MaximumConcurrentInstancesEnum.Multiple
                : MaximumConcurrentInstancesEnum.Unlimited;
            // The maximum is written whatever mode was chosen, not only for Multiple.
            advanced.MaximumConcurrentInstances = MaximumConcurrentInstances;
            advanced.IsAutomaticDisablingEnabled = IsAutomaticDisablingEnabled;
            advanced.AutomaticDisablingConsecutiveFailures = AutomaticDisablingConsecutiveFailures;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters can call Changed()
        /// with no argument.
        /// </summary>
        private void Changed([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
