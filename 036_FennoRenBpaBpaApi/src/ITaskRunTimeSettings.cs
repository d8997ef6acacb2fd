/*
 * Extends run-time settings with an update that takes an allowed time-slice array.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskRunTimeSettings : IRunTimeAndMaintSettings
    {
        void UpdateRuntimeData(int[] rgbAllowedTimeSlice);
    }
}
