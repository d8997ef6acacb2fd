/*
 * Backs a structure item list with an ObservableCollection, so adds and removes raise change
 * notifications to anything bound to Source.
 */
using BPAClientServices.Model.Workspace;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BPAClientServices
{
    internal class ObservableCollectionItems : IStructureItemViewModelItems
    {
        private readonly ObservableCollection<IStructureItemViewModel> _items = new ObservableCollection<IStructureItemViewModel>();

        public IEnumerable<IStructureItemViewModel> Source => _items;

        public void Add(IStructureItemViewModel item)
        {
            _items.Add(item);
        }

        public void Remove(IStructureItemViewModel item)
        {
            // Removing an item that is not in the list does nothing. When equal items appear more
            // than once, only the first is removed.
            _items.Remove(item);
        }
    }
}
