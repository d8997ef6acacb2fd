/*
 * Finds the registered provider that owns a given GUID and runs a caller-supplied job on it,
 * falling back to a default when nothing matches. Both methods search the same way: general
 * providers first, then event providers, then memory providers, stopping at the first hit. Filter
 * plugins are not searched. The two methods differ only in the interface type passed to the job.
 */
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Data
{
    internal class ProviderLookup : IProviderLookup
    {
        private readonly IActionProvidersEnumerator _actionProvidersEnumerator;

        public ProviderLookup(IActionProvidersEnumerator actionProvidersEnumerator)
        {
            _actionProvidersEnumerator = actionProvidersEnumerator;
        }

        public T DoGlobalGuidJob<T>(Guid anyGuid, Func<IProviderInfoBaseGlobal, T> job, Func<T> getDefaultValue)
        {
            // General providers match on Global, Config or Runtime, while event and memory
            // providers match only on Global or Config. Each call re-reads the registry through
            // the enumerator. Because unset CLSIDs are Guid.Empty, passing Guid.Empty matches the
            // first general provider that lacks any of those three values.
            var matching = _actionProvidersEnumerator.GetProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid || p.Runtime == anyGuid);
            if (matching != null)
                return job(matching);

            var eventMatching = _actionProvidersEnumerator.GetEventProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid);
            if (eventMatching != null)
                return job(eventMatching);

            var memoryMatching = _actionProvidersEnumerator.GetMemoryProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid);
            if (memoryMatching != null)
                return job(memoryMatching);

            // The default factory is invoked only when all three searches fail.
            return getDefaultValue();
        }

        public T DoConfigGuidJob<T>(Guid anyGuid, Func<IProviderInfoBase, T> job, Func<T> getDefaultValue)
        {
            var matching = _actionProvidersEnumerator.GetProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid || p.Runtime == anyGuid);
            if (matching != null)
                return job(matching);

            var eventMatching = _actionProvidersEnumerator.GetEventProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid);
            if (eventMatching != null)
                return job(eventMatching);

            var memoryMatching = _actionProvidersEnumerator.GetMemoryProviders().FirstOrDefault(p => p.Global == anyGuid || p.Config == anyGuid);
            if (memoryMatching != null)
                return job(memoryMatching);

            return getDefaultValue();
        }
    }
}
