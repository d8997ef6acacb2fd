/*
 * Numbers the kinds of item an import can hold, from 0 through 22, with no two names sharing a
 * value, so a stored number maps back to exactly one name.
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum ImportItemType
    {
        Task = 0,

        Folder = 1,

        Repository = 2,

        TaskVariableVals = 3,

        GlobalVariable = 4,

        GlobalVariableVals = 5,

        GlobalFormula = 6,

        GlobalFunction = 7,
        // The names other callers use.
        GlobalProcessType = 8,
        GlobalRoleType = 9,
        GlobalTableType = 10,
        ProcessType = 11,
        TransactionSet = 12,
        CrossReference = 13,
        GlobalCrossReference = 14,
        ObjectTypeMapping = 15,
        // Kinds the admin client's replace dialog groups by.
        ConnectionType = 16,
        SecurityInfo = 17,
        SecurityInfoGroup = 18,
        Script = 19,
        Type = 20,
        Process = 21,
        Program = 22,
    }
}
