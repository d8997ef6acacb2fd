/*
 * COM exception carrying a fixed HResult, with its message taken from the resource helper.
 */
using System.Runtime.InteropServices;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.Shared.ExceptionClasses
{
	public class ServerTooOldException : COMException
	{
        public const uint IWIP_E_SERVER_TOO_OLD = 2147748621;

        public ServerTooOldException() : base()
        {
            // The constant exceeds int.MaxValue, so the unchecked cast wraps it to a negative int
            // rather than failing.
            HResult = unchecked((int)IWIP_E_SERVER_TOO_OLD);
        }
		
        public override string Message {
            get
            {
                // Passes resource id 665 with the bracketed English text as the default.
                return ResourceCoreHelper.GetStringDefault(665, "<Registration to server failed. The server has detected an incompatible agent version. Upgrade the server before continuing.>");
            }
        }
    }
}
