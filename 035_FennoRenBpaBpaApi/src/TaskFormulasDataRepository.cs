/*
 * Points the generic subroutine data repository at the task chunk set's Formulas bytes, fetching
 * the chunk set afresh through the delegate on every read and write.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskFormulasDataRepository : TaskSubroutineDataRepository<TASKFORMULA>,
        ITaskFormulasDataRepository
    {
        public TaskFormulasDataRepository(
            Func<ITaskChunksSet> getTaskChunksSet,
            IByteConvertionService byteConverter)
            : base(() => getTaskChunksSet().Formulas,
                (bytes) =>
                {
                    var model = getTaskChunksSet();
                    model.Formulas = bytes;
                    // The count comes from the byte length; if one record took 100 bytes, 300
                    // bytes would give a FormulaNumber of 3.
                    model.FormulaNumber = bytes.Length / Marshal.SizeOf<TASKFORMULA>();
                }, byteConverter)
        {
        }
    }
}
