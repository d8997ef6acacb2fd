/*
 * Stores tasks in the config store, wrapping raw chunk sets as task chunk sets and keeping a
 * companion child entry with the disabled flag, timestamps and task variable values. Save rejects
 * a name already used by another task or folder under the same parent, writes the task through the
 * base Save, then calls SaveDisabledState. Load checks the type through base Load, wraps the
 * chunks and lets the disabled reader fill in the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.Repositories
{
    internal class ConfigStoreTaskDataRepository : GenericDataRepository, ITaskDataRepository
    {
        private readonly IConfigStore _configStore;
        private readonly TaskChunksSetFactory _taskChunksSetFactory;
        private readonly EntryChunksSetFactory _createChunksSetFactory;
        private readonly IEntryIdComparer _entryIdComparer;
        private readonly NameNotUniqueExceptionFactory _nameNotUniqueExceptionFactory;
        private readonly ICurrentTime _currentTime;
        private readonly ITVVDChunksSetBuilder _tvvdChunksSetBuilder;
        private readonly ITaskDisabledReader _taskDisabledReader;

        public ConfigStoreTaskDataRepository(
            IConfigStore configStore,
            EntryChunksSetFactory createChunksSetFactory,
            TaskChunksSetFactory taskChunksSetFactory,
            StoreEdgeFactory storeEdgeFactory,
            NameNotUniqueExceptionFactory nameNotUniqueExceptionFactory,
            ICurrentTime currentTime, 
            IEntryIdComparer entryIdComparer,
            ITVVDChunksSetBuilder tvvdChunksSetBuilder,
            ITaskDisabledReader taskDisabledReader)
          : base(configStore, EntryType.ETGUID_TASK, storeEdgeFactory)
        {
            _tvvdChunksSetBuilder = tvvdChunksSetBuilder;
            _configStore = configStore;
            _taskChunksSetFactory = taskChunksSetFactory;
            _createChunksSetFactory = createChunksSetFactory;
            _entryIdComparer = entryIdComparer;
            _nameNotUniqueExceptionFactory = nameNotUniqueExceptionFactory;
            _currentTime = currentTime;
            _taskDisabledReader = taskDisabledReader;
        }

        public IEnumerable<Tuple<IEntryId, ITaskChunksSet>> ListItems(Func<IEntryId, ITaskChunksSet, bool> onEntryJob)
        {
            // The factory is called once inside the filter and once more for each returned item.
            return base.ListItems((e,cs) => onEntryJob(e, _taskChunksSetFactory(cs)))
              .Select(s => new Tuple<IEntryId,ITaskChunksSet>(s.Id, _taskChunksSetFactory(s.Data)));
        }

        public IStoreEdgeId Save(IStoreEdgeId id, ITaskChunksSet data, IEnumerable<ITaskVariable> variableValues)
        {
            // Names compare ignoring case, and the entry itself is skipped by the full id comparer
            // on Id, Scope and Type, so saving a task under a new casing of its own name passes.
            var existingTask = _configStore
                .ListItemsByParent(id.ParentId, scope: EntryScopeEnum.ES_TASK, type: EntryType.ETGUID_TASK, onEntryJob: (eid, cs) => true)
                .Concat(_configStore.ListItemsByParent(id.ParentId, scope: EntryScopeEnum.ES_ENTRY, type: EntryType.ETGUID_FOLDER, onEntryJob: (eid, cs) => true))
                .FirstOrDefault(t =>
                {
                    var existingEntryId = t.Id;
                    var existingChunksSet = t.Data;
                    if (!_entryIdComparer.Equals(id.EntryId, existingEntryId) && String.Compare(existingChunksSet.GetName(), data.Name, ignoreCase: true) == 0)
                        return true;
                    return false;
                });
            if (existingTask != null)
                throw _nameNotUniqueExceptionFactory(data.Name, id.ParentId.ToString(), existingTask.Id.Type == EntryType.ETGUID_TASK ? NameNotUniqueExceptionObjectClass.Task : NameNotUniqueExceptionObjectClass.Folder);
            // Only the inner chunk set goes to the base Save, which calls ValidateEntryData (not
            // overridden here, empty in the base) and writes under the edge's parent; the
            // disabled-state entry is written afterwards.
            var savedId = Save(id, data.InnerChunksSet);
            SaveDisabledState(savedId, data, variableValues);
            return savedId;
        }

        ITaskChunksSet ITaskDataRepository.Load(IEntryId entryId)
        {
            var result = _taskChunksSetFactory(Load(entryId));
            _taskDisabledReader.Read(entryId, result);
            return result;
        }

        /// <summary>
        /// Finds or creates the companion entry of this guid under the task, sets DSBL and ~DSB,
        /// stamps TIME and UPDT with one current time, seeds TVVD when it is missing, and saves the
        /// entry as a child of the task.
        /// </summary>
        public void SaveDisabledState(IStoreEdgeId id, ITaskChunksSet data, IEnumerable<ITaskVariable> variableValues)
        {
            bool updateEntry = true;

            Guid ETGUID_DISABLED_ENTRIES = new System.Guid("CA1FE0A0-0B3E-4e53-842B-1FD3942748FD");
            IEntryChunksSet disabledChunksSet = null;
            IEntryId disabledEntryId = null;

            // The callback copies the id and chunks of each entry it sees into the locals and
            // returns false; the FirstOrDefault result is discarded and the locals carry the
            // outcome.
            _configStore.ListItemsByParent(id.EntryId, EntryScopeEnum.ES_TASK, ETGUID_DISABLED_ENTRIES, (eid, chunksSet) =>
            {
                disabledEntryId = eid;
                disabledChunksSet = chunksSet;
                return false;
            })
              .FirstOrDefault();

            if (disabledEntryId == null)
            {
                updateEntry = false;
                disabledEntryId = _configStore.CreateEntry(ENTRYTYPE_DOMAIN.ET_TASK, ETGUID_DISABLED_ENTRIES);
            }

            if (disabledChunksSet == null)
                disabledChunksSet = _createChunksSetFactory(new byte[0]);

            // A new entry gets ~DSB as the inverse of DSBL. An existing one gets the DSBL value
            // read before it is overwritten, with 0 as the default: DSBL=1 saved with IsDisabled
            // false ends as DSBL=0, ~DSB=1.
            if (!updateEntry)
            {
                disabledChunksSet.AddDWORDChunk("DSBL", data.IsDisabled ? 1 : 0);
                disabledChunksSet.AddDWORDChunk("~DSB", data.IsDisabled ? 0 : 1);
            }
            else
            {
                var disabledState = disabledChunksSet.GetDWORDChunk("DSBL", 0);
                disabledChunksSet.AddDWORDChunk("DSBL", data.IsDisabled ? 1 : 0);
                disabledChunksSet.AddDWORDChunk("~DSB", disabledState);
            }

            DateTime Now = _currentTime.Now;
            disabledChunksSet.AddFileTimeChunk("TIME", Now); // heder.ctime
            disabledChunksSet.AddFileTimeChunk("UPDT", Now); // heder.mtime

            // TVVD is written only when absent, so later saves leave it alone. It starts as one
            // DWORD chunk -1 with value 0, and if any variables are not task instances, a second
            // AddChunk stores the builder's buffer. A null variableValues throws only in this
            // branch.
            if (!disabledChunksSet.IsChunkPresent("TVVD"))
            {
                var VarVals = _createChunksSetFactory(new byte[0]);
                VarVals.AddDWORDChunk(-1, 0);
                disabledChunksSet.AddChunk("TVVD", VarVals.GetChunkData());

                var localVars = variableValues.Where(v => !v.IsTaskInstance).ToList();
                if (localVars.Count > 0)
                {                    
                    var buffer = _tvvdChunksSetBuilder.BuildVarVals(id.EntryId, localVars.ToArray());
                    disabledChunksSet.AddChunk("TVVD", buffer);
                }
            }

            _configStore.SaveEntry(disabledEntryId, id.EntryId, 0, disabledChunksSet);
        }
    }
}
