/*
 * Defines three entry views. The first is a basic entry with native ids, mutable data bytes and
 * user data. The second is a native variant that adds lazily loaded entry data and two Base64
 * lookups. The third uses IEntryId ids, has the same lookups and holds lazily loaded XML content.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface ITksxEntry
    {
        IWENTRYID_DOMAIN Id { get; }
        IWENTRYID_DOMAIN ParentId { get; }

        byte[] Data { get; set; }

        uint UserData { get; set; }
    }

    internal interface ITksxEntryLazyDataNative : ITksxEntry
    {
        Lazy<ITksxEntry> LazyData { get; }

        IBase64EncodedString Lookup1 { get; }

        IBase64EncodedString Lookup2 { get; }
    }

    internal interface ITksxEntryLazyData
    {
        IEntryId Id { get; }

        IEntryId ParentId { get; }

        IBase64EncodedString Lookup1 { get; }

        IBase64EncodedString Lookup2 { get; }

        Lazy<XDocument> Content { get; }
    }
}
