/*
 * Interface returning an activated tool object for a provider class GUID.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IToolObjectFactoryProvider
    {
        ToolActivatedObject GetObject(Guid inProviderGlobalClassGuid);
    }
}
