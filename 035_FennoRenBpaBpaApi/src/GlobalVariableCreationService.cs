/*
 * Creates global variables in two ways. CreateNewInMemory takes the next entry ID for the global
 * variable-config type and builds a variable from default data under the globals root.
 * CreateFromVariable copies the source variable's entry tree under the same root, renaming its
 * config and value entries during the copy. It then reloads the copied data into a new variable
 * and copies the value across when the source's access policy allows it.
 */
using static FennoRen.Bpa.BpaApi.Common.WellKnownChunkTypes;


namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariableCreationService : IGlobalVariableCreationService
    {
        public GlobalVariableCreationService(IEntryIdSequence entryIdSequence, INewVariableDefaultDataFactory newDataFactory, GlobalVariableFactory objectFactory, StoreEdgeFactory storeEdgeFactory, IGlobalsConfigRootLocator rootLocator, IGlobalVariableDataRepository variableDataRepository, IEntriesCopying entriesCopying, GlobalVariableChunksSetFactory globalVarialbeChunksSetFactory)
        {
            _entryIdSequence = entryIdSequence;
            _newDataFactory = newDataFactory;
            _objectFactory = objectFactory;
            _storeEdgeFactory = storeEdgeFactory;
            _rootLocator = rootLocator;
            _variableDataRepository = variableDataRepository;
            _entriesCopying = entriesCopying;
            _globalVariableChunksSetFactory = globalVarialbeChunksSetFactory;
        }

        public IGlobalVariable CreateNewInMemory(string name)
        {
            // The ID is drawn for the global scope and the variable-config entry type held in
            // _entryScope and _entryType.
            var entryId = _entryIdSequence.NextId(_entryScope, _entryType);
            var storeEdgeId = _storeEdgeFactory(entryId, _rootLocator.GetRoot());
            var varChunks = _newDataFactory.NewDefaultData(name);
            var resp = _objectFactory(storeEdgeId, varChunks);

            return resp;
        }

        public IGlobalVariable CreateFromVariable(string targetName, IGlobalVariable sourceVariable)
        {
            // The copy needs the source's Origin, which only IEntryOriginProvider implementations
            // expose, so any other implementation is rejected before anything is copied.
            if(!(sourceVariable is IEntryOriginProvider))
            {
                throw new System.ArgumentException("the source variable must be a well known implementation and you must have full access to the object");
            }
            var parentId = _rootLocator.GetRoot();
            // The callback gets each copied entry's target ID, data and source ID and returns the
            // data to store. Only global-scope value and config entries are renamed; every other
            // entry passes through unchanged.
            var newEntryId = _entriesCopying.CopyTree(parentId, ((IEntryOriginProvider)sourceVariable).Origin, sourceVariable.EntryId, (tid, tdata, sid) =>
            {
                if(tid.Scope == EntryScopeEnum.EntryScope_Global)
                {
                    if(tid.Type == EntryType.ETGUID_GLOBALVARVALUE)
                    {
                        tdata.AddName(targetName);
                        return tdata;
                    }
                    if(tid.Type == EntryType.ETGUID_GLOBALVARCFG)
                    {
                        // The config data is wrapped in a chunk set so that both the entry name
                        // and the configuration record's name become targetName. The wrapped
                        // InnerConfigChunksSet is returned because the changes were made in it.
                        var variableChunksSet = _globalVariableChunksSetFactory(tdata, null);
                        variableChunksSet.Name = targetName;
                        variableChunksSet.ConfigName = targetName;
                        return variableChunksSet.InnerConfigChunksSet;
                    }
                }
                return tdata;
            }, null);
            var newStoreEdge = _storeEdgeFactory(newEntryId, parentId);
            // The new variable is built from the data reloaded after the copy, so it carries the
            // renamed entries.
            var variableChunks = _variableDataRepository.Load(newEntryId);

            var newVar = _objectFactory(newStoreEdge, variableChunks);
            // The value is copied only when the source's policy allows reading it. .Result blocks
            // until that check completes.
            if (sourceVariable.AccessPolicy.IsAccessingValueAllowed().Result)
            {
                // Saving is skipped when the value that came with the copied tree already compares
                // equal under !=.
                if (sourceVariable.Value != newVar.Value)
                {
                    newVar.Value = sourceVariable.Value;
                    newVar.Save();
                }
            }
            return newVar;
        }

        private readonly IEntryIdSequence _entryIdSequence;
        private readonly INewVariableDefaultDataFactory _newDataFactory;
        private readonly GlobalVariableFactory _objectFactory;
        private readonly StoreEdgeFactory _storeEdgeFactory;
        private readonly IGlobalsConfigRootLocator _rootLocator;
        private readonly IEntriesCopying _entriesCopying;
        private readonly IGlobalVariableDataRepository _variableDataRepository;
        private readonly GlobalVariableChunksSetFactory _globalVariableChunksSetFactory;
        private readonly EntryScopeEnum _entryScope = EntryScopeEnum.EntryScope_Global;
        private readonly System.Guid _entryType = EntryType.ETGUID_GLOBALVARCFG;
    }
}
