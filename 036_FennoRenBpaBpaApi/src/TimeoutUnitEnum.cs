/*
 * Lists kill-timeout units as uint values, each equal to the unit's length in seconds, so Days is
 * 86400.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum TimeoutUnitEnum : uint
    {
        Days = 60 * 60 * 24,

        Hours = 60 * 60,

        Minutes = 60,

        Seconds = 1
    }
}
