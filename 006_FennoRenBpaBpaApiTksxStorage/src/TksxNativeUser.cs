/*
 * Presents a fixed native user account whose getters return constants. They describe an
 * administrator with every administrator flag true, an empty domain, password and email, internal
 * authentication, and an enabled, visible default administrator account. Every setter discards its
 * value.
 */
using FennoRen.Bpa.BpaApi.EventProviders;
using FennoRen.Bpa.BpaApi.Providers.SessionProvider;
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal partial class TksxNativeUser : ITksxNativeUser
    {
        /// <summary>
        /// Assignments are ignored, so a written name is never read back; DisplayName always
        /// mirrors this constant.
        /// </summary>
        public string Name { get => "Administrator"; set { } }
        public string Domain { get => ""; set { } }
        public string Password { get => ""; set { } }
        public string EmailAddress { get => ""; set { } }
        /// <summary>
        /// Reports the current local time on each read rather than a stored login moment.
        /// </summary>
        public DateTime? LastLoggedIn { get => DateTime.Now; set { } }
        public bool IsSystemAdministrator { get => true; set { } }
        public bool IsSecurityAdministrator { get => true; set { } }
        public bool IsServerAdministrator { get => true; set { } }
        public bool IsToolAdministrator { get => true; set { } }
        public bool IsRepositoryAdministrator { get => true; set { } }
        public bool IsVariableAdministrator { get => true; set { } }
        public bool IsFormulaAdministrator { get => true; set { } }
        public bool IsFunctionAdministrator { get => true; set { } }
        public bool IsTaskAdministrator { get => true; set { } }
        /// <summary>
        /// The reserved flags, hidden and disabled flags are constant false, so the account always
        /// appears visible and enabled.
        /// </summary>
        public bool Reserved2 { get => false; set { } }
        public bool Reserved3 { get => false; set { } }
        public bool HiddenUser { get => false; set { } }
        public bool DisableAccount { get => false; set { } }
        public UserAuthenticationTypeEnum UserAuthenticationType { get => UserAuthenticationTypeEnum.AT_INTERNAL; set { } }
        /// <summary>
        /// Always zero, whatever is assigned.
        /// </summary>
        public uint Reserved { get => 0; set { } }
        public bool IsDefaultAdministratorAccount { get => true; set { } }
        public string DisplayName => Name;
    }
}
