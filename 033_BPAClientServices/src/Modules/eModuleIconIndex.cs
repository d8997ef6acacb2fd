namespace BPAClientServices.Modules
{
    /// <summary>
    /// Icon indexes of the system modules in the client's icon list (the agents container uses
    /// the same index).
    /// </summary>
    public enum eModuleIconIndex
    {
        agent = 9,
    }
}
