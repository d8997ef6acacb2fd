/*
 * Interface giving read-only access to an IStoreMain COM store object.
 */
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IInProcessComProcessComStoreProvider
    {
        IStoreMain Store { get; }
    }
}
