namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Reads and writes variable values through the server's system variable accessor (members
    /// of VariablesAccessorBase).
    /// </summary>
    internal interface ITaskVariablesAccessor
    {
        void SetVariable(string name, object value);
        void RenameVariable(string oldName, string newName);
        void RemoveVariable(string name);
        object GetVariable(string name);
    }
}
