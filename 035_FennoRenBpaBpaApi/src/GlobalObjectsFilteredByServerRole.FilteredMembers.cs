using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Users without the administrator role for these objects see none of them and cannot create
    /// one.
    /// </summary>
    internal partial class SubroutineFilteredByServerRole<TSubroutines, TSubroutine>
    {
        public IEnumerator<TSubroutine> GetEnumerator()
        {
            var visible = _isInAdminRole() ? (IEnumerable<TSubroutine>)_inner : Enumerable.Empty<TSubroutine>();
            return visible.GetEnumerator();
        }

        public TSubroutine New(string name)
        {
            if (!_isInAdminRole())
            {
                throw new SecurityException($"Required {_filteredObjectTypeName} administrator role is missing");
            }
            return _inner.New(name);
        }
    }
}
