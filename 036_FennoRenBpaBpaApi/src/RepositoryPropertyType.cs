/*
 * Types a repository property. Integer and Decimal reuse the Numeric and Floating values, while
 * Boolean has its own value, 6.
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum RepositoryPropertyType
    {
        String = 0,
        Numeric = 1,
        Floating = 2,
        DateTime = 3,
        Currency = 4,
        Binary = 5,
        // The names other callers use.
        Integer = Numeric,
        Decimal = Floating,
        Boolean = 6,
    }
}
