/*
 * An event log type that can include or exclude itself in a view's filter.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IEventLogType : IObject
    {
        void SetFilter(bool isSet,IEventLogView view);
    }
}
