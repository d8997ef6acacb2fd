/*
 * Finds the step type info provider for a step type Guid. It can also return a provider together
 * with the matching type when given a regex over display names.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract
{
  using System;
  using System.Text.RegularExpressions;

  internal interface IStepTypeInfoProviderLocator
  {
    IStepTypeInfoProvider LocateProvider(Guid stepType);


    (IStepTypeInfoProvider provider, Guid stepType) LocateProviderWithType(Regex dispalyNameMatch);
  }
}
