/*
 * Stores a task's variable configurations as a packed array of TASKVARIABLE_DOMAIN structs in the
 * task chunk set, leaving struct-to-byte conversion to the base class.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableConfigurationDataRepository : NativeStructureDataRepository<TASKVARIABLE_DOMAIN>,
        ITaskVariableConfigurationDataRepository
    {
        public TaskVariableConfigurationDataRepository(Func<ITaskChunksSet> getTaskChunksSet,
            IByteConvertionService byteConverter) : base(() => getTaskChunksSet().TaskVariables,
            bytes =>
            {
                var model = getTaskChunksSet();
                model.TaskVariables = bytes;
                // The count is the byte length divided by the marshalled struct size; for example,
                // three structs of size S give 3S bytes and a count of 3.
                model.TaskVariablesNumber = bytes.Length / Marshal.SizeOf<TASKVARIABLE_DOMAIN>();
            }, byteConverter)
        {
        }
    }
}
