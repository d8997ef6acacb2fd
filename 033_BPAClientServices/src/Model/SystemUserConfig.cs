/*
 * Edits a server user through its native user object: each property setter writes straight into it
 * and raises its own change plus HasChanged. Change tracking compares a snapshot string, taken at
 * construction and after each successful save, with a fresh one, and also treats a typed password
 * as a change. Both OK and the closing prompt run Save, which validates, encrypts a password for
 * server-authenticated users, rewrites the allowed script objects and calls Store on the user.
 * Dialogs and closing are reached through delegates the view assigns. SystemUserCOMObjects edits
 * whichever allowed collection it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using IWTYPESLib;
using Microsoft.Win32;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Editor model of one user: names, authentication, administrator roles, password and the
    /// script objects the user may create. OK validates and stores the user.
    /// </summary>
    public sealed class SystemUserConfig : INotifyPropertyChanged
    {
        private readonly SystemUser _user;
        private readonly IPasswordEncryption _passwordEncryption;
        /// <summary>
        /// Taken once in the constructor; every field setter writes to it directly, so edits are
        /// already on the native user before Save stores it.
        /// </summary>
        private readonly INativeUser _native;
        /// <summary>
        /// Snapshot from CalculateState; HasChanged compares it with the current state.
        /// </summary>
        private string _state;
        /// <summary>
        /// Passwords stay here until Save and are not part of the snapshot.
        /// </summary>
        private SecureString _password;
        private SecureString _confirmPassword;

        public SystemUserConfig(SystemUser user, IBpaSession session, IPasswordEncryption passwordEncryption)
        {
            _user = user;
            _passwordEncryption = passwordEncryption;
            _native = user.User.NativeUser;
            // Each allowed object becomes a ScriptObject; a null ScriptObjects or AllowedObjects
            // gives an empty list.
            AllowedScriptObjects = new ObservableCollection<ScriptObject>(
                user.User.ScriptObjects?.AllowedObjects?.Select(o => new ScriptObject(o.Clsid, o.ProgID, o.Description)) ??
                Enumerable.Empty<ScriptObject>());
            // Close runs only when Save succeeds, so a failed check keeps the dialog open with its
            // message.
            CmdOK = new RelayCommand<object>(_ =>
            {
                if (Save())
                    Close?.Invoke();
            });
            CmdClose = new RelayCommand<object>(_ => Close?.Invoke());
            CmdClosing = new RelayCommand<CancelEventArgs>(CommandClosing);
            CmdClosed = new RelayCommand<object>(_ => OnClosed?.Invoke(this, EventArgs.Empty));
            CmdAddScriptObject = new RelayCommand<object>(_ => AddScriptObjectClick?.Invoke(this, EventArgs.Empty));
            // A null result, or no browse delegate, leaves the names as they are; otherwise Domain
            // and UserName are both set.
            CmdBrowseWindowsUser = new RelayCommand<object>(_ =>
            {
                var winUser = BrowseWindowsUser?.Invoke();
                if (winUser == null)
                    return;
                Domain = winUser.Domain;
                UserName = winUser.Name;
            });
            // Taken after AllowedScriptObjects is filled, because the snapshot includes their
            // class ids.
            _state = CalculateState();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler OnSaved;
        public event EventHandler OnClosed;
        public event EventHandler AddScriptObjectClick;

        public Action Close { get; set; }
        public Func<string, string, MessageBoxImage, MessageBoxResult> ShowMessage { get; set; }
        public Func<IAPUserConfig2, int, bool> ShowUserConfig { get; set; }
        public Func<WindowsUser> BrowseWindowsUser { get; set; }
        public Func<OnChangedCancelResult> OnCancelChanged { get; set; }

        public ICommand CmdOK { get; }
        public ICommand CmdClose { get; }
        public ICommand CmdClosing { get; }
        public ICommand CmdClosed { get; }
        public ICommand CmdAddScriptObject { get; }
        public ICommand CmdBrowseWindowsUser { get; }

        public bool IsNew => _user.NewItem;

        public string Title => IsNew ? "New User" : "User Properties";

        /// <summary>
        /// Shown in the password boxes of an existing user in place of the stored password.
        /// </summary>
        public string PasswordPlaceholder => IsNew ? string.Empty : "********";

        public string DisplayName => string.IsNullOrEmpty(Domain) || IsBPAAuth ? UserName : Domain + "\\" + UserName;

        public string UserName
        {
            get => _native.Name;
            // Raises UserName and then DisplayName, because the shown name is built from both;
            // each Changed call also raises HasChanged.
            set { _native.Name = value; Changed(); Changed(nameof(DisplayName)); }
        }

        public string Domain
        {
            get => _native.Domain;
            set { _native.Domain = value; Changed(); Changed(nameof(DisplayName)); }
        }

        public string EmailAddress
        {
            get => _native.EmailAddress;
            set { _native.EmailAddress = value; Changed(); }
        }

        public bool IsWindowsAuth
        {
            get => _native.UserAuthenticationType == UserAuthenticationTypeEnum.UAT_WINDOWS;
            set
            {
                // False selects the other type, so IsWindowsAuth and IsBPAAuth are always
                // opposite; IsBPAAuth has no field of its own and is announced here.
                _native.UserAuthenticationType = value ? UserAuthenticationTypeEnum.UAT_WINDOWS : UserAuthenticationTypeEnum.UAT_TASKCENTRE;
                Changed();
                Changed(nameof(IsBPAAuth));
            }
        }

        public bool IsBPAAuth
        {
            get => !IsWindowsAuth;
            set => IsWindowsAuth = !value;
        }

        public bool DisableAccount
        {
            get => _native.DisableAccount;
            set { _native.DisableAccount = value; Changed(); }
        }

        /// <summary>
        /// Each role flag reads and writes the native user directly and is part of the state
        /// snapshot.
        /// </summary>
        public bool IsSystemAdministrator { get => _native.IsSystemAdministrator; set { _native.IsSystemAdministrator = value; Changed(); } }
        public bool IsSecurityAdministrator { get => _native.IsSecurityAdministrator; set { _native.IsSecurityAdministrator = value; Changed(); } }
        public bool IsServerAdministrator { get => _native.IsServerAdministrator; set { _native.IsServerAdministrator = value; Changed(); } }
        public bool IsToolAdministrator { get => _native.IsToolAdministrator; set { _native.IsToolAdministrator = value; Changed(); } }
        public bool IsRepositoryAdministrator { get => _native.IsRepositoryAdministrator; set { _native.IsRepositoryAdministrator = value; Changed(); } }
        public bool IsVariableAdministrator { get => _native.IsVariableAdministrator; set { _native.IsVariableAdministrator = value; Changed(); } }
        public bool IsFormulaAdministrator { get => _native.IsFormulaAdministrator; set { _native.IsFormulaAdministrator = value; Changed(); } }
        public bool IsFunctionAdministrator { get => _native.IsFunctionAdministrator; set { _native.IsFunctionAdministrator = value; Changed(); } }
        public bool IsTaskAdministrator { get => _native.IsTaskAdministrator; set { _native.IsTaskAdministrator = value; Changed(); } }

        public SecureString Password
        {
            get => _password;
            set { _password = value; Changed(); }
        }

        public SecureString ConfirmPassword
        {
            get => _confirmPassword;
            set { _confirmPassword = value; Changed(); }
        }

        public ObservableCollection<ScriptObject> AllowedScriptObjects { get; }

        /// <summary>
        /// True when any snapshot field differs or a non-empty password is typed; &amp;&amp; binds
        /// tighter than ||, so the password test is one side of the OR.
        /// </summary>
        public bool HasChanged => _state != CalculateState() || _password != null && _password.Length > 0;

        /// <summary>
        /// The COM objects registered on this machine (ProgID with a class id), for the script
        /// objects dialog.
        /// </summary>
        public IEnumerable<ScriptObject> GetScriptObjects()
        {
            // Reads HKEY_CLASSES_ROOT. Names that contain a dot but do not start with one are
            // taken as ProgIDs. Only those whose CLSID subkey default value parses as a Guid are
            // kept.
            var result = new List<ScriptObject>();
            using (var root = Registry.ClassesRoot)
            {
                foreach (var progId in root.GetSubKeyNames().Where(n => !n.StartsWith(".") && n.Contains(".")))
                {
                    using (var key = root.OpenSubKey(progId + "\\CLSID"))
                    {
                        if (key?.GetValue(null) is string clsid && Guid.TryParse(clsid, out var guid))
                        {
                            // The description is the ProgID key's default value, or the ProgID
                            // itself when that value is missing.
                            using (var progKey = root.OpenSubKey(progId))
                                result.Add(new ScriptObject(guid, progId, progKey?.GetValue(null) as string ?? progId));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the input and stores the user; false when a check failed (the message was shown).
        /// </summary>
        public bool Save()
        {
            // Only the first error is shown; the rest are not reported.
            var errors = Validate();
            if (errors.Count > 0)
            {
                ShowMessage?.Invoke(errors[0], Title, MessageBoxImage.Warning);
                return false;
            }
            try
            {
                // No password is written for Windows-authenticated users, and empty boxes keep the
                // stored one.
                if (IsBPAAuth && _password != null && _password.Length > 0)
                    _native.Password = _passwordEncryption.Encrypt(_password);
                var allowed = _user.User.ScriptObjects?.AllowedObjects;
                if (allowed != null)
                {
                    // The server list is cleared and rebuilt from the editor's list, so removals
                    // made in the dialog take effect; when AllowedObjects is null, the editor's
                    // list is not stored.
                    allowed.Clear();
                    foreach (var o in AllowedScriptObjects)
                    {
                        var entry = allowed.New();
                        entry.Clsid = o.Clsid;
                        entry.ProgID = o.ProgId;
                        entry.Description = o.Description;
                        allowed.Add(entry);
                    }
                }
                // Store adds a new user or updates an existing one, then refreshes its container.
                // An exception from any step in this block is shown and the dialog stays open.
                _user.Store();
            }
            catch (Exception ex)
            {
                ShowMessage?.Invoke(ex.Message, Title, MessageBoxImage.Warning);
                return false;
            }
            // Cleared only after a successful store, so HasChanged becomes false and a second OK
            // does not encrypt the password again.
            _password = null;
            _confirmPassword = null;
            _state = CalculateState();
            OnSaved?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Problems with the input, in the order they are reported.
        /// </summary>
        public IList<string> Validate()
        {
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(UserName))
                errors.Add("A user name must be provided.");
            // Password checks run for server authentication when the user is new or a password was
            // typed; an existing user with empty boxes keeps the stored password.
            if (IsBPAAuth && (IsNew || _password != null && _password.Length > 0))
            {
                // With no OEM service the minimum is 0, so any length passes. Example: a minimum
                // of 8 and a 6-character password add the length error.
                var min = OemService.Instance?.MinimumPasswordLength ?? 0;
                // ToPlain returns empty for null, so untyped boxes compare as equal.
                var password = ToPlain(_password);
                if (password.Length < min)
                    errors.Add($"Password must be at least {min} characters long");
                if (password != ToPlain(_confirmPassword))
                    errors.Add("The password does not match the confirmed password");
            }
            return errors;
        }

        private void CommandClosing(CancelEventArgs args)
        {
            // With no changes, or no prompt delegate set, the window closes without asking.
            if (!HasChanged || OnCancelChanged == null)
                return;
            // Choosing Save cancels the close only if saving fails, and Cancel keeps the window
            // open; any other answer lets it close without saving.
            switch (OnCancelChanged())
            {
                case OnChangedCancelResult.Save:
                    args.Cancel = !Save();
                    break;
                case OnChangedCancelResult.Cancel:
                    args.Cancel = true;
                    break;
            }
        }

        private string CalculateState()
        {
            // Booleans join as True or False. The script objects contribute only their class ids,
            // in list order, so reordering them counts as a change but a different description
            // does not.
            return string.Join("\u0001", UserName, Domain, EmailAddress, IsWindowsAuth, DisableAccount, IsSystemAdministrator,
                IsSecurityAdministrator, IsServerAdministrator, IsToolAdministrator, IsRepositoryAdministrator,
                IsVariableAdministrator, IsFormulaAdministrator, IsFunctionAdministrator, IsTaskAdministrator,
                string.Join(",", AllowedScriptObjects.Select(o => o.Clsid)));
        }

        private static string ToPlain(SecureString value)
        {
            if (value == null)
                return string.Empty;
            // Copies the text into an unmanaged BSTR to read it; the finally block zeroes and
            // frees that copy even if the conversion throws.
            var ptr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        /// <summary>
        /// Every setter passes through here, so bound views re-read HasChanged after each edit; the
        /// name check avoids raising HasChanged twice.
        /// </summary>
        private void Changed([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            if (name != nameof(HasChanged))
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasChanged)));
        }
    }

    /// <summary>
    /// The script objects dialog of a user: the objects the user may create and the objects
    /// registered on this machine to pick from.
    /// </summary>
    public class SystemUserCOMObjects : INotifyPropertyChanged
    {
        private readonly Func<IEnumerable<ScriptObject>> _getScriptObjects;
        private IList<ScriptObject> _available;

        public SystemUserCOMObjects(ObservableCollection<ScriptObject> allowed, Func<IEnumerable<ScriptObject>> getScriptObjects)
        {
            Allowed = allowed;
            _getScriptObjects = getScriptObjects;
            CmdAdd = new RelayCommand<ScriptObject>(o =>
            {
                // Adds only when no allowed object has the same class id, so an object cannot be
                // listed twice.
                if (o != null && Allowed.All(a => a.Clsid != o.Clsid))
                    Allowed.Add(o);
            });
            CmdRemove = new RelayCommand<ScriptObject>(o =>
            {
                if (o != null)
                    Allowed.Remove(o);
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<ScriptObject> Allowed { get; }

        /// <summary>
        /// The registry is read on first access only and the result is cached sorted by ProgID, so
        /// later registry changes are not seen.
        /// </summary>
        public IList<ScriptObject> Available => _available ?? (_available = _getScriptObjects().OrderBy(o => o.ProgId).ToList());

        public ICommand CmdAdd { get; }

        public ICommand CmdRemove { get; }

        /// <summary>
        /// Unlike the other commands this one is settable, so the owner supplies the close action.
        /// </summary>
        public ICommand CmdClose { get; set; }
    }
}
