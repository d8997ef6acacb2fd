/*
 * Picks one step-type info provider out of the injected sequence, either by type GUID or by
 * matching display names against a pattern. Providers are tried in the sequence's order, and the
 * first match wins.
 */
using FennoRen.Bpa.BpaApi.Internal;
using FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FennoRen.Bpa.BpaApi
{
internal class TypeInfoProviderLocator : IStepTypeInfoProviderLocator
{
    private readonly IEnumerable<IStepTypeInfoProvider> _stepTypeInfoProviders;

    public TypeInfoProviderLocator(IEnumerable<IStepTypeInfoProvider> stepTypeInfoProviders)
    {
        _stepTypeInfoProviders = stepTypeInfoProviders;
    }

    public IStepTypeInfoProvider LocateProvider(Guid stepType)
    {
        foreach (var stepTypeInfoProvider in _stepTypeInfoProviders)
        {
            // If two providers claim the same GUID, the earlier one is returned. If none claims
            // it, an ApplicationException is thrown.
            if (stepTypeInfoProvider.IsWellKnownType(stepType))
            {
                return stepTypeInfoProvider;
            }
        }

        throw new ApplicationException($"Step provider not found for type {stepType}");
    }

    public (IStepTypeInfoProvider, Guid) LocateProviderWithType(Regex displayNamePattern)
    {
        foreach (var stepTypeInfoProvider in _stepTypeInfoProviders)
        {
            foreach (var type in stepTypeInfoProvider.ListWellKnownTypes())
            {
                // Each type's display name is resolved and tested in turn. An unanchored pattern
                // succeeds on any partial match, so the first type whose name merely contains a
                // match is returned.
                if (displayNamePattern.Match(stepTypeInfoProvider.GetDisplayName(type)).Success)
                {
                    return (stepTypeInfoProvider, type);
                }
            }
        }

        throw new ApplicationException($"Provider not found found for pattern: {displayNamePattern}");
    }

}
}
