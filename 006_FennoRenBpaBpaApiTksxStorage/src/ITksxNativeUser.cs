using System;
using FennoRen.Bpa.BpaApi.EventProviders;
using FennoRen.Bpa.BpaApi.Providers.SessionProvider;
using FennoRen.Bpa.BpaApi.TksxStorage;

namespace FennoRen.Bpa.BpaApi
{
    internal interface ITksxNativeUser : global::FennoRen.Bpa.BpaApi.INativeUser
    {
        string Name { get; set; }
        string Domain { get; set; }
        string Password { get; set; }
        string EmailAddress { get; set; }
        DateTime? LastLoggedIn { get; set; }
        bool IsSystemAdministrator { get; set; }
        bool IsSecurityAdministrator { get; set; }
        bool IsServerAdministrator { get; set; }
        bool IsToolAdministrator { get; set; }
        bool IsRepositoryAdministrator { get; set; }
        bool IsVariableAdministrator { get; set; }
        bool IsFormulaAdministrator { get; set; }
        bool IsFunctionAdministrator { get; set; }
        bool IsTaskAdministrator { get; set; }
        bool Reserved2 { get; set; }
        bool Reserved3 { get; set; }
        bool HiddenUser { get; set; }
        bool DisableAccount { get; set; }
        UserAuthenticationTypeEnum UserAuthenticationType { get; set; }
        uint Reserved { get; set; }
        bool IsDefaultAdministratorAccount { get; set; }
        string DisplayName { get; }
    }
}
