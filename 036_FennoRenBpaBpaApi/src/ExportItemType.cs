namespace FennoRen.Bpa.BpaApi
{
    // In case of modification must the assembly version number be changed: AssemblyCentralVersion
    public enum ExportItemType
    {
        /// <summary>
        /// Implicit values start at 0 and follow order. The note above requires a version change on
        /// any modification.
        /// </summary>
        Task, Folder, Repository,
        TaskVariableValues,
        GlobalVariable, GlobalVariableValue,
        GlobalFormula, GlobalFunction
    }
}
