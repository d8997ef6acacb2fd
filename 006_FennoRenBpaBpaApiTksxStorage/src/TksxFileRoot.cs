/*
 * Front object for one stored file of config-store entries. Listing and existence checks read the
 * header tree through the traversal strategies, while writing, deleting and sequence ids are
 * handed to dedicated services. Listings are deferred LINQ queries that wrap each header element
 * in lazy entry data; that entry data loads its content through the load service only when first
 * read. Flush does nothing but raise its three events in a fixed order, and Close only flushes, so
 * no file access happens in this class itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Domain.ModularizedTksxFile;
using FennoRen.Bpa.BpaApi.Interfaces.ModularizedTksxFile;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class TksxFileRoot : ITksxFileRoot, ITksxFile
    {
        private readonly ITksxHeaders _tksxHeaders;
        private readonly IDepthFirstEntriesTraversalStrategy _depthFirstTraversalStrategy;
        private readonly IBreadthFirstEntriesTraversalStrategy _breadthFirstEntriesTraversalStrategy;
        private readonly ITksxFileWritingService _writingService;
        private readonly IEntryDataLoadService _entryDataLoadService;
        private readonly IEntrySequenceStore _entrySequenceStore;
        private readonly TksxEntryLazyDataFactory _tksxEntryLazyDataFactory;
        private readonly ISpecializedEntryHeaderFactory _entryHeaderFactory;

        public event Action OnBeforePhysicalFileTouching; 
        public event Action OnAfterPhysicalFileTouching;
        public event Action OnFlush;

        public TksxFileRoot(ITksxHeaders tksxHeaders,
            IDepthFirstEntriesTraversalStrategy depthFirstTraversalStrategy,
            IBreadthFirstEntriesTraversalStrategy breadthFirstTraversalStrategy,
            ITksxFileWritingService writingService,
            IEntryDataLoadService entryDataLoadService,
            IEntrySequenceStore entrySequenceStore,
            TksxEntryLazyDataFactory tksxEntryLazyDataFactory,
            ISpecializedEntryHeaderFactory entryHeaderFactor)
        {
            _tksxHeaders = tksxHeaders;
            _depthFirstTraversalStrategy = depthFirstTraversalStrategy;
            _breadthFirstEntriesTraversalStrategy = breadthFirstTraversalStrategy;
            _writingService = writingService;
            _entryDataLoadService = entryDataLoadService;
            _entrySequenceStore = entrySequenceStore;
            _tksxEntryLazyDataFactory = tksxEntryLazyDataFactory;
            _entryHeaderFactory = entryHeaderFactor;
        }

        /// <summary>
        /// Walks the whole config-store tree depth first and leaves out headers whose parent has no
        /// id. Nothing is traversed until the result is enumerated, and each enumeration walks the
        /// tree again.
        /// </summary>
        public IEnumerable<ITksxEntryLazyData> AllConfigStoreEntries()
        {
            var configStoreRoot = _tksxHeaders.GetConfigStoreRoot();

            return _depthFirstTraversalStrategy.ListAll(configStoreRoot)
                .Select(e => _entryHeaderFactory.NewEntryHeader(e))
                .Where(entryHeader => entryHeader.Parent.HasId())
                .Select(entryHeader =>
                {
                    // The delegate calls LoadAsLazy and reads its Value at once. The file read is
                    // deferred by the Lazy inside the entry data, which runs this delegate only
                    // when Content.Value is read.
                    var tksxHeaderData = _tksxEntryLazyDataFactory(entryHeader, () => _entryDataLoadService.LoadAsLazy(entryHeader).Content.Value);
                    return tksxHeaderData;
                });
        }

        /// <summary>
        /// Lists the children that the breadth-first strategy returns for the header with the given
        /// id, with no parent-id filter. The header lookup and the strategy call happen at once,
        /// while each child is wrapped only as the result is enumerated.
        /// </summary>
        public IEnumerable<ITksxEntryLazyData> ListByParent(IEntryId parentId)
        {
            var entryHeaderRoot = _tksxHeaders.GetRawConfigStoreEntryHeaderByIdOrDefault(parentId);

            var children = _breadthFirstEntriesTraversalStrategy.ListAllChildren(entryHeaderRoot);

            return children.Select(entryHeaderElement =>
            {
                var entryHeader = _entryHeaderFactory.NewEntryHeader(entryHeaderElement);
                var tksxHeaderData = _tksxEntryLazyDataFactory(entryHeader, () => _entryDataLoadService.LoadAsLazy(entryHeader).Content.Value);
                return tksxHeaderData;
            });
        }

        /// <summary>
        /// Depth-first listing below the given entry that returns an empty sequence when no header
        /// has that id. It applies the same parent-id filter as AllConfigStoreEntries.
        /// </summary>
        public IEnumerable<ITksxEntryLazyData> ListByAncestor(IEntryId parentId)
        {
            var entryHeaderRoot = _tksxHeaders.GetRawConfigStoreEntryHeaderByIdOrDefault(parentId);

            if (entryHeaderRoot == null)
                return Enumerable.Empty<ITksxEntryLazyData>();

            return _depthFirstTraversalStrategy.ListAll(entryHeaderRoot)
                .Select(entryXElement => _entryHeaderFactory.NewEntryHeader(entryXElement))
                .Where(entryHeader => entryHeader.Parent.HasId())
                .Select(entryHeader =>
                {
                    var tksxHeaderData = _tksxEntryLazyDataFactory(entryHeader, () => _entryDataLoadService.LoadAsLazy(entryHeader).Content.Value);
                    return tksxHeaderData;
                });
        }

        public void Close()
        {
            Flush();
        }

        public void Flush()
        {
            // Handlers run synchronously in this order, so a throwing handler stops the later
            // events from being raised.
            OnBeforePhysicalFileTouching?.Invoke();
            OnFlush?.Invoke();
            OnAfterPhysicalFileTouching?.Invoke();
        }

        public void DeleteTree(IEntryId entryId)
        {
            _writingService.DeleteTree(entryId);
        }

        /// <summary>
        /// Existence is decided only by whether a header with this id is found; the entry's content
        /// is not checked.
        /// </summary>
        public bool Exists(IEntryId entryId)
        {
            var header = _tksxHeaders.GetConfigStoreEntryHeaderByIdOrDefault(entryId);

            return header != null;
        }

        public uint NextSequenceId(EntryScopeEnum scope, Guid type)
        {
            return _entrySequenceStore.NextSequenceId(scope, type);
        }

        public void Write(IEntryId entryId, IEntryId newParentId, XElement entryDataElement,
            Dictionary<string, IBase64EncodedString> entryLookupFields = null)
        {
            _writingService.Write(entryId, newParentId, entryDataElement, entryLookupFields);
        }

    }
}
