/*
 * Asks a tool category object for the named category's vector icon. It wraps the XAML string,
 * still unparsed, in an IconXaml.
 */
using IWTYPESLib;

namespace BPAClientServices
{
    public static class IToolCategory2Extensions
    {
        public static IconXaml GetCategoryIconXaml(this IToolCategory2 toolCategory2, string category)
        {
            toolCategory2.GetCategoryIcon(category, out var vectorIconXaml);
            return new IconXaml(vectorIconXaml);
        }
    }
}
