/*
 * Limits concurrent task instances to unlimited, one or a count. One and Specific reuse the values
 * of Single and Multiple.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum MaximumConcurrentInstancesEnum
    {
        Unlimited = 0,

        Single = 1,

        Multiple = 2,
        // The names other callers use.
        One = Single,
        Specific = Multiple,
    }
}
