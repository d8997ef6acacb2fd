/*
 * A name-keyed icon store. Put overwrites any earlier icon for that name, and Get returns null for
 * an unknown name.
 */
using BPAClientServices.Interfaces;
using System.Collections.Generic;

namespace BPAClientServices
{
    public class CategoriesIcons : ICategoriesIcons
    {
        private readonly Dictionary<string, object> _icons = new Dictionary<string, object>();

        public void Put(string name, object icon)
        {
            _icons[name] = icon;
        }

        public object Get(string name)
        {
            if (_icons.TryGetValue(name, out var icon))
            {
                return icon;
            }
            return null;
        }
    }
}
