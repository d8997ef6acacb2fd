/*
 * Points the generic subroutine data repository at the task chunk set's Functions bytes, fetching
 * the chunk set afresh through the delegate on every read and write.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFunctionsDataRepository : TaskSubroutineDataRepository<TASKFUNCTION_DOMAIN>,
        ITaskFunctionsDataRepository
    {
        public TaskFunctionsDataRepository(
            Func<ITaskChunksSet> getTaskChunksSet,
            IByteConvertionService byteConverter)
            : base(() => getTaskChunksSet().Functions,
                (bytes) =>
                {
                    var model = getTaskChunksSet();
                    model.Functions = bytes;
                    // The count comes from the byte length; if one record took 200 bytes, 600
                    // bytes would give a FunctionsNumber of 3.
                    model.FunctionsNumber = bytes.Length / Marshal.SizeOf<TASKFUNCTION_DOMAIN>();
                }, byteConverter)
        {
        }
    }
}
