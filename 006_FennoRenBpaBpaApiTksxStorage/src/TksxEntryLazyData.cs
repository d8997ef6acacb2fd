/*
 * Wraps an entry header as read-only entry data. The ids are parsed and the lookup values read
 * from the header on every property access. The content comes from the supplied delegate, which
 * runs once on the first read of Content.Value and is cached after that.
 */
using System;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Domain.ModularizedTksxFile;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxEntryLazyData : ITksxEntryLazyData
    {
        private readonly IEntryHeader _header;
        private readonly IEntryIdPrettyFormatter _entryIdFormatter;

        public TksxEntryLazyData(IEntryHeader header, Func<XDocument> getContent, IEntryIdPrettyFormatter entryIdFormatter)
        {
            _header = header;
            _entryIdFormatter = entryIdFormatter;
            // The delegate is not invoked here, so a failure inside it surfaces only when
            // Content.Value is read.
            Content = new Lazy<XDocument>(getContent);
        }

        public IEntryId Id => _entryIdFormatter.Parse(_header.Id()) ;
        public IEntryId ParentId => _entryIdFormatter.Parse(_header.Parent.Id());
        public IBase64EncodedString Lookup1 => _header.Lookup1();
        public IBase64EncodedString Lookup2 => _header.Lookup2();
        public Lazy<XDocument> Content { get; }
    }
}
