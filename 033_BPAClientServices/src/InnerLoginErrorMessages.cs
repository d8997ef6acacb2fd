/*
 * Holds the message shown when the server rejects a login because of an incompatible client
 * version.
 */
namespace BPAClientServices
{
    public static class InnerLoginErrorMessages
    {
        public static readonly string ServerToolOld =
            "Login to server failed. The server has detected an incompatible client version. Upgrade the server before continuing.";
    }
}
