using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class ServerStartingException : BaseAddInException
    {
        /// <summary>
        /// Error code 185, for a server that is still starting (HRESULT 0x80040233).
        /// </summary>
        public ServerStartingException() : base(185, "<The server is starting. Please wait for it to start and try again.>")
        {
        }
    }
}
