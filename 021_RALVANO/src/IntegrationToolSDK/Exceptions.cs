using System;

namespace RALVANO.IntegrationToolSDKExceptions
{
    /// <summary>
    /// Thrown by the SDK when a connector builds its response in a way the response format does not
    /// allow (for example an error response on an object that already has data).
    /// </summary>
    public class IllegalResponseCall : ApplicationException
    {
        public IllegalResponseCall(string message) : base(message)
        {
        }
    }
}
