/*
 * A view model for a server options dialog. The constructor copies values out of an IServerOptions
 * object into bindable properties, loads the run-time and maintenance grid through getRuntimes and
 * getMaintenance, and builds commands that hand dialogs and file or user pickers to the injected
 * callbacks. Edits stay in the model until CmdOK runs. CmdOK then validates with SaveValidation
 * and PortValidation, writes the values back into the same options object, pushes the grid through
 * setRuntimes and setMaintenance, and closes only if onSave returns true. The event-log script
 * properties form a chain of flags, each gated by the SQL Server store check and by purge being
 * enabled.
 */
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using OAuth2Statuses = OAuth2CCW.Statuses;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Only some properties raise PropertyChanged: the impersonation, event-log and mode ones. The
    /// plain auto-properties, such as ports, thread counts, notification flags and SMTP fields,
    /// stay silent, so assigning them from code won't refresh bound controls.
    /// </summary>
    public class SystemOptionsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept because several members read or write it live instead of holding a copy: the max
        /// lengths, IsSqlServerStore, the ForceMaintenanceTimeout default and MaintenanceTimeout.
        /// </summary>
        private readonly IServerOptions _options;
        private readonly IBpaMessageBoxWrapper _messageBoxWrapper;
        #region NotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument. Derived properties are raised by passing their name explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region General

        /// <summary>
        /// The general settings are copied from ServerSettings in the constructor and written back
        /// only by CmdOK.
        /// </summary>
        public string MasterInterface { get; set; }
        /// <summary>
        /// Built once in the constructor from AvailableInterfaces. The "ANY" entry gets a
        /// friendlier display text.
        /// </summary>
        public List<ServerInterfaceItem> Interfaces { get; }
        public int CommandPort { get; set; }
        public int CallbackPort { get; set; }

        public int TaskThreads { get; set; }
        public int ClientThreads { get; set; }
        public int StoreThreads { get; set; }

        #endregion

        #region Impersonation

        private bool _impersonationEnabled;
        /// <summary>
        /// Every notifying setter here follows one pattern: it returns early when the value is
        /// unchanged, which avoids redundant PropertyChanged events, then stores the value and
        /// raises the event.
        /// </summary>
        public bool ImpersonationEnabled
        {
            get
            {
                return _impersonationEnabled;
            }
            set
            {
                if (_impersonationEnabled == value)
                    return;

                _impersonationEnabled = value;
                OnPropertyChanged();
            }
        }

        private string _impersonationUser;
        public string ImpersonationUser
        {
            get
            {
                return _impersonationUser;
            }
            set
            {
                if (_impersonationUser == value)
                    return;

                _impersonationUser = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The limits are read from the options on each get, so they always match the current
        /// ImpersonationSettings.
        /// </summary>
        public int ImpersonationUserMaxLength { get { return _options.ImpersonationSettings.MaxUserNameLength; } }

        private string _impersonationDomain;
        public string ImpersonationDomain
        {
            get
            {
                return _impersonationDomain;
            }
            set
            {
                if (_impersonationDomain == value)
                    return;

                _impersonationDomain = value;
                OnPropertyChanged();
            }
        }
        public int ImpersonationDomainMaxLength { get { return _options.ImpersonationSettings.MaxDomainLength; } }

        /// <summary>
        /// The password has no change notification, unlike the user and domain. SaveValidation
        /// still requires it to be non-empty when impersonation is on.
        /// </summary>
        public string ImpersonationPassword { get; set; }
        public int ImpersonationPasswordMaxLength { get { return _options.ImpersonationSettings.MaxPasswordLength; } }

        #endregion

        #region Notifications

        /// <summary>
        /// The notification flags are copied from the four NotificationSettings configs in the
        /// constructor and written back by UpdateNotificationSettingsFromUI on OK.
        /// </summary>
        public bool NotifyAdminTaskWarnings { get; set; }
        public bool NotifyAdminStepWarnings { get; set; }
        public bool NotifyAdminSystemWarnings { get; set; }
        public bool NotifyAdminSecurityWarnings { get; set; }

        public bool NotifyAdminTaskErrors { get; set; }
        public bool NotifyAdminStepErrors { get; set; }
        public bool NotifyAdminSystemErrors { get; set; }
        public bool NotifyAdminSecurityErrors { get; set; }


        public bool NotifyOwnerTaskWarnings { get; set; }
        public bool NotifyOwnerStepWarnings { get; set; }

        public bool NotifyOwnerTaskErrors { get; set; }
        public bool NotifyOwnerStepErrors { get; set; }

        public string SMTPDisplayName { get; set; }
        public string SMTPFromAddress { get; set; }

        #endregion

        #region Event Log

        /// <summary>
        /// Read live from the options. When false, every script-related getter below reads false or
        /// empty, whatever value is stored.
        /// </summary>
        private bool IsSqlServerStore { get { return _options.EventLogSettings.IsSqlServerStore; } }

        /// <summary>
        /// This value has no setter and no backing field. PurgeLogEntriesEnabled's setter raises
        /// its change by name, since that is the only setter that changes it.
        /// </summary>
        public bool IsPowerShellEnabled { get { return _purgeLogEntriesEnabled && IsSqlServerStore; } }

        private bool _powerShellAreaEnabled;
        /// <summary>
        /// The getter ANDs the stored flag with all its prerequisites, so it reads false whenever
        /// any of them is off, even if true was stored. The setter stores only the gated value and
        /// then pushes that value into PowerShellAuthAreaEnabled. Example: with an SQL store, purge
        /// on and run-script on, assigning true stores true; with run-script off, assigning true
        /// stores false.
        /// </summary>
        public bool PowerShellAreaEnabled
        {
            get { return _powerShellAreaEnabled && PurgeLogEntriesEnabled && RunUserDefinedScriptEnabled && IsSqlServerStore; }
            set
            {
                var newValue = value && PurgeLogEntriesEnabled && RunUserDefinedScriptEnabled && IsSqlServerStore;

                if (_powerShellAreaEnabled == newValue)
                    return;

                _powerShellAreaEnabled = newValue;
                PowerShellAuthAreaEnabled = newValue;
                OnPropertyChanged();
            }
        }

        private bool _powerShellAuthAreaEnabled;
        /// <summary>
        /// This flag depends on PowerShellAreaEnabled, so it can only read true when the whole
        /// PowerShell area is available and script authentication is on.
        /// </summary>
        public bool PowerShellAuthAreaEnabled
        {
            get { return _powerShellAuthAreaEnabled && PowerShellAreaEnabled && UserDefinedScriptAuthEnabled; }
            set
            {
                var newValue = value && PowerShellAreaEnabled && UserDefinedScriptAuthEnabled;

                if (_powerShellAuthAreaEnabled == newValue)
                    return;

                _powerShellAuthAreaEnabled = newValue;

                OnPropertyChanged();
            }
        }

        private bool _runUserDefinedScriptEnabled;
        /// <summary>
        /// Assigning a value that the gate turns into false acts as an assignment of false. On a
        /// non-SQL store the stored field therefore stays false.
        /// </summary>
        public bool RunUserDefinedScriptEnabled
        {
            get { return _runUserDefinedScriptEnabled && IsSqlServerStore; }
            set
            {
                var newValue = value && IsSqlServerStore;

                if (_runUserDefinedScriptEnabled == newValue)
                    return;

                // The own field is stored before the area flags are set. Their setters read
                // RunUserDefinedScriptEnabled as a gate, so without this order enabling the flag
                // would compute false for them.
                _runUserDefinedScriptEnabled = newValue;
                PowerShellAreaEnabled = newValue;
                PowerShellAuthAreaEnabled = newValue;
                OnPropertyChanged();
            }
        }

        private bool _userDefinedScriptAuthEnabled;
        public bool UserDefinedScriptAuthEnabled
        {
            get { return _userDefinedScriptAuthEnabled && IsSqlServerStore; }
            set
            {
                var newValue = value && IsSqlServerStore;
                if (_userDefinedScriptAuthEnabled == newValue)
                    return;

                // As with the run flag, the field must be updated before the cascade, because
                // PowerShellAuthAreaEnabled's setter reads UserDefinedScriptAuthEnabled.
                _userDefinedScriptAuthEnabled = newValue;
                PowerShellAuthAreaEnabled = newValue;
                OnPropertyChanged();
            }
        }

        private string _userDefinedScriptUser;
        /// <summary>
        /// For a non-SQL store the getter returns an empty string but keeps the stored value, so
        /// switching back to an SQL store would show it again.
        /// </summary>
        public string UserDefinedScriptUser
        {
            get
            {
                if (!IsSqlServerStore)
                {
                    return string.Empty;
                }

                return _userDefinedScriptUser;
            }
            set
            {
                if (_userDefinedScriptUser == value)
                    return;

                _userDefinedScriptUser = value;
                OnPropertyChanged();
            }
        }

        private string _userDefinedScriptPassword;
        public string UserDefinedScriptPassword
        {
            get
            {
                if (!IsSqlServerStore)
                {
                    return string.Empty;
                }

                return _userDefinedScriptPassword;
            }
            set
            {
                if (_userDefinedScriptPassword == value)
                    return;

                _userDefinedScriptPassword = value;
                OnPropertyChanged();
            }
        }

        private string _userDefinedScript;
        public string UserDefinedScript
        {
            get
            {
                if (!IsSqlServerStore)
                {
                    return string.Empty;
                }

                return _userDefinedScript;
            }
            set
            {
                if (_userDefinedScript == value)
                    return;

                _userDefinedScript = value;
                OnPropertyChanged();
            }
        }

        private bool _purgeLogEntriesEnabled;
        /// <summary>
        /// This is the root of the chain. It is not gated by the store type itself, while
        /// everything it feeds is.
        /// </summary>
        public bool PurgeLogEntriesEnabled
        {
            get { return _purgeLogEntriesEnabled; }
            set
            {
                if (_purgeLogEntriesEnabled == value)
                    return;

                // The field is set first, so that PowerShellAreaEnabled's gate sees the new purge
                // state when the cascade recomputes the area flags.
                _purgeLogEntriesEnabled = value;
                PowerShellAreaEnabled = value;
                PowerShellAuthAreaEnabled = value;
                // Raised by name because IsPowerShellEnabled is computed from this field and has
                // no setter of its own to notify.
                OnPropertyChanged("IsPowerShellEnabled");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The range 0 to 365 inclusive is enforced only at save time by SaveValidation.
        /// </summary>
        public int PurgeLogEntriesDaysOld { get; set; }

        #endregion

        #region Run times grid

        /// <summary>
        /// The grid shows and edits one layer at a time: run times when Runtime, maintenance
        /// periods when Maintenance. The clear and select-all commands act only on the current
        /// layer.
        /// </summary>
        public TimeGridMode Mode { get; set; }

        /// <summary>
        /// The two boolean views act like a radio pair over Mode. Setting one to false switches
        /// Mode to the other value.
        /// </summary>
        public bool ScheduleRunTimes
        {
            get { return Mode == TimeGridMode.Runtime; }
            set
            {
                // The comparison goes through the getter, so the check is made against the current
                // Mode rather than against a separate field.
                if (ScheduleRunTimes == value)
                    return;
                Mode = value ? TimeGridMode.Runtime : TimeGridMode.Maintenance;
                OnPropertyChanged("Mode");
                OnPropertyChanged();
            }
        }
        public bool ScheduleMaintenance
        {
            get { return Mode == TimeGridMode.Maintenance; }
            set
            {
                if (ScheduleMaintenance == value)
                    return;
                Mode = value ? TimeGridMode.Maintenance : TimeGridMode.Runtime;
                OnPropertyChanged("Mode");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The grid has a fixed size. Every loop and the default grid lists use TimeArray.Length,
        /// and each slot holds both a run-time flag and a maintenance flag.
        /// </summary>
        public TimeSlot[] TimeArray { get; } = new TimeSlot[336];

        /// <summary>
        /// Null means nothing has been assigned yet, and the getter then reports whether the stored
        /// timeout is above zero. Once a value is assigned, the stored value wins.
        /// </summary>
        private bool? _forceMaintenanceTimeout;
        public bool ForceMaintenanceTimeout
        {
            get { return !_forceMaintenanceTimeout.HasValue ? _options.RunTimeAndMaintSettings.MaintenanceTimout > 0 : _forceMaintenanceTimeout.Value; }
            set
            {
                if (_forceMaintenanceTimeout == value)
                    return;
                _forceMaintenanceTimeout = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// This has no field of its own; the value lives in the options object. After the
        /// constructor converts it, the options hold a count of the selected unit, not a raw value.
        /// CmdOK multiplies it back by the unit's Factor.
        /// </summary>
        public int MaintenanceTimeout
        {
            get { return _options.RunTimeAndMaintSettings.MaintenanceTimout; }
            set
            {
                if (_options.RunTimeAndMaintSettings.MaintenanceTimout == value)
                    return;
                _options.RunTimeAndMaintSettings.MaintenanceTimout = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// This is an index into MaintenanceUnits. CmdOK uses it directly as
        /// MaintenanceUnits[MaintenanceUnit].
        /// </summary>
        public int MaintenanceUnit { get; set; }
        public List<MaintenanceUnitItem> MaintenanceUnits { get; }

        #endregion

        #region National Holidays

        /// <summary>
        /// An ObservableCollection, so adds and removes made by the holiday commands refresh the
        /// bound list. CmdOK rebuilds HolidaysSettings from this collection.
        /// </summary>
        public ObservableCollection<SystemNationalHoliday> NationalHolidays { get; }
        /// <summary>
        /// This property has no change notification. CmdEditNationalHoliday does nothing while it
        /// is null.
        /// </summary>
        public SystemNationalHoliday SelectedNationalHoliday { get; set; }

        #endregion

        #region Commands

        public ICommand CmdEditSmtp { get; }
        public ICommand CmdClose { get; }
        public ICommand CmdOK { get; }
        public ICommand CmdBrowseWinUser { get; }
        public ICommand CmdBrowseUserDefinedScript { get; }
        public ICommand CmdBrowseUserDefinedScriptUser { get; }
        public ICommand CmdClearAllTimes { get; }
        public ICommand CmdSelectAllTimes { get; }
        public ICommand CmdRemoveNationalHoliday { get; }
        public ICommand CmdAddNationalHoliday { get; }
        public ICommand CmdEditNationalHoliday { get; }
        public ICommand CmdImportNationalHolidays { get; }

        #endregion

        #region Smtp

        /// <summary>
        /// These fields shadow StoreSMTPSvrConfigEntry. They are edited only through CmdEditSmtp's
        /// dialog model and written back on OK by UpdateNotificationSettingsFromUI.
        /// </summary>
        public string NotificationsServer { get; set; }
        public bool NotificationsAuthenticate { get; set; }
        public int NotificationsAuthenticationType { get; set; }
        public string NotificationsUsername { get; set; }
        public string NotificationsPassword { get; set; }
        public string NotificationsDomain { get; set; }
        public bool NotificationsAbortIfAuthNotSupported { get; set; }
        public bool NotificationsAbortIfAuthFailed { get; set; }
        public bool NotificationsUseSecureSmtp { get; set; }
        public bool NotificationsRequireSecureSmtp { get; set; }
        public int NotificationsPort { get; set; }
        public bool NotificationsSendPlainTextUsingHTML { get; set; }
        public bool NotificationsEncodeSubject { get; set; }
        /// <summary>
        /// Kept as an int and cast to and from OAuth2Statuses.AuthenticationStatus when passed to
        /// or from SystemOptionsSmtpModel.
        /// </summary>
        public int NotificationsAuthenticationStatus { get; set; }
        public bool NotificationsAuthenticated { get; set; }

        #endregion

        /// <summary>
        /// Callbacks invoked with ?. may be null, and a null one counts as cancel. An exception is
        /// onOverwriteHoliday, where null counts as yes. onSave, onClose, setRuntimes,
        /// setMaintenance and onImportNationalHoliday are called directly when their commands run.
        /// </summary>
        public SystemOptionsModel(
            IBpaSession session,
            IServerOptions options,
            Func<bool> onSave,
            Action onClose,
            Func<SystemOptionsSmtpModel, bool> onEditSmtp,
            Func<SystemNationalHoliday, IEnumerable<SystemNationalHoliday>, bool> onAddNationalHoliday,
            Func<SystemNationalHoliday, IEnumerable<SystemNationalHoliday>, bool> onEditNationalHoliday,
            Func<IEnumerable<SystemNationalHoliday>> onImportNationalHoliday,
            Func<WindowsUser> onBrowseWindowsUser,
            Func<string> onBrowseUserDefinedScript,
            Func<IEnumerable<bool>> getRuntimes,
            Func<IEnumerable<bool>> getMaintenance,
            Action<IEnumerable<bool>> setRuntimes,
            Action<IEnumerable<bool>> setMaintenance,
            Func<bool> onOverwriteHoliday,
            IWindowsUserOperations windowsUserOperations, IBpaMessageBoxWrapper messageBoxWrapper)
        {
            // This must come before the property assignments below. The script-flag setters read
            // IsSqlServerStore, which dereferences _options.
            _options = options;
            _messageBoxWrapper = messageBoxWrapper;
            MasterInterface = options.ServerSettings.InterfaceMaster;
            CommandPort = options.ServerSettings.PrimaryPort;
            CallbackPort = options.ServerSettings.SecondaryPort;
            TaskThreads = options.ServerSettings.TaskThreads;
            ClientThreads = options.ServerSettings.ClientThreads;
            StoreThreads = options.ServerSettings.StoreThreads;
            ImpersonationEnabled = options.ImpersonationSettings.Specified;
            ImpersonationUser = options.ImpersonationSettings.Username;
            ImpersonationDomain = options.ImpersonationSettings.Domain;
            ImpersonationPassword = options.ImpersonationSettings.Password;
            NotifyAdminTaskWarnings = options.NotificationSettings.SysAdminWarningsConfig.Task;
            NotifyAdminStepWarnings = options.NotificationSettings.SysAdminWarningsConfig.Action;
            NotifyAdminSystemWarnings = options.NotificationSettings.SysAdminWarningsConfig.System;
            NotifyAdminSecurityWarnings = options.NotificationSettings.SysAdminWarningsConfig.Security;
            NotifyAdminTaskErrors = options.NotificationSettings.SysAdminErrorsConfig.Task;
            NotifyAdminStepErrors = options.NotificationSettings.SysAdminErrorsConfig.Action;
            NotifyAdminSystemErrors = options.NotificationSettings.SysAdminErrorsConfig.System;
            NotifyAdminSecurityErrors = options.NotificationSettings.SysAdminErrorsConfig.Security;
            NotifyOwnerTaskWarnings = options.NotificationSettings.TaskOwnerWarningsConfig.Task;
            NotifyOwnerStepWarnings = options.NotificationSettings.TaskOwnerWarningsConfig.Action;
            NotifyOwnerTaskErrors = options.NotificationSettings.TaskOwnerErrorsConfig.Task;
            NotifyOwnerStepErrors = options.NotificationSettings.TaskOwnerErrorsConfig.Action;
            SMTPDisplayName = options.NotificationSettings.DisplayName;
            SMTPFromAddress = options.NotificationSettings.FromAddress;
            // The script flags are loaded before PurgeLogEntriesEnabled. While purge is still
            // false, these setters leave the area flags false.
            RunUserDefinedScriptEnabled = options.EventLogSettings.RunUserDefinedScriptEnbaled;
            UserDefinedScriptAuthEnabled = options.EventLogSettings.AuthenticationEnabled;
            UserDefinedScriptUser = options.EventLogSettings.Username;
            UserDefinedScriptPassword = options.EventLogSettings.Password;
            UserDefinedScript = options.EventLogSettings.UserDefinedScript;
            // Assigned after the script flags. When true, its setter cascade recomputes both area
            // flags with every prerequisite already loaded. When false, the setter returns early
            // and the area flags keep their default false.
            PurgeLogEntriesEnabled = options.EventLogSettings.PurgeLogEntriesEnabled;
            PurgeLogEntriesDaysOld = options.EventLogSettings.PurgeLogEntriesDaysOld;
            NotificationsAbortIfAuthFailed = options.NotificationSettings.StoreSMTPSvrConfigEntry.AbortSendAuthFail;
            NotificationsAbortIfAuthNotSupported = options.NotificationSettings.StoreSMTPSvrConfigEntry.AbortSendAuthNotSupp;
            NotificationsAuthenticate = options.NotificationSettings.StoreSMTPSvrConfigEntry.UseAuthentication;
            NotificationsAuthenticationType = options.NotificationSettings.StoreSMTPSvrConfigEntry.AuthenticationType;
            NotificationsDomain = options.NotificationSettings.StoreSMTPSvrConfigEntry.LogonCredDomain;
            NotificationsEncodeSubject = options.NotificationSettings.StoreSMTPSvrConfigEntry.UnicodeSubject;
            NotificationsPassword = options.NotificationSettings.StoreSMTPSvrConfigEntry.LogonCredPassword;
            NotificationsPort = options.NotificationSettings.StoreSMTPSvrConfigEntry.ServerPort;
            NotificationsRequireSecureSmtp = options.NotificationSettings.StoreSMTPSvrConfigEntry.RequireSecureSMTP;
            NotificationsSendPlainTextUsingHTML = options.NotificationSettings.StoreSMTPSvrConfigEntry.SendPlainTextUsingHTML;
            NotificationsServer = options.NotificationSettings.StoreSMTPSvrConfigEntry.ServerName;
            NotificationsUsername = options.NotificationSettings.StoreSMTPSvrConfigEntry.LogonCredUsername;
            NotificationsUseSecureSmtp = options.NotificationSettings.StoreSMTPSvrConfigEntry.UseSecureSMTP;
            NotificationsAuthenticationStatus = options.NotificationSettings.StoreSMTPSvrConfigEntry.AuthenticationStatus;
            NotificationsAuthenticated = options.NotificationSettings.StoreSMTPSvrConfigEntry.Authenticated;
            // The current SMTP values are copied into a separate dialog model. They are copied
            // back only if onEditSmtp returns true, so cancelling leaves the Notifications*
            // properties untouched.
            CmdEditSmtp = new Model.Workspace.Internal.RelayCommand((() =>
            {
                var model = new SystemOptionsSmtpModel(session, messageBoxWrapper)
                {
                    AbortIfAuthFailed = NotificationsAbortIfAuthFailed,
                    AbortIfAuthNotSupported = NotificationsAbortIfAuthNotSupported,
                    Authenticate = NotificationsAuthenticate,
                    Domain = NotificationsDomain,
                    EncodeSubject = NotificationsEncodeSubject,
                    AuthenticationType = NotificationsAuthenticationType,
                    Password = NotificationsPassword,
                    Port = NotificationsPort,
                    RequireSecureSmtp = NotificationsRequireSecureSmtp,
                    SendPlainTextUsingHTML = NotificationsSendPlainTextUsingHTML,
                    Server = NotificationsServer,
                    Username = NotificationsUsername,
                    UseSecureSmtp = NotificationsUseSecureSmtp,
                    AuthenticationStatus = (OAuth2Statuses.AuthenticationStatus)NotificationsAuthenticationStatus,
                    Authenticated = NotificationsAuthenticated
                };
                // The test builds its settings from a Clone of NotificationSettings and writes the
                // dialog's unsaved values into the clone's StoreSMTPSvrConfigEntry. TestSmtp then
                // runs on the clone, not on options.NotificationSettings.
                model.OnTest = new Action(() =>
                {
                    INotificationsSettings testNotificationsSettings = options.NotificationSettings.Clone();

                    var newSettings = testNotificationsSettings.StoreSMTPSvrConfigEntry;
                    newSettings.AbortSendAuthFail = model.AbortIfAuthFailed;
                    newSettings.AbortSendAuthNotSupp = model.AbortIfAuthNotSupported;
                    newSettings.UseAuthentication = model.Authenticate;
                    newSettings.LogonCredDomain = model.Domain;
                    newSettings.UnicodeSubject = model.EncodeSubject;
                    newSettings.AuthenticationType = model.AuthenticationType;
                    newSettings.LogonCredPassword = model.Password;
                    newSettings.ServerPort = model.Port;
                    newSettings.RequireSecureSMTP = model.RequireSecureSmtp;
                    newSettings.SendPlainTextUsingHTML = model.SendPlainTextUsingHTML;
                    newSettings.ServerName = model.Server;
                    newSettings.LogonCredUsername = model.Username;
                    newSettings.UseSecureSMTP = model.UseSecureSmtp;
                    newSettings.AuthenticationStatus = (int)model.AuthenticationStatus;
                    newSettings.Authenticated = model.Authenticated;

                    testNotificationsSettings.TestSmtp();
                });

                // A null onEditSmtp makes the expression false, so nothing is copied back.
                if (onEditSmtp?.Invoke(model) ?? false)
                {
                    NotificationsAbortIfAuthFailed = model.AbortIfAuthFailed;
                    NotificationsAbortIfAuthNotSupported = model.AbortIfAuthNotSupported;
                    NotificationsAuthenticate = model.Authenticate;
                    NotificationsAuthenticationType = model.AuthenticationType;
                    NotificationsDomain = model.Domain;
                    NotificationsEncodeSubject = model.EncodeSubject;
                    NotificationsPassword = model.Password;
                    NotificationsPort = model.Port;
                    NotificationsRequireSecureSmtp = model.RequireSecureSmtp;
                    NotificationsSendPlainTextUsingHTML = model.SendPlainTextUsingHTML;
                    NotificationsServer = model.Server;
                    NotificationsUsername = model.Username;
                    NotificationsUseSecureSmtp = model.UseSecureSmtp;
                    NotificationsAuthenticationStatus = (int)model.AuthenticationStatus;
                    NotificationsAuthenticated = model.Authenticated;
                }
            }));
            CmdClose = new Model.Workspace.Internal.RelayCommand(onClose);
            CmdOK = new Model.Workspace.Internal.RelayCommand((() =>
            {
                if (!SaveValidation(windowsUserOperations))
                    return;
                // This must be computed before the ports are copied into the options. Afterwards
                // both sides would match and the restart warning could never appear.
                bool requireExcuse = options.ServerSettings.PrimaryPort != CommandPort || options.ServerSettings.SecondaryPort != CallbackPort;
                options.ServerSettings.InterfaceMaster = MasterInterface;
                options.ServerSettings.PrimaryPort = CommandPort;
                options.ServerSettings.SecondaryPort = CallbackPort;
                options.ServerSettings.TaskThreads = TaskThreads;
                options.ServerSettings.ClientThreads = ClientThreads;
                options.ServerSettings.StoreThreads = StoreThreads;
                options.ImpersonationSettings.Specified = ImpersonationEnabled;
                options.ImpersonationSettings.Username = ImpersonationUser;
                options.ImpersonationSettings.Password = ImpersonationPassword;
                options.ImpersonationSettings.Domain = _impersonationDomain;
                // This call can also change model properties: it clears script fields in the model
                // when they are not in use.
                SetEventLogSettings(options);
                UpdateNotificationSettingsFromUI(options.NotificationSettings);
                // The grid is split into two boolean sequences in slot order, one per layer.
                setRuntimes(TimeArray.Select(e => e.Selected));
                setMaintenance(TimeArray.Select(e => e.Maintenance));
                // The count is converted back to the base unit only when the timeout is forced.
                // Example: 2 with Hour(s) gives 2 * 3600 = 7200. When not forced, 0 is stored.
                options.RunTimeAndMaintSettings.MaintenanceTimout = ForceMaintenanceTimeout ? MaintenanceTimeout * MaintenanceUnits[MaintenanceUnit].Factor : 0;

                // Clearing and re-adding makes removals and edits take effect. Name goes in as the
                // second argument, mirroring the constructor, which reads e.Category into Name.
                options.HolidaysSettings.Clear();

                foreach (var national in NationalHolidays)
                {
                    options.HolidaysSettings.Add(national.Description, national.Name, national.Date);
                }

                if (requireExcuse)
                    ShowWarning("Server must be restarted in order to apply new settings.");

                // The options were already modified above. If onSave returns false the dialog
                // stays open with the new values applied to the options object.
                if (onSave())
                    onClose();
            }));
            // A null result means the picker was cancelled. Domain and user are kept as two
            // separate impersonation fields.
            CmdBrowseWinUser = new Model.Workspace.Internal.RelayCommand((() =>
            {
                var winUser = onBrowseWindowsUser?.Invoke();

                if (winUser != null)
                {
                    ImpersonationDomain = winUser.Domain;
                    ImpersonationUser = winUser.Name;
                }
            }));
            CmdBrowseUserDefinedScript = new Model.Workspace.Internal.RelayCommand((() =>
            {
                var fileName = onBrowseUserDefinedScript?.Invoke();
                if (fileName != null)
                {
                    UserDefinedScript = fileName;
                }
            }));
            // Unlike impersonation, the script user is stored as one "domain\name" string, for
            // example "DOM" and "svc" give "DOM\svc". This is the form passed later to
            // IsValidUser.
            CmdBrowseUserDefinedScriptUser = new Model.Workspace.Internal.RelayCommand((() =>
            {
                var winUser = onBrowseWindowsUser?.Invoke();
                if (winUser != null)
                {
                    UserDefinedScriptUser = $@"{winUser.Domain}\{winUser.Name}";
                }
            }));
            // Only the layer for the current Mode is cleared; the other flag in each slot is left
            // unchanged.
            CmdClearAllTimes = new Model.Workspace.Internal.RelayCommand((() =>
            {
                foreach (var time in TimeArray)
                {
                    switch (Mode)
                    {
                        case TimeGridMode.Runtime:
                            time.Selected = false;
                            break;
                        case TimeGridMode.Maintenance:
                            time.Maintenance = false;
                            break;
                    }
                }
            }));
            CmdSelectAllTimes = new Model.Workspace.Internal.RelayCommand((() =>
            {
                foreach (var time in TimeArray)
                {
                    switch (Mode)
                    {
                        case TimeGridMode.Runtime:
                            time.Selected = true;
                            break;
                        case TimeGridMode.Maintenance:
                            time.Maintenance = true;
                            break;
                    }
                }
            }));
            // The parameter is the list of selected items. ToList takes a snapshot before any
            // removal, so enumeration never runs over a list that changes as items leave
            // NationalHolidays.
            CmdRemoveNationalHoliday = new Model.Workspace.Internal.RelayCommand<System.Collections.IList>((list =>
            {
                var selected = list.Cast<SystemNationalHoliday>().ToList();

                foreach (var item in selected)
                {
                    NationalHolidays.Remove(item);
                }
            }));
            // The editor receives a blank holiday plus the current list. If it confirms and any
            // holiday shares the new DisplayDate, the user is asked to overwrite. On yes, all
            // same-date entries are removed before the new one is added. On no, nothing is added.
            CmdAddNationalHoliday = new Model.Workspace.Internal.RelayCommand((() =>
            {
                var holiday = new SystemNationalHoliday();

                if (onAddNationalHoliday?.Invoke(holiday, NationalHolidays) ?? false)
                {
                    var sameDates = NationalHolidays.Where(e => e.DisplayDate == holiday.DisplayDate).ToList();

                    if (sameDates.Any())
                    {
                        if (!(onOverwriteHoliday?.Invoke() ?? true))
                            return;

                        foreach (var item in sameDates)
                        {
                            NationalHolidays.Remove(item);
                        }
                    }
                    NationalHolidays.Add(holiday);
                }
            }));
            // The edit works on a copy, so a cancelled dialog leaves the selected holiday
            // unchanged. Only on confirmation are Date, Name and Description copied back.
            CmdEditNationalHoliday = new Model.Workspace.Internal.RelayCommand((() =>
            {
                if (SelectedNationalHoliday != null)
                {
                    var tempHoliday = new SystemNationalHoliday
                    {
                        Date = SelectedNationalHoliday.Date,
                        Name = SelectedNationalHoliday.Name,
                        Description = SelectedNationalHoliday.Description
                    };

                    if (!(onEditNationalHoliday?.Invoke(tempHoliday, NationalHolidays) ?? false))
                        return;

                    SelectedNationalHoliday.Date = tempHoliday.Date;
                    SelectedNationalHoliday.Name = tempHoliday.Name;
                    SelectedNationalHoliday.Description = tempHoliday.Description;
                }
            }));
            // A duplicate is an item with the same Name and Date as one already in the list. Items
            // added earlier in this loop count too, so repeats within one import are also skipped.
            // One message is shown after the loop, however many items were skipped.
            CmdImportNationalHolidays = new Model.Workspace.Internal.RelayCommand(() =>
            {
                var duplicate = false;
                // A null result is treated as an empty import and adds nothing.
                var holidays = onImportNationalHoliday() ?? Enumerable.Empty<SystemNationalHoliday>();
                foreach (var item in holidays)
                {
                    if (NationalHolidays.Any(h => (h.Name == item.Name) && (h.Date  == item.Date)))
                    {
                        duplicate = true;
                        continue;
                    }

                    NationalHolidays.Add(item);
                }

                if (duplicate)
                {
                    _messageBoxWrapper.Show(Application.Current?.MainWindow?.Title, "Duplicate records have been identified and excluded from the import.", MessageBoxButton.OK, MessageBoxImage.Asterisk, Application.Current?.MainWindow);
                }
            });

            Interfaces = options.ServerSettings.AvailableInterfaces.Select(e =>
            {
                var desc = e == "ANY" ? "(All addresses)" : e;
                return new ServerInterfaceItem(desc, e);
            }).ToList();
            // A null callback yields an all-false layer of TimeArray.Length entries. Otherwise
            // each returned sequence must hold at least that many values, because it is indexed by
            // slot; extra values are ignored.
            var runTimes = (getRuntimes?.Invoke() ?? Enumerable.Range(0, TimeArray.Length).Select(e => false)).ToList();
            var maintenance = (getMaintenance?.Invoke() ?? Enumerable.Range(0, TimeArray.Length).Select(e => false)).ToList();
            for (int i = 0; i < TimeArray.Length; i++)
            {
                TimeArray[i] = new TimeSlot(this)
                {
                    Selected = runTimes[i],
                    Maintenance = maintenance[i]
                };
            }
            // Units are listed from the largest Factor to the smallest, because the loop below
            // picks the first unit that divides the timeout exactly. Value matches each entry's
            // list position.
            MaintenanceUnits = new List<MaintenanceUnitItem>
            {
                new MaintenanceUnitItem
                {
                    Name = "Day(s)",
                    Value = 0,
                    Factor = 24 * 60 * 60
                },
                new MaintenanceUnitItem
                {
                    Name = "Hour(s)",
                    Value = 1,
                    Factor = 60 * 60,
                },
                new MaintenanceUnitItem
                {
                    Name = "Minute(s)",
                    Value = 2,
                    Factor = 60,
                },
                new MaintenanceUnitItem
                {
                    Name = "Second(s)",
                    Value = 3,
                    Factor = 1,
                }
            };
            // The loop always finds a unit, because Factor 1 divides any value. Examples: 7200
            // fails Day(s) (7200 / 86400 = 0, and 0 * 86400 is not 7200) and matches Hour(s) with
            // 2. A timeout of 0 matches Day(s) with 0.
            MaintenanceUnit = MaintenanceUnits.Count;
            for (int i = 0; i < MaintenanceUnits.Count; i++)
            {
                var unit = MaintenanceUnits[i];
                var value = options.RunTimeAndMaintSettings.MaintenanceTimout / unit.Factor;
                var divRes = value * unit.Factor;
                if (divRes == options.RunTimeAndMaintSettings.MaintenanceTimout)
                {
                    MaintenanceUnit = i;
                    MaintenanceTimeout = value;
                    break;
                }
            }

            // This is set explicitly after the conversion so the nullable field holds a value.
            // From then on the checkbox state no longer follows the stored timeout.
            ForceMaintenanceTimeout = MaintenanceTimeout > 0;

            // Built last, as a separate collection of new objects. Editing holidays therefore
            // doesn't touch HolidaysSettings until CmdOK rebuilds it.
            NationalHolidays = new ObservableCollection<SystemNationalHoliday>(options.HolidaysSettings.Select(e => new SystemNationalHoliday
            {
                Date = e.Date,
                Name = e.Category,
                Description = e.Description
            }));
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. That failure shows one
        /// warning and returns false, so CmdOK writes nothing to the options. The cheap emptiness
        /// checks come before the Windows-user lookup and the port checks.
        /// </summary>
        private bool SaveValidation(IWindowsUserOperations windowsUserOperations)
        {
            // Impersonation checks...
            if (ImpersonationEnabled)
            {
                // All three impersonation fields must be non-empty, including the password, which
                // has no change notification.
                if (string.IsNullOrEmpty(ImpersonationUser)
                    || string.IsNullOrEmpty(ImpersonationDomain)
                    || string.IsNullOrEmpty(ImpersonationPassword))
                {
                    ShowWarning("Impersonation user credentials must be provided.");
                    return false;
                }
            }
            // Event logs...
            if (IsPowerShellEnabled && RunUserDefinedScriptEnabled && UserDefinedScriptAuthEnabled)
            {
                if (string.IsNullOrEmpty(UserDefinedScriptUser))
                {
                    ShowWarning("PowerShell user credentials must be provided.");
                    return false;
                }
            }
            // This check is gated only by RunUserDefinedScriptEnabled, which already reads false
            // for a non-SQL store.
            if (RunUserDefinedScriptEnabled)
            {
                if (string.IsNullOrEmpty(UserDefinedScript))
                {
                    ShowWarning("A script path must be provided.");
                    return false;
                }
            }
            // Run Times...
            if (!TimeArray.Any(e => e.Maintenance))
            {
                ShowWarning("One or more maintenance periods must be scheduled.");
                return false;
            }

            // The same condition as the credentials check above, so an empty name has already been
            // rejected before the Windows user lookup runs.
            if (IsPowerShellEnabled && RunUserDefinedScriptEnabled && UserDefinedScriptAuthEnabled)
            {
                if (!windowsUserOperations.IsValidUser(UserDefinedScriptUser))
                {
                    ShowWarning("The user specified is not a valid Windows user.");
                    return false;
                }
            }

            // The bounds are inclusive: 0 and 365 both pass, while -1 and 366 fail.
            if (PurgeLogEntriesDaysOld < 0 || PurgeLogEntriesDaysOld > 365)
            {
                ShowWarning("Specify an Event Log Purge duration of between 0 and 365 days.");
                return false;
            }

            if (!PortValidation())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both ports must lie in 1 to 65535 inclusive and differ from each other. The Command port
        /// is checked before the Callback port.
        /// </summary>
        private bool PortValidation()
        {
            if (CommandPort < 1 || CommandPort > 65535)
            {
                ShowWarning("Invalid Command Port - Port number must be between 1 and 65535.");
                return false;
            }

            if (CallbackPort < 1 || CallbackPort > 65535)
            {
                ShowWarning("Invalid Callback Port - Port number must be between 1 and 65535.");
                return false;
            }

            if (CommandPort == CallbackPort)
            {
                ShowWarning("Invalid Callback Port - Port number must be unique.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The purge settings are always written. When purge is off, the script flags, path and
        /// credentials are cleared in both the model and the options. Setting
        /// RunUserDefinedScriptEnabled to false here also cascades the PowerShell area flags off.
        /// </summary>
        private void SetEventLogSettings(IServerOptions options)
        {
            options.EventLogSettings.PurgeLogEntriesEnabled = PurgeLogEntriesEnabled;
            options.EventLogSettings.PurgeLogEntriesDaysOld = PurgeLogEntriesDaysOld;
            if (PurgeLogEntriesEnabled)
            {
                options.EventLogSettings.RunUserDefinedScriptEnbaled = RunUserDefinedScriptEnabled;
                options.EventLogSettings.AuthenticationEnabled = UserDefinedScriptAuthEnabled;
                // The script path is stored only when run-script is on; otherwise an empty string
                // is saved.
                options.EventLogSettings.UserDefinedScript = RunUserDefinedScriptEnabled ? UserDefinedScript : string.Empty;
                if (IsPowerShellEnabled && RunUserDefinedScriptEnabled && UserDefinedScriptAuthEnabled)
                {
                    options.EventLogSettings.Username = UserDefinedScriptUser;
                    options.EventLogSettings.Password = UserDefinedScriptPassword;
                }
                else
                {
                    // The model fields are cleared first and then copied, so the dialog and the
                    // options end up with the same empty credentials.
                    UserDefinedScriptUser = string.Empty;
                    UserDefinedScriptPassword = string.Empty;
                    options.EventLogSettings.Username = UserDefinedScriptUser;
                    options.EventLogSettings.Password = UserDefinedScriptPassword;
                }
            }
            else
            {
                RunUserDefinedScriptEnabled = false;
                UserDefinedScriptAuthEnabled = false;
                UserDefinedScript = string.Empty;
                UserDefinedScriptUser = string.Empty;
                UserDefinedScriptPassword = string.Empty;
                options.EventLogSettings.RunUserDefinedScriptEnbaled = RunUserDefinedScriptEnabled;
                options.EventLogSettings.AuthenticationEnabled = UserDefinedScriptAuthEnabled;
                options.EventLogSettings.UserDefinedScript = UserDefinedScript;
                options.EventLogSettings.Username = UserDefinedScriptUser;
                options.EventLogSettings.Password = UserDefinedScriptPassword;
            }
        }

        /// <summary>
        /// Every validation and restart warning goes through here. The main window's title is used
        /// as the caption and the window as owner, and both become null when there is no
        /// application or main window.
        /// </summary>
        private void ShowWarning(string message)
        {
            _messageBoxWrapper.Show(Application.Current?.MainWindow?.Title, message, MessageBoxButton.OK, MessageBoxImage.Exclamation, Application.Current?.MainWindow);
        }

        /// <summary>
        /// This copies the notification flags and all the SMTP shadow fields into the given
        /// settings object. NotificationsAuthenticate feeds both SpecifyLogonCredentials and
        /// UseAuthentication.
        /// </summary>
        private void UpdateNotificationSettingsFromUI(INotificationsSettings notificationSettings)
        {
            notificationSettings.SysAdminWarningsConfig.Task = NotifyAdminTaskWarnings;
            notificationSettings.SysAdminWarningsConfig.Action = NotifyAdminStepWarnings;
            notificationSettings.SysAdminWarningsConfig.System = NotifyAdminSystemWarnings;
            notificationSettings.SysAdminWarningsConfig.Security = NotifyAdminSecurityWarnings;
            notificationSettings.SysAdminErrorsConfig.Task = NotifyAdminTaskErrors;
            notificationSettings.SysAdminErrorsConfig.Action = NotifyAdminStepErrors;
            notificationSettings.SysAdminErrorsConfig.System = NotifyAdminSystemErrors;
            notificationSettings.SysAdminErrorsConfig.Security = NotifyAdminSecurityErrors;
            notificationSettings.TaskOwnerWarningsConfig.Task = NotifyOwnerTaskWarnings;
            notificationSettings.TaskOwnerWarningsConfig.Action = NotifyOwnerStepWarnings;
            notificationSettings.TaskOwnerErrorsConfig.Task = NotifyOwnerTaskErrors;
            notificationSettings.TaskOwnerErrorsConfig.Action = NotifyOwnerStepErrors;
            notificationSettings.DisplayName = SMTPDisplayName;
            notificationSettings.FromAddress = SMTPFromAddress;
            notificationSettings.StoreSMTPSvrConfigEntry.AbortSendAuthFail = NotificationsAbortIfAuthFailed;
            notificationSettings.StoreSMTPSvrConfigEntry.AbortSendAuthNotSupp = NotificationsAbortIfAuthNotSupported;
            notificationSettings.StoreSMTPSvrConfigEntry.AuthenticationType = NotificationsAuthenticationType;
            notificationSettings.StoreSMTPSvrConfigEntry.LogonCredDomain = NotificationsDomain;
            notificationSettings.StoreSMTPSvrConfigEntry.LogonCredPassword = NotificationsPassword;
            notificationSettings.StoreSMTPSvrConfigEntry.LogonCredUsername = NotificationsUsername;
            notificationSettings.StoreSMTPSvrConfigEntry.RequireSecureSMTP = NotificationsRequireSecureSmtp;
            notificationSettings.StoreSMTPSvrConfigEntry.UseSecureSMTP = NotificationsUseSecureSmtp;
            notificationSettings.StoreSMTPSvrConfigEntry.SendPlainTextUsingHTML = NotificationsSendPlainTextUsingHTML;
            notificationSettings.StoreSMTPSvrConfigEntry.ServerName = NotificationsServer;
            notificationSettings.StoreSMTPSvrConfigEntry.ServerPort = NotificationsPort;
            notificationSettings.StoreSMTPSvrConfigEntry.SpecifyLogonCredentials = NotificationsAuthenticate;
            notificationSettings.StoreSMTPSvrConfigEntry.UnicodeSubject = NotificationsEncodeSubject;
            notificationSettings.StoreSMTPSvrConfigEntry.UseAuthentication = NotificationsAuthenticate;
            notificationSettings.StoreSMTPSvrConfigEntry.AuthenticationStatus = NotificationsAuthenticationStatus;
            notificationSettings.StoreSMTPSvrConfigEntry.Authenticated = NotificationsAuthenticated;
        }
    }
}
