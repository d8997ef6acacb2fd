/*
 * Checks whether accessing a variable's default value, or its value, is allowed; each check
 * returns a policy result.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
  using System.ComponentModel.Composition;

  internal interface IDefaultDatafilePolicy
  {
    IPolicyBooleanResult IsAccessingDefaultValueAllowed();


    IPolicyBooleanResult IsAccessingValueAllowed();
  }
}
