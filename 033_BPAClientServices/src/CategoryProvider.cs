/*
 * Pairs a provider instance with one category it reported, so category icons can be looked up per
 * provider.
 */
using BPAClientServices.Model;

namespace BPAClientServices
{
    internal class CategoryProvider
    {
        public object Provider { get; }

        public TOOLCATEGORYINFO Category { get; }

        public CategoryProvider(object provider, TOOLCATEGORYINFO categoryInfo)
        {
            Provider = provider;
            Category = categoryInfo;
        }
    }
}
