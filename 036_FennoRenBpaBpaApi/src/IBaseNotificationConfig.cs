/*
 * Two flags that switch a notification on for tasks and for actions.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IBaseNotificationConfig
    {
        bool Task { get; set; }
        bool Action { get; set; }
    }
}
