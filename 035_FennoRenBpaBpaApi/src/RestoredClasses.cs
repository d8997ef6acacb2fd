using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Steps;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Creates a task formula or function in memory: a fresh native record carrying only the
    /// name, handed to the object factory. It is stored when the task is saved.
    /// </summary>
    internal class TaskSubroutineCreationService<TObject, TNativeItem> : ITaskSubroutineCreationService<TObject, TNativeItem>
        where TObject : class
        where TNativeItem : struct, INativeSubroutineDomain
    {
        private readonly Func<TNativeItem, TObject> _objectFactory;

        public TaskSubroutineCreationService(Func<TNativeItem, TObject> objectFactory)
        {
            _objectFactory = objectFactory;
        }

        public TObject CreateNewInMemory(string name)
        {
            var item = new TNativeItem();
            item.Name = name;
            item.Description = string.Empty;
            return _objectFactory(item);
        }
    }

    /// <summary>Wraps flow-edge chunks read from the store into step links.</summary>
    internal class SpecializedStepLinkFactory : ISpecializedStepLinkFactory
    {
        private readonly StepLinkFactory _stepLinkFactory;
        private readonly FlowEdgeChunksSetFactory _flowEdgeChunksSetFactory;

        public SpecializedStepLinkFactory(StepLinkFactory stepLinkFactory, FlowEdgeChunksSetFactory flowEdgeChunksSetFactory)
        {
            _stepLinkFactory = stepLinkFactory;
            _flowEdgeChunksSetFactory = flowEdgeChunksSetFactory;
        }

        public IStepLink NewStepLink(IEntryId entryId, IEntryChunksSet chunks, IEnumerable<IStep> steps) =>
            _stepLinkFactory(entryId, _flowEdgeChunksSetFactory(chunks), steps);
    }

    /// <summary>
    /// Chunks of a task in the recycle bin: the original task id, when it was deleted, its name
    /// and its former folder path.
    /// </summary>
    internal class RecycleBinTaskChunksSet : IRecycleBinTaskChunksSet
    {
        private readonly IEntryChunksSet _chunks;
        private readonly IEntryIdFactory _entryIdFactory;

        public RecycleBinTaskChunksSet(IEntryChunksSet entryChunksSet, IEntryIdFactory entryIdFactory)
        {
            _chunks = entryChunksSet;
            _entryIdFactory = entryIdFactory;
        }

        public IEntryId TaskEid
        {
            get => _entryIdFactory.CreateEntryId(_chunks.GetEntryIdChunk("RBTK"));
            set => _chunks.AddEntryIdChunk("RBTK", value);
        }

        public DateTime DeletedOn
        {
            get => _chunks.GetLocalFileTimeChunk("TIME");
            set => _chunks.AddFileTimeChunk("TIME", value);
        }

        public string Name
        {
            get => _chunks.GetName();
            set => _chunks.AddName(value);
        }

        public string Path
        {
            get => _chunks.IsChunkPresent("PATH") ? _chunks.GetTextChunk("PATH") : string.Empty;
            set => _chunks.AddTextChunk("PATH", value ?? string.Empty);
        }
    }

    internal class RecycleBinTask : IRecycleBinTask
    {
        private readonly IRecycleBinRepositoryTask _task;
        private readonly IRecycleBinTaskChunksSet _chunks;
        private readonly IRecycleBinRepository _repository;

        public RecycleBinTask(IRecycleBinRepositoryTask recycleBinRepositoryTask, RecycleBinTaskChunksSetFactory chunksSetFactory,
            IRecycleBinRepository repository)
        {
            _task = recycleBinRepositoryTask;
            _chunks = chunksSetFactory(recycleBinRepositoryTask.EntryChunksSetWithId.Data);
            _repository = repository;
        }

        public string Name => _chunks.Name;
        public IEntryId TaskID => _chunks.TaskEid;
        public DateTime DeletedOn => _chunks.DeletedOn;
        public string Path => _chunks.Path;

        public void Restore(IFolder target) => _repository.Restore(Name, _task.EntryChunksSetWithId.Id, target.EntryId);

        public void Delete() => _repository.Delete(_task.EntryChunksSetWithId.Id);
    }

    /// <summary>
    /// The recycle bin of the config store: the bin is the built-in entry 3 of the recycle bin
    /// type. A recycled task is moved below a recycled entry of the bin, which records the task's
    /// id, when it was deleted, its name and its folder path. Restoring moves the task into a
    /// folder under the given name; deleting removes the recycled entry with the task.
    /// </summary>
    internal class RecycleBinRepository : IRecycleBinRepository
    {
        private const uint RecycleBinSeqId = 3;
        private readonly INativeStore _store;
        private readonly RecycleBinTaskChunksSetFactory _chunksSetFactory;
        private readonly ICurrentTime _currentTime;
        private readonly IEntryId _bin;

        public RecycleBinRepository(IConfigStore configStore, IEntryIdFactory entryIdFactory, RecycleBinTaskChunksSetFactory chunksSetFactory, ICurrentTime currentTime)
        {
            _store = (INativeStore)configStore;
            _chunksSetFactory = chunksSetFactory;
            _currentTime = currentTime;
            _bin = entryIdFactory.CreateEntryId(EntryScopeEnum.ESCOPE_BUILDIN, EntryType.ETGUID_RECYCLEBIN, RecycleBinSeqId);
        }

        private class RepositoryTask : IRecycleBinRepositoryTask
        {
            public RepositoryTask(IEntryChunksSetWithId entry) => EntryChunksSetWithId = entry;
            public IEntryChunksSetWithId EntryChunksSetWithId { get; }
        }

        public IEnumerable<IRecycleBinRepositoryTask> ListItems() =>
            _store.ListItemsByParent(_bin, EntryScopeEnum.ESCOPE_BUILDIN, EntryType.ETGUID_RECYCLED).Select(e => new RepositoryTask(e)).ToList();

        public IRecycleBinRepositoryTask Recycle(IEntryId task)
        {
            var taskData = _store.OpenEntry(task);
            var recycledId = _store.CreateEntry(ENTRYTYPE_DOMAIN.ET_SYSTEM, EntryType.ETGUID_RECYCLED);
            var recycledData = new ManagedCData();
            var chunks = _chunksSetFactory(recycledData);
            chunks.TaskEid = task;
            chunks.DeletedOn = _currentTime.Now;
            chunks.Name = taskData.GetName();
            chunks.Path = FolderPath(task);
            _store.SaveEntry(recycledId, _bin, 0, recycledData);
            _store.SaveEntry(task, recycledId, 0, taskData);
            return new RepositoryTask(new ChunksSetWithId(recycledId, recycledData));
        }

        private string FolderPath(IEntryId entry)
        {
            var names = new List<string>();
            for (var parent = _store.OpenParent(entry); parent.parentId.Type == EntryType.ETGUID_FOLDER; parent = _store.OpenParent(parent.parentId))
            {
                var name = parent.parentChuncks.GetName();
                if (!string.IsNullOrEmpty(name))
                {
                    names.Insert(0, name);
                }
            }
            return string.Join("\\", names);
        }

        public void Restore(string name, IEntryId recycled, IEntryId target)
        {
            var task = _chunksSetFactory(_store.OpenEntry(recycled)).TaskEid;
            var taskData = _store.OpenEntry(task);
            taskData.AddName(name);
            _store.SaveEntry(task, target, 0, taskData);
            _store.DeleteEntry(recycled);
        }

        public void Delete(IEntryId eid) => _store.RecursiveDelete(eid);
    }

    /// <summary>
    /// The built-in decision step. Its type id and scope are fixed; it has no tool classes.
    /// </summary>
    internal class DecisionStepType : IStepType
    {
        /// <summary>Chosen here; the product's value is not in the sources.</summary>
        public static readonly Guid DecisionType = new Guid("{5C0D1A2E-7B3F-4E1D-9A61-3F2B8D4C0E11}");

        public Guid Type => DecisionType;
        public string DisplayName => "Decision";
        public EntryScopeEnum Scope => EntryScopeEnum.ESC_DECISION;
        public Guid RuntimeClsId => Guid.Empty;
        public Guid GlobalClsId => Guid.Empty;
        public Guid ConfigClsId => Guid.Empty;
        public Guid RedirectedClsId => Guid.Empty;
        public Guid UserClsId => Guid.Empty;
        public bool IsManaged => false;
        public bool IsItsdk => false;
        public override string ToString() => DisplayName;
    }

    internal class SelfLinkingNowAllowedExceptionImpl : SelfLinkingNotAllowedException
    {
        public SelfLinkingNowAllowedExceptionImpl(IStepEditor step)
            : base($"Step '{step?.Name}' cannot be linked to itself.") { }
    }

    internal class ToEventLinkingNowAllowedExceptionImpl : ToEventLinkingNotAllowedException
    {
        public ToEventLinkingNowAllowedExceptionImpl(IStepEditor step)
            : base($"Step '{step?.Name}' is an event; no link can lead to an event.") { }
    }

    internal class InvalidWindowsUserExceptionImpl : InvalidWindowsUserException
    {
        public override string Message => "The Windows account is not valid.";
    }

    /// <summary>Stored text that does not have the expected format.</summary>
    public class InvalidDataFormatException : FormatException
    {
        public InvalidDataFormatException(string message) : base(message) { }
    }
}
