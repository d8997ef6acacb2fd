/*
 * Collection of structure items, exposed as an enumerable Source with explicit Add and Remove.
 */
using System.Collections;
using System.Collections.Generic;

namespace BPAClientServices.Model.Workspace
{
    public interface IStructureItemViewModelItems
    {
        IEnumerable<IStructureItemViewModel> Source { get; }
        void Add(IStructureItemViewModel item);
        void Remove(IStructureItemViewModel item);
    }
}
