/*
 * A list whose Add first runs every validator given at construction, passing the list itself and
 * the candidate item, so a validator can inspect the current contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
	internal class ConstrainedList<T> : IConstrainedList<T>
	{
		private readonly IEnumerable<Action<IEnumerable<T>, T>> _itemValidators;

		private readonly List<T> _items = new List<T>();

		public ConstrainedList(
			params Action<IEnumerable<T>, T>[] itemValidators)
		{
			_itemValidators = itemValidators;
		}

		public void Add(T item)
		{
			foreach (var validator in _itemValidators)
			{
				// A throwing validator stops Add before the item is stored; Remove runs no
				// validators.
				validator(this, item);
			}

			_items.Add(item);
		}

		public void Remove(T item)
		{
			_items.Remove(item);
		}

		public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

}
