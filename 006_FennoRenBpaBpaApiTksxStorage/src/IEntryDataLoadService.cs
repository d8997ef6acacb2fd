using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Both loads return the entry id, its parent id and the content; the lazy form defers parsing.
    /// </summary>
    internal interface IEntryDataLoadService
    {
        (IEntryId, IEntryId, XDocument) Load(IEntryHeader loadingEntryHeader);

        (IEntryId, IEntryId, Lazy<XDocument>) LoadAsLazy(IEntryHeader loadingEntryHeader);
    }
}
