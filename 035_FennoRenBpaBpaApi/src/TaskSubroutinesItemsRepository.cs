/*
 * Keeps a task's formulas or functions as one list in the data repository. Each change reads the
 * whole list, edits it in memory and writes all of it back.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// The formulas or functions of a task by name. Saving an item under a new name reports the
    /// rename, so references to the old name can follow.
    /// </summary>
    internal class TaskSubroutinesItemsRepository<TNativeData> : ITaskSubroutinesItemsRepository<TNativeData>
        where TNativeData : struct, INativeSubroutineDomain
    {
        private readonly ITaskSubroutineDataRepository<TNativeData> _dataRepository;
        private readonly ITaskSubroutineEventAggregator _eventAggregator;

        public TaskSubroutinesItemsRepository(ITaskSubroutineDataRepository<TNativeData> dataRepository, ITaskSubroutineEventAggregator eventAggregator)
        {
            _dataRepository = dataRepository;
            _eventAggregator = eventAggregator;
        }

        public void Delete(string name)
        {
            // Writes back every item except those with this name; an unknown name just rewrites
            // the list unchanged.
            _dataRepository.Save(_dataRepository.ListItems().Where(i => i.Name != name).ToArray());
        }

        public TNativeData Load(string name)
        {
            // First throws InvalidOperationException when no item has the name.
            return _dataRepository.ListItems().First(i => i.Name == name);
        }

        public void Save(string name, TNativeData data)
        {
            var items = _dataRepository.ListItems().ToArray();
            var exists = false;
            for (var i = 0; i < items.Length; i++)
            {
                // Every item with the old name is replaced, not only the first one.
                if (items[i].Name != name) continue;
                items[i] = data;
                exists = true;
            }

            if (!exists)
            {
                // A name that matches no item appends the data at the end of the list.
                items = items.Concat(new[] { data }).ToArray();
            }

            _dataRepository.Save(items);

            // A rename is reported only after saving and only for an existing item. For example,
            // saving "a" with data named "b" raises ("a", "b").
            if (exists && data.Name != name)
            {
                _eventAggregator.RaiseNameChanged(name, data.Name);
            }
        }

        public IEnumerable<TNativeData> All => _dataRepository.ListItems();
    }
}
