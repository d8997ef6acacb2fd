using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Describes the stored type of the entry to be exported
    /// </summary>
    public enum ExportEntryType
    {
        /// <summary>
        /// Values are the stored numeric kinds; renumbering breaks reading earlier exports.
        /// </summary>
        Task = 0,
        Folder = 1,
        Repository = 2,
        TaskVariableVals = 3,
        GlobalVariable = 4,
        GlobalVariableVals = 5,
        GlobalFormula = 6,
        GlobalFunction = 7
    }
}
