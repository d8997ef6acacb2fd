using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    /// <summary>
    /// The configuration store without permission checks; SecuredConfigStore puts them in front.
    /// </summary>
    internal interface IUnsecuredConfigStore : IConfigStore
    {
    }

    /// <summary>
    /// The native "config" store. It holds the global variables, formulas and functions, so
    /// globals are supported.
    /// </summary>
    internal class UnsecuredConfigStore : NativeStore, IUnsecuredConfigStore
    {
        public UnsecuredConfigStore(IStoreMainDomain store, EntryChunksSetFactory chunksSetFactory, IEntryIdFactory entryIdFactory, ICancellationService cancellationService, IEntryIdComparer entryIdComparer)
            : base(store, chunksSetFactory, entryIdFactory, cancellationService, entryIdComparer)
        {
        }

        public bool AreGlobalsSupported => true;
    }
}
