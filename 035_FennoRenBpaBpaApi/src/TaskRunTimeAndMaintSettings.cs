/*
 * Reads and replaces a task's permitted run times, stored in the chunk set's PermittedRunTimes
 * bytes as a single _TIMEGRID_DOMAIN structure. The constructor captures two closures. One
 * deserializes the current bytes and wraps them with the time-grid factory. The other puts a new
 * slice array into a fresh structure and serializes it back.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskRunTimeAndMaintSettings : ITaskRunTimeSettings
    {
        private readonly Func<ITaskChunksSet> _getTaskChunksSet;
        private readonly Action<int[]> _setRuntimeData;
        private readonly Func<ITimeGrid> _getRuntimeData;

        public TaskRunTimeAndMaintSettings(Func<ITaskChunksSet> getTaskChunksSet, IByteConvertionService convertionService, CreateTimeGridDelegate timeGridFactory)
        {
            _getTaskChunksSet = getTaskChunksSet;
            _getRuntimeData = () => timeGridFactory(convertionService.ByteArrayToStructure<_TIMEGRID_DOMAIN>(getTaskChunksSet().PermittedRunTimes));
            _setRuntimeData = rgbAllowedTimeSlice =>
                              {
                                  var data = new _TIMEGRID_DOMAIN {rgbAllowedTimeSlice = rgbAllowedTimeSlice};
                                  getTaskChunksSet().PermittedRunTimes = convertionService.StructureToByteArray(data);
                              };
        }

        /// <summary>
        /// Each access deserializes the stored bytes again and builds a new grid through the
        /// factory.
        /// </summary>
        public ITimeGrid RuntimeData => _getRuntimeData();

        /// <summary>
        /// The new array must match the length of the stored one, so the grid size is fixed by what
        /// is already stored. A mismatch throws before anything is written.
        /// </summary>
        public void UpdateRuntimeData(int[] rgbAllowedTimeSlice)
        {
            if (rgbAllowedTimeSlice.Length != RuntimeData.RgbAllowedTimeSlice.Length)
            {
                throw new ArgumentException(
                                            $"rgbAllowedTimeSlice should be {RuntimeData.RgbAllowedTimeSlice.Length} length");
            }
            _setRuntimeData(rgbAllowedTimeSlice);
        }
    }
}
