/*
 * Creates global subroutine objects in one of two ways. CreateNewInMemory takes the next entry id
 * for the configured scope and type under the globals root and pairs it with default data, without
 * writing anything to the store. CreateFromSubroutine copies a stored subroutine's entry tree
 * under the globals root and renames the copied formula or function entry during the copy. It then
 * loads the copy back through the repository to build the returned object.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Subroutines
{
  internal class SubroutineCreationService<TObject, TChunksSet> : IGlobalSubroutineCreationService<TObject, TChunksSet>
    where TObject : IGlobalSubroutine
    where TChunksSet : IGlobalSubroutineChunksSet
  {
    private readonly IEntryIdSequence _entryIdSequence;
    private readonly INewSubroutineDefaultDataFactory<TChunksSet> _newDataFactory;
    private readonly Func<IStoreEdgeId, TChunksSet, TObject> _objectFactory;
    private readonly EntryScopeEnum _entryScope;
    private readonly Guid _entryType;
    private readonly StoreEdgeFactory _storeEdgeFactory;
    private readonly IGlobalsConfigRootLocator _rootLocator;
    private readonly IEntriesCopying _entriesCopying;
    private readonly IGlobalSubroutineDataRepository<TChunksSet> _subroutineDataRepository;
    private readonly Func<IEntryChunksSet, TChunksSet> _subroutineChunksSetFactory;

    public SubroutineCreationService(IEntryIdSequence entryIdSequence, EntryScopeEnum entryScope, Guid entryType,
      StoreEdgeFactory storeEdgeFactory, INewSubroutineDefaultDataFactory<TChunksSet> newDataFactory,
      Func<IStoreEdgeId, TChunksSet, TObject> objectFactory, IGlobalsConfigRootLocator rootLocator,
      IEntriesCopying entriesCopying, IGlobalSubroutineDataRepository<TChunksSet> subroutineDataRepository,
      Func<IEntryChunksSet, TChunksSet> subroutineChunksSetFactory)
    {
      _entryIdSequence = entryIdSequence;
      _newDataFactory = newDataFactory;
      _storeEdgeFactory = storeEdgeFactory;
      _entryScope = entryScope;
      _entryType = entryType;
      _objectFactory = objectFactory;
      _rootLocator = rootLocator;
      _entriesCopying = entriesCopying;
      _subroutineDataRepository = subroutineDataRepository;
      _subroutineChunksSetFactory = subroutineChunksSetFactory;
    }

    public TObject CreateNewInMemory(string name)
    {
      // Each call takes a new id from the sequence, even if the object is never saved.
      var entryId = _entryIdSequence.NextId(_entryScope, _entryType);
      var storeEdgeId = _storeEdgeFactory(entryId, _rootLocator.GetRoot());
      var model = _newDataFactory.NewDefaultData(name);
      var obj = _objectFactory(storeEdgeId, model);
      return obj;
    }

    public TObject CreateFromSubroutine(string targetName, IGlobalSubroutine sourceSubroutine)
    {
      // The source must expose an Origin, because CopyTree receives it together with the source's
      // entry id.
      if (!(sourceSubroutine is IEntryOriginProvider))
      {
        throw new ArgumentException("the source variable must be a well known implementation and you must have full access to the object");
      }

      var parentId = _rootLocator.GetRoot();
      var entryId = _entriesCopying.CopyTree(parentId, ((IEntryOriginProvider)sourceSubroutine).Origin, sourceSubroutine.EntryId,
        (tid, tdata, sid) =>
        {
          // Only formula and function config entries are renamed; every other entry in the copied
          // tree passes through unchanged. Setting Name through the wrapper writes into tdata, so
          // returning tdata returns the renamed data.
          if (tid.Scope == EntryScopeEnum.GlobalFormula && tid.Type == EntryType.ETGUID_GLOBALFORMULACFG ||
            tid.Scope == EntryScopeEnum.GlobalFunction && tid.Type == EntryType.ETGUID_GLOBALFUNCTIONCFG)
          {
            var chunksSet = _subroutineChunksSetFactory(tdata);
            chunksSet.Name = targetName;
            return tdata;
          }
          else
            return tdata;
        }, null
        );

      var storeEdgeId = _storeEdgeFactory(entryId, parentId);
      // The model is read back from the store so that the object wraps what CopyTree actually
      // saved under the new id.
      var model = _subroutineDataRepository.Load(entryId);
      var obj = _objectFactory(storeEdgeId, model);
      return obj;
    }
  }
}
