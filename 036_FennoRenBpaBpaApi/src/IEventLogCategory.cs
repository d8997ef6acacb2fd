/*
 * An event log category that can include or exclude itself in a view's filter.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IEventLogCategory : IObject
    {
        void SetFilter(bool isSet, IEventLogView view);
    }
}
