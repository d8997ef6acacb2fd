/*
 * Holds the allowed time-slice array taken from a native time grid structure.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Data
{
    internal class TimeGrid : ITimeGrid
    {
        public TimeGrid(_TIMEGRID_DOMAIN timegrid)
        {
            RgbAllowedTimeSlice = timegrid.rgbAllowedTimeSlice;
        }

        public int[] RgbAllowedTimeSlice { get; set; }
    }
}
