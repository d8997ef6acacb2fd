/*
 * Builds a variable members access policy from callbacks that report type, array, persisted,
 * existing, encrypted and global flags.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Variables.Behaviours
{
  using System;

  internal delegate IVariableMembersAccessPolicy DefaultPolicyFactory(Func<VariableType> getType, Func<bool> isArray, Func<bool> isPersisted, Func<bool> isExisting, Func<bool> isEncrypted, Func<bool> isGlobal);
}
