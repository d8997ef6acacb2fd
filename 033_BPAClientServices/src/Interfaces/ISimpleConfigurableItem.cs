namespace BPAClientServices.Interfaces
{
    /// <summary>
    /// An item configured in one step (its own dialog) and then saved; it shows a name and an
    /// icon in the lists that offer it.
    /// </summary>
    public interface ISimpleConfigurableItem
    {
        string DisplayName { get; }
        object ToolIcon { get; }
        void Configure();
        void Save();
    }
}
