namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    /// <summary>
    /// Loads, saves and deletes the data of a step.
    /// </summary>
    internal interface IStepDataRepository
    {
        IEntryChunksSet Load(IEntryId stepId);
        void Save(IEntryId stepId, IEntryChunksSet data);
        void Delete(IEntryId stepId);
    }

    /// <summary>
    /// Steps are entries of the configuration store, below their task.
    /// </summary>
    internal class ConfigStoreStepDataRepository : IStepDataRepository
    {
        private readonly IConfigStore _configStore;

        public ConfigStoreStepDataRepository(IConfigStore configStore)
        {
            _configStore = configStore;
        }

        public IEntryChunksSet Load(IEntryId stepId)
        {
            return _configStore.OpenEntry(stepId);
        }

        public void Save(IEntryId stepId, IEntryChunksSet data)
        {
            _configStore.SaveEntry(stepId, 0, data);
        }

        public void Delete(IEntryId stepId)
        {
            _configStore.DeleteEntry(stepId);
        }
    }
}
