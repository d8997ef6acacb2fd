/*
 * A list of item categories that can also add a category from its name and description.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    public interface ICategoriesSettings : IList<IItemCategory>
    {
        void Add(string name, string description);
    }
}
