/*
 * Icon index numbers for memory tools, reused by the matching IconsEnum members.
 */
namespace BPAClientServices.Model
{
    public enum MemoryToolIconsEnum
    {
        OleDbMemoryProvider = 62,
        InternalMemory = 63,
        CallStoredProcedureMemoryProvider = 64,
        OdbcMemoryProvider = 65,
    }
}
