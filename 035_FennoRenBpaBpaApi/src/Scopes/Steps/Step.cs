/*
 * Represents one step stored in the config store, backed by a chunk set that holds its name,
 * description, start flag and action provider name. Property setters change only the in-memory
 * chunk set. Save persists it through a step data repository, Load replaces it, and Delete removes
 * the entry. The repository and the step-type list are created lazily on first use. The owner task
 * is found by opening the parent entry in the config store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Steps.InternalRepositoryFactory;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class Step : IStep
    {
        private IEntryChunksSet _chunksSet;
        private readonly IStoreEdgeId _edgeId;
        private readonly IConfigStore _configStore;
        private readonly ITaskFactory _taskFactory;
        private readonly IInternalRepositoryFactory _repositoryFactory;
        private readonly Lazy<IStepDataRepository> _stepDataRepository;
        private readonly Lazy<IStepTypes> _stepTypes;
        private readonly StoreEdgeFromEntryIdFactory _storeEdgeFromEntryId;
        private readonly StepTypeNotFoundExceptionFactory _stepNotFoundExcpetion;

        public Step(IStoreEdgeId edgeId, IEntryChunksSet chunksSet, IConfigStore configStore, ITaskFactory taskFactory,
            IInternalRepositoryFactory repositoryFactory, Func<IEntryId, IStepDataRepository> stepDataRepositoryFactory,
            Func<IStepTypes> stepTypesFactory, StoreEdgeFromEntryIdFactory storeEdgeFromEntryId,
            StepTypeNotFoundExceptionFactory stepNotFoundExcpetion)
        {
            _edgeId = edgeId;
            _chunksSet = chunksSet ?? throw new ArgumentNullException(nameof(chunksSet));
            _configStore = configStore;
            _taskFactory = taskFactory;
            _repositoryFactory = repositoryFactory;
            // The repository is built for this step's EntryId the first time Delete, Load or Save
            // runs.
            _stepDataRepository = new Lazy<IStepDataRepository>(() => stepDataRepositoryFactory(_edgeId.EntryId));
            _stepTypes = new Lazy<IStepTypes>(stepTypesFactory);
            _storeEdgeFromEntryId = storeEdgeFromEntryId;
            _stepNotFoundExcpetion = stepNotFoundExcpetion;
        }

        public IEntryId EntryId => _edgeId.EntryId;
        public IEntryId ParentId => _edgeId.ParentId;
        /// <summary>
        /// The setter writes into the current chunk set. Nothing is stored until Save.
        /// </summary>
        public string Name { get => _chunksSet.GetName(); set => _chunksSet.AddName(value); }

        public string Description { get => _chunksSet.GetDescription(); set => _chunksSet.AddDescription(value); }

        public string ActionProviderName
        {
            get
            {
                // A missing APNM chunk gives "Unknown" rather than throwing. Validate relies on
                // this when it builds its error.
                if (_chunksSet.IsChunkPresent("APNM"))
                {
                    return _chunksSet.GetTextChunk("APNM");
                }
                else
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Single throws InvalidOperationException when no step type, or more than one, matches the
        /// entry's type. Validate is the form that reports an unknown type with the step-specific
        /// exception.
        /// </summary>
        public IStepType StepType =>
            _stepTypes.Value
                .Where(t => t.Type == EntryId.Type)
                .Single();

        public IEntryChunksSet Data => _chunksSet;

        public bool IsStart => _chunksSet.GetBOOLChunk("STRT", false);

        /// <summary>
        /// Takes the repositories from the current chunk set, so the result changes after Load or
        /// after edits to Data.
        /// </summary>
        public IEnumerable<IEntryId> Repositories => _repositoryFactory.GetRepositories(this.Data);

        public ITask GetOwnerTask()
        {
            // The parent's id and chunks come back together, and the parent id is turned into a
            // store edge before the task is created.
            var (parentId, parentChunks) = _configStore.OpenParent(_edgeId.EntryId);
            return _taskFactory.CreateTask(_storeEdgeFromEntryId(parentId), parentChunks);
        }

        public void Delete()
        { 
            _stepDataRepository.Value.Delete(_edgeId.EntryId);
        }

        public void Load()
        {
            // Replaces the chunk set object. Data references obtained before Load still point at
            // the old set.
            _chunksSet = _stepDataRepository.Value.Load(_edgeId.EntryId);
        }

        public void Save()
        {
            _stepDataRepository.Value.Save(_edgeId.EntryId, _chunksSet);
        }

        public void Validate()
        {
            // No match throws the factory's exception, named with the step and provider. More than
            // one match still throws InvalidOperationException from SingleOrDefault.
            var stepType = _stepTypes.Value.Where(t => t.Type == EntryId.Type).SingleOrDefault();
            if (stepType == null)
            {
                throw _stepNotFoundExcpetion(Name, ActionProviderName);
            }
        }
    }
}
