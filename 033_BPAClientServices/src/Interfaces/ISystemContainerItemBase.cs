namespace BPAClientServices.Interfaces
{
    using System.Collections;
    using System.Windows.Input;

    /// <summary>
    /// Commands and settings every container offers for its child items.
    /// </summary>
    public interface ISystemContainerItemBase
    {
        bool CanOpenAnother { get; }
        bool ModalMode { get; }
        ICommand CmdConfigure { get; }
        ICommand CmdDeleteItems { get; }
        ICommand CmdDeleteItemGeneric { get; }
        void DeleteChildItem(ISystemItem item);
        void DeleteChildItems(IList items);
    }
}
