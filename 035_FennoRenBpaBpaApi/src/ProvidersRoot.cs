/*
 * Lists the event, action and memory providers by enumerating subkeys of a fixed registry path and
 * turning each GUID name into a step type through the injected factory. Each list is built at most
 * once, on first access, through a Lazy. Condition providers come from the well-known Decision
 * type rather than the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
internal class ProvidersRoot : IProvidersRoot
{
    private readonly ISystemRegistry32 _systemRegistry32;
    private readonly Func<Guid, IStepType> _stepTypeFromTypeFactory;
    private readonly IWellKnownStepTypes _wellKnownStepTypes;
    private Lazy<IReadOnlyList<IStepType>> eventProviders;
    private Lazy<IReadOnlyList<IStepType>> actionProviders;
    private Lazy<IReadOnlyList<IProvider>> memoryProviders;

    public ProvidersRoot(ISystemRegistry32 systemRegistry32, Func<Guid,IStepType> stepTypeFromTypeFactory, IWellKnownStepTypes wellKnownStepTypes)
    {
        _systemRegistry32 = systemRegistry32;
        _stepTypeFromTypeFactory = stepTypeFromTypeFactory;
        _wellKnownStepTypes = wellKnownStepTypes;

        // ToList runs the deferred query inside the Lazy, so the registry read and the factory
        // calls happen only once per list.
        eventProviders = new Lazy<IReadOnlyList<IStepType>>(() => GetProviders<IStepType>(@"EventProviders", StepTypeWellKnownFromGuid).ToList());
        actionProviders = new Lazy<IReadOnlyList<IStepType>>(() => GetProviders<IStepType>(@"Providers", StepTypeWellKnownFromGuid).ToList());
        // The list holds step types but is stored as a list of IProvider, which IReadOnlyList
        // covariance allows.
        memoryProviders = new Lazy<IReadOnlyList<IProvider>>(() => GetProviders<IStepType>(@"MemoryProviders", StepTypeWellKnownFromGuid).ToList());
    }

    public IEnumerable<IStepType> EventProviders => eventProviders.Value;
    public IEnumerable<IStepType> ActionProviders => actionProviders.Value;
    public IEnumerable<IProvider> MemoryProviders => memoryProviders.Value;
    public IEnumerable<IStepType> ConditionProviders => new[] {_wellKnownStepTypes.Decision};
    /// <summary>
    /// Reading this forces all three lazy lists to load; the order is action, event, memory, then
    /// condition.
    /// </summary>
    public IEnumerable<IProvider> AllProviders => ActionProviders.Concat(EventProviders).Concat(MemoryProviders).Concat(ConditionProviders);

    private IEnumerable<T> GetProviders<T>(string providerKey, Func<Guid,T> objectFactory) where T : class, IProvider
    {
        var tcRoot = @"SOFTWARE\Allador Software\TaskCentre";

        // The single-element array means this yields just the subkey names of the one provider
        // key.
        var subKeyNames = new[] {providerKey}.SelectMany((string subKey) => _systemRegistry32.GetSubKeyNames(tcRoot + @"\" + subKey));

        var stepTypes = subKeyNames.Select((stepTypeGuidAsString) =>
        {
            if (Guid.TryParse(stepTypeGuidAsString, out var stepTypeGuid))
            {
                var entry = objectFactory(stepTypeGuid);
                // An entry is dropped if all five CLSIDs are empty. For example, an entry with
                // only RuntimeClsId set is kept.
                if (entry.ConfigClsId == Guid.Empty &&
                    entry.GlobalClsId == Guid.Empty &&
                    entry.RedirectedClsId == Guid.Empty &&
                    entry.RuntimeClsId == Guid.Empty &&
                    entry.UserClsId == Guid.Empty)
                {
                    return null;
                }

                // An entry with a redirected CLSID is also dropped, even when other CLSIDs are
                // set.
                if (entry.RedirectedClsId == Guid.Empty)
                {
                    return entry;
                }
            }

            // Names that are not GUIDs land here and are removed by the Where below.
            return null;
        }).Where((e)=>e!=null);

        return stepTypes;
    }

    public IStepType StepTypeWellKnownFromGuid(Guid type)
    {
        return _stepTypeFromTypeFactory(type);
    }

}
}
