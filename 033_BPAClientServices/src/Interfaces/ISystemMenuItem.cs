namespace BPAClientServices.Interfaces
{
    /// <summary>
    /// Marks the containers listed in the client's system menu (tools, users, agents).
    /// </summary>
    public interface ISystemMenuItem
    {
    }
}
