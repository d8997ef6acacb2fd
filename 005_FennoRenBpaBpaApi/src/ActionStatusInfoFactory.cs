/*
 * Delegate type that builds an IActionStatusInfo from an event type and native info.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IActionStatusInfo ActionStatusInfoFactory(StatusInfoEventType eventType, IW_STATUS_ACTION_INFO nativeInfo);
}
