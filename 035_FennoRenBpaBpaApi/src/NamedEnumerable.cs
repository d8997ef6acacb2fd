using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A fixed list of named items that can also be looked up by name (ignoring case, as names are
    /// unique without regard to case); an unknown name gives null.
    /// </summary>
    internal class NamedEnumerable<T> : IEnumerable<T> where T : INamedItem
    {
        private readonly IList<T> _items;

        public NamedEnumerable(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public T this[string name] => _items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
