/*
 * Stores and reads back the last logon settings as named registry values through IDsRegistry.
 * Update writes every value on each call. Load substitutes defaults for missing values, so it also
 * works before any Update. The password is stored only in its encrypted form, and Load hands it
 * back still encrypted.
 */
using System;
using System.Security;
using BPAClientServices.Storage;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Remembers the last logon (mode, server, whether credentials were given, and the password
    /// encrypted) in the client's registry key so the next start can log on again.
    /// </summary>
    public class LoginCredentialsCache : ILoginCredentialsCache
    {
        private const string AuthModeName = "LoginAuthMode";
        private const string ServerName = "LoginServer";
        private const string SetDefaultName = "LoginSetDefault";
        private const string PasswordName = "LoginPassword";
        private const string SpecifyCredentialsName = "LoginSpecifyCredentials";

        private readonly IDsRegistry _registry;
        private readonly IPasswordEncryption _passwordEncryption;

        public LoginCredentialsCache(IDsRegistry registry, IPasswordEncryption passwordEncryption)
        {
            _registry = registry;
            _passwordEncryption = passwordEncryption;
        }

        public void Update(SecureString pwd, LogonType mode, string server, bool specifyCredentials, bool setDefault)
        {
            _registry.SetValue(AuthModeName, (int)mode);
            // A null server is stored as an empty string, which is also what Load returns when the
            // value is absent.
            _registry.SetValue(ServerName, server ?? string.Empty);
            // Flags are stored as 1 or 0 and read back with a non-zero test.
            _registry.SetValue(SetDefaultName, setDefault ? 1 : 0);
            _registry.SetValue(SpecifyCredentialsName, specifyCredentials ? 1 : 0);
            // The password is kept only for an automatic logon.
            if (setDefault)
                _registry.SetValue(PasswordName, _passwordEncryption.Encrypt(pwd) ?? string.Empty);
            else
                _registry.RemoveValue(PasswordName);
        }

        public void Load(out LogonType authMode, out string server, out bool setDefault, out string passwordEnc, out bool specifyCredentials)
        {
            // A missing value is read as 0 and then cast to LogonType.
            authMode = (LogonType)Convert.ToInt32(_registry.GetValueByPath(AuthModeName) ?? 0);
            server = _registry.GetValueByPath(ServerName) as string ?? string.Empty;
            setDefault = Convert.ToInt32(_registry.GetValueByPath(SetDefaultName) ?? 0) != 0;
            // Returns the encrypted text, or an empty string when no password is stored, which is
            // the case after Update runs with setDefault false.
            passwordEnc = _registry.GetValueByPath(PasswordName) as string ?? string.Empty;
            specifyCredentials = Convert.ToInt32(_registry.GetValueByPath(SpecifyCredentialsName) ?? 0) != 0;
        }
    }
}
