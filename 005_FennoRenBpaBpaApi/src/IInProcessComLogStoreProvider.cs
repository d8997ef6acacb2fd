/*
 * Adds no members; the distinct type marks the log store provider.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInProcessComLogStoreProvider : IInProcessComProcessComStoreProvider
    {
    }
}
