/*
 * Groups the status enums; values count from zero, so Unknown is 0 and also the default, and COM
 * callers see these integers.
 */
namespace OAuth2CCW
{
    public class Statuses
    {
        public enum AuthenticationStatus
        {
            Unknown,
            Authenticated,
            Authenticating,
            Invalid,
            LoggingOut,
            Failed
        }

        public enum ConnectionStatus
        {
            Unknown,
            Connected,
            ConnectedUsingTls,
            Connecting,
            NotConnected,
            Failed
        }
    }
}
