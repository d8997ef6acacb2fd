/*
 * Resolves an entry header to its parsed id, its parent's parsed id and its stored content.
 * Content is found by following the header's file id to a file header, loading that inner file's
 * XML through the content store, picking the "entry" child whose id equals the header id, and
 * wrapping that entry's "chunksSet" child in a new document. Load does this at once. LoadAsLazy
 * parses both ids at once but defers the file read until the returned Lazy is first read. A header
 * without a file id yields an empty XDocument with no root.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Domain.ModularizedTksxFile;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class  EntryDataLoadService : IEntryDataLoadService
    {
        private readonly IEntryContentStore _entryContentStore;
        private readonly ITksxHeaders _tksxHeaders;
        private readonly IEntryIdPrettyFormatter _entryIdFormatter;

        public EntryDataLoadService(IEntryContentStore entryContentStore, ITksxHeaders tksxHeaders, IEntryIdPrettyFormatter entryIdFormatter)
        {
            _entryContentStore = entryContentStore;
            _tksxHeaders = tksxHeaders;
            _entryIdFormatter = entryIdFormatter;
        }

        /// <summary>
        /// Both ids are parsed on every call, whether or not the header has a file id and any
        /// content is read.
        /// </summary>
        public (IEntryId Id, IEntryId ParentId, XDocument Content) Load(IEntryHeader loadingEntryHeader)
        {
            var content = new XDocument();
            if (loadingEntryHeader.HasFileId())
            {
                var fileId = loadingEntryHeader.FileId();
                var fileHeader = _tksxHeaders.GetFileHeaderById(fileId);
                var fileXElement = _entryContentStore.Load(fileHeader);

                var loadingEntryHeaderId = loadingEntryHeader.Id().ToString();

                // First throws InvalidOperationException when the loaded file holds no "entry"
                // element with this id, so the header's file id and the file's content must agree.
                var entryXElement = fileXElement.Elements("entry")
                    .Where(e => e.Id() == loadingEntryHeaderId).First();

                // The chunksSet element already has a parent, so adding it to the new document
                // copies it and leaves the loaded file tree unchanged.
                content = new XDocument(entryXElement.Element("chunksSet"));
            }

            return (_entryIdFormatter.Parse(loadingEntryHeader.Id()), _entryIdFormatter.Parse(loadingEntryHeader.Parent.Id()), content);
        }


        /// <summary>
        /// Same lookup as Load, but the file work runs inside the Lazy factory, at most once per
        /// returned tuple; later reads of Content.Value return the cached document. The header is
        /// captured by the closure and is read only when the value is requested.
        /// </summary>
        public (IEntryId Id, IEntryId ParentId, Lazy<XDocument> Content) LoadAsLazy(IEntryHeader loadingEntryHeader)
        {
            return (_entryIdFormatter.Parse(loadingEntryHeader.Id()), _entryIdFormatter.Parse(loadingEntryHeader.Parent.Id()), new Lazy<XDocument>(() =>
            {
                var content = new XDocument();
                if (loadingEntryHeader.HasFileId())
                {
                    var fileId = loadingEntryHeader.FileId();
                    var fileHeader = _tksxHeaders.GetFileHeaderById(fileId);
                    var fileXElement = _entryContentStore.Load(fileHeader);

                    var loadingEntryHeaderId = loadingEntryHeader.Id().ToString();

                    var entryXElement = fileXElement.Elements("entry")
                        .Where(e =>  e.Id() == loadingEntryHeaderId).First();

                    content = new XDocument(entryXElement.Element("chunksSet"));
                }

                return content;
            }));
        }

    }
}
