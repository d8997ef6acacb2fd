/*
 * Base wrapper for a native subroutine record that edits a local copy of the struct and persists
 * it by name through an items repository. _originalName holds the key the record is stored under.
 * This lets Load, Save and Delete find the stored item even after Name has been edited in memory.
 * Save then adopts the new name as the key.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class TaskSubroutine<TNativeData> : ITaskSubroutine
          where TNativeData : struct, INativeSubroutineDomain
    {
        public TaskSubroutine(TNativeData nativeData,
            ITaskSubroutineEventAggregator eventAggreagator,
            ITaskSubroutinesItemsRepository<TNativeData> itemsRepository,
            IVbsValidator vbsValidator)
        {
            // The key is taken before any edits, so it matches the name the record was loaded
            // with.
            _originalName = nativeData.Name;
            _nativeData = nativeData;
            _itemsRepository = itemsRepository;
            _vbsValidator = vbsValidator;

            // When another item is renamed and saved, an item still keyed by that old name adopts
            // the new name as its key.
            eventAggreagator.OnNameChanged += (oldName, newName) =>
                {
                    if (_originalName == oldName)
                    {
                        _originalName = newName;
                    }
                };
        }

        public string Name
        {
            get { return _nativeData.Name; }
            // Names pass through the validator first; whatever it returns is what gets kept.
            set { _nativeData.Name = _vbsValidator.ValidateName(value); }
        }

        public string Description
        {
            get { return _nativeData.Description; }
            set { _nativeData.Description = value; }
        }

        public virtual string Body
        {
            get { return _nativeData.Body; }
            set { _nativeData.Body = value; }
        }

        string INamedItem.Name
        {
            get { return Name; }
        }

        public bool IsBodyValid(out string error)
        {
            return _vbsValidator.IsValid(Body, out error);
        }

        public void Delete()
        {
            _itemsRepository.Delete(_originalName);
        }

        public void Load()
        {
            // Replaces all in-memory edits, including an unsaved rename, with the stored record.
            _nativeData = _itemsRepository.Load(_originalName);
        }

        public void Save()
        {
            // The old key is used so the repository can find the stored record; only afterwards
            // does the key move to the saved name.
            _itemsRepository.Save(_originalName, _nativeData);
            _originalName = _nativeData.Name;
        }

        protected TNativeData _nativeData;
        protected readonly IVbsValidator _vbsValidator;
        string _originalName;
        private readonly ITaskSubroutinesItemsRepository<TNativeData> _itemsRepository;
    }
}
