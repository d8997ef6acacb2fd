/*
 * Interface telling whether a GUID names a memory provider and mapping it to a connection provider
 * GUID, with a Try form reporting success as a boolean.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IMemoryProviders
    {
        Boolean IsConntableMemoryProvider(Guid guid);

        Guid ToConnectionProviderGuid(Guid memoryGuid);

        Boolean TryGetToConnectionProviderGuid(Guid memoryGuid, out Guid toolGuid);
    }
}
