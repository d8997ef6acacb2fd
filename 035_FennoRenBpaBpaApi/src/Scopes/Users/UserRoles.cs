/*
 * Lists the user roles, each tagged with a Description attribute that holds a flag-style name for
 * the role. The members take the default values 0 through 9 in declaration order, so inserting or
 * reordering members changes their numeric values.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Users
{
  using System.ComponentModel;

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


    /// <summary>
    /// The last member, value 9, names an account rather than an administrator area.
    /// </summary>
    [Description("IsDefaultAdministratorAccount")]
    DefaultAdministratorAccount
  }
}
