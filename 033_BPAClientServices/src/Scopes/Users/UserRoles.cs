/*
 * Administrator roles as sequential values 0 to 9, unlike the bit-flag UserRole in the Model
 * namespace. The two enums also differ in order, and this one adds DefaultAdministratorAccount, so
 * values cannot be cast between them. For example, TaskAdministrator is 8 here but 0x10 in
 * UserRole, so matching must go by name or Description.
 */
using FennoRen.Bpa.BpaApi;
using System.ComponentModel;
using System.Windows.Controls;

namespace BPAClientServices.Scopes.Users
{
    public enum UserRoles
    {
        [Description("IsSystemAdministrator")]
        SystemAdministrator,
        [Description("IsSecurityAdministrator")]
        SecurityAdministrator,
        [Description("IsServerAdministrator")]
        ServerAdministrator,
        [Description("IsToolAdministrator")]
        ToolAdministrator,
        [Description("IsRepositoryAdministrator")]
        RepositoryAdministrator,
        [Description("IsVariableAdministrator")]
        VariableAdministrator,
        [Description("IsFormulaAdministrator")]
        FormulaAdministrator,
        [Description("IsFunctionAdministrator")]
        FunctionAdministrator,
        [Description("IsTaskAdministrator")]
        TaskAdministrator,
        [Description("IsDefaultAdministratorAccount")]
        DefaultAdministratorAccount
    }
}
