/*
 * Adds no members; the distinct type marks the repository store provider.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInProcessComRepositoryStoreProvider : IInProcessComProcessComStoreProvider
    {
    }
}
