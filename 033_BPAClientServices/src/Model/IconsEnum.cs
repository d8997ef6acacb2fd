/*
 * Icon index values. The category and memory-tool members take their numbers from
 * ToolCategoryIconsEnum and MemoryToolIconsEnum in this namespace, so Input is 55 and
 * InternalMemory is 63. Changing those enums changes these members too. The values are sparse, so
 * treat them as identifiers rather than a contiguous range.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public enum IconsEnum
    {
        Task = 1,
        Folder = 2,
        System = 3,
        SystemUser = 6,
        Users = 7,
        Agents = 9,
        Tools = 11,
        Formula = 12,
        Function = 13,
        Variable = 14,
        Memory = 17,

        // API ToolCategory icons
        Event = ToolCategoryIconsEnum.Event,
        Input = ToolCategoryIconsEnum.Input,
        DataConnectors = ToolCategoryIconsEnum.DataConnectors,
        Format = ToolCategoryIconsEnum.Format,
        Output = ToolCategoryIconsEnum.Output,
        Execute = ToolCategoryIconsEnum.Execute,
        General = ToolCategoryIconsEnum.General,

        OleDbMemoryProvider = MemoryToolIconsEnum.OleDbMemoryProvider,
        InternalMemory = MemoryToolIconsEnum.InternalMemory,
        CallStoredProcedureMemoryProvider = MemoryToolIconsEnum.CallStoredProcedureMemoryProvider,
        OdbcMemoryProvider = MemoryToolIconsEnum.OdbcMemoryProvider,

        Default = 999,

        RecycleBin = 3111,
    }
}
