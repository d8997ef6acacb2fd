/*
 * Pairs an entry's IDs with a deferred data source. The entry is built on the first use of
 * LazyData, while each read of a lookup fetches it again.
 */
using System;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxEntryLazyDataNative : ITksxEntryLazyDataNative
    {
        private readonly Func<IBase64EncodedString> _getLookup1;
        private readonly Func<IBase64EncodedString> _getLookup2;

        public TksxEntryLazyDataNative(IWENTRYID_DOMAIN id, IWENTRYID_DOMAIN parentId, Func<ITksxEntry> getData, Func<IBase64EncodedString> lookup1 = null, Func<IBase64EncodedString> lookup2 = null)
        {
            Id = id;
            ParentId = parentId;
            LazyData = new Lazy<ITksxEntry>(getData);
            _getLookup1 = lookup1;
            _getLookup2 = lookup2;
        }

        /// <summary>
        /// These return null when no lookup function was supplied.
        /// </summary>
        public IBase64EncodedString Lookup1 => _getLookup1?.Invoke();
        public IBase64EncodedString Lookup2 => _getLookup2?.Invoke();

        public IWENTRYID_DOMAIN Id { get; }

        public IWENTRYID_DOMAIN ParentId { get; }

        public string LookupString1 { get; }

        public string LookupString2 { get; }

        public Lazy<ITksxEntry> LazyData { get; }

        public byte[] Data
        {
            // Reading Data tolerates a null entry from the data function and returns null. Setting
            // Data, or reading or writing UserData, forces creation and needs a non-null entry.
            get => LazyData?.Value?.Data;
            set => LazyData.Value.Data = value;
        }

        public uint UserData
        {
            get => LazyData.Value.UserData;
            set => LazyData.Value.UserData = value;
        }
    }
}
