/*
 * Declares store entry creation: three NewEntry overloads take an entry id and tool path, the
 * longer two adding a parent id, a uint and data as IEntryData or bytes; the delegate matches the
 * IEntryData form.
 */
namespace FennoRen.Bpa.BpaApi.Data
{
    using RALVANO.StrongTypes;

    interface ISpecializedStoreEntryFactory
    {
        IStoreEntry NewEntry(IWTYPESLib.IWENTRYID entryId, string toolPath);

        IStoreEntry NewEntry(IWTYPESLib.IWENTRYID entryId, IWTYPESLib.IWENTRYID parentId, uint udata, IEntryData data, string toolPath);

        IStoreEntry NewEntry(IWTYPESLib.IWENTRYID entryId, IWTYPESLib.IWENTRYID parentId, uint udata, byte[] data, string toolPath);
    }

    internal delegate IStoreEntry StoreEntryFactory(IWTYPESLib.IWENTRYID entryId, IWTYPESLib.IWENTRYID parentId, uint udata, IEntryData data, string toolPath);
}
