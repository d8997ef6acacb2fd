/*
 * Holds an allowed time-slice array, the same int[] shape that UpdateRuntimeData takes.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITimeGrid
    {
        int[] RgbAllowedTimeSlice { get; set; }
    }
}
