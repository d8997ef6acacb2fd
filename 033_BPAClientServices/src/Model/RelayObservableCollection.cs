/*
 * An ObservableCollection that invokes callbacks after items are inserted or removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BPAClientServices.Model
{
	public class RelayObservableCollection<T> : ObservableCollection<T>
	{
		readonly Action<T> _added, _removed;

		/// <summary>
		/// Items given to the constructor do not trigger added, because the base copies them
		/// without calling InsertItem.
		/// </summary>
		public RelayObservableCollection(IEnumerable<T> collection, Action<T> added, Action<T> removed) : base(collection)
		{
			_added = added;
			_removed = removed;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			_added?.Invoke(item);
		}

		protected override void RemoveItem(int index)
		{
			// The item is captured before removal because afterwards the index no longer refers to
			// it.
			var t = this[index];
			base.RemoveItem(index);
			_removed?.Invoke(t);
		}
	}
}
