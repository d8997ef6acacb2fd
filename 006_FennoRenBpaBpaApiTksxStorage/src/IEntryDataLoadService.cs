/*
 * Defines loading an entry's id, parent id and XML content from its header, either at once or with
 * the content deferred until its Lazy value is first read.
 */
using System;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface IEntryDataLoadService
    {
        (IEntryId Id, IEntryId ParentId, XDocument Content) Load(IEntryHeader loadingEntryHeader);

        (IEntryId Id, IEntryId ParentId, Lazy<XDocument> Content) LoadAsLazy(IEntryHeader loadingEntryHeader);
    }
}
