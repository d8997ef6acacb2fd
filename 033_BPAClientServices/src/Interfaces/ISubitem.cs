namespace BPAClientServices.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// An item whose editor lists child items (the branches of a decision step).
    /// </summary>
    public interface ISubitem
    {
        IList<ISystemItem> ChildItems { get; }
    }
}
