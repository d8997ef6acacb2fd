/*
 * Adds no members; the distinct type marks the configuration store provider.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInProcessComConfigStoreProvider : IInProcessComProcessComStoreProvider
    {
    }
}
