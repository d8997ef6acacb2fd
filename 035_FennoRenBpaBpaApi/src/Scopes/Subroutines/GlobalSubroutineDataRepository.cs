/*
 * Stores and retrieves global subroutine entries in the config store under the globals root;
 * derived classes supply the scope, the entry type and the chunks-set wrapper. ListItems and Load
 * wrap raw entries through ChunksSetFactory. Save writes an entry's chunks under its parent after
 * rejecting a name used by a different entry of the same scope and type. Delete removes an entry
 * by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal abstract class GlobalSubroutineDataRepository<TChunksSet> : IGlobalSubroutineDataRepository<TChunksSet>
    where TChunksSet : IGlobalSubroutineChunksSet
  {
    private readonly IConfigStore _configStore;
    private readonly IGlobalsConfigRootLocator _rootLocator;
    private readonly StoreEdgeFactory _storeEdgeFactory;
    private readonly IEntryIdComparer _entryIdComparer;

    protected abstract EntryScopeEnum Scope { get; }

    protected abstract Guid Type { get; }

    protected abstract Func<IEntryChunksSet, TChunksSet> ChunksSetFactory { get; }

    public GlobalSubroutineDataRepository(IConfigStore configStore, IGlobalsConfigRootLocator rootLocator,
      StoreEdgeFactory storeEdgeFactory, IEntryIdComparer entryIdComparer)
    {
      _rootLocator = rootLocator;
      _configStore = configStore;
      _storeEdgeFactory = storeEdgeFactory;
      _entryIdComparer = entryIdComparer;
    }

    public void Delete(IEntryId entryId)
    {
      _configStore.DeleteEntry(entryId);
    }

    public IEnumerable<Tuple<IStoreEdgeId, TChunksSet>> ListItems()
    {
      var rootId = _rootLocator.GetRoot();

      // The predicate accepts every entry, so all children of the root with this scope and type
      // are listed.
      var list = _configStore.ListItemsByParent(_rootLocator.GetRoot(), Scope, Type, (_, __) => true).ToList();
      return list.Select(i =>
      {
        var chunksSet = ChunksSetFactory(i.Data);
        return new Tuple<IStoreEdgeId, TChunksSet>(_storeEdgeFactory(i.Id, rootId), chunksSet);
      }).ToList();
    }

    public TChunksSet Load(IEntryId entryId)
    {
      var source = _configStore.OpenEntry(entryId);
      return ChunksSetFactory(source);
    }

    public IStoreEdgeId Save(IStoreEdgeId edgeId, TChunksSet data)
    {
      // The comparer excludes the entry being saved, so saving it again under its own name passes.
      // For example, renaming A to "B" throws when another entry is already named "B". The names
      // are compared with string ==, which is ordinal and case-sensitive.
      var duplicateExisits = _configStore.ListItemsByParent(edgeId.ParentId, edgeId.EntryId.Scope, edgeId.EntryId.Type)
        .Any(e => !_entryIdComparer.Equals(e.Id, edgeId.EntryId) && e.Data.GetName() == data.Name);
      if (duplicateExisits)
      {
        throw new ArgumentOutOfRangeException("Name already exists: " + data.Name);
      }

      _configStore.SaveEntry(edgeId.EntryId, edgeId.ParentId, 0, data.InnerChunksSet);
      return edgeId;
    }
  }
}
