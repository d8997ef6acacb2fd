/*
 * Adds AddRange to ObservableCollection by calling Add once per item, in order. Each item raises
 * its own change notification.
 */
using System.Collections.Generic;
using BPAClientServices.Model;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    internal static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
