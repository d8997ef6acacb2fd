using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class WindowsAuthenticationPermissionException : BaseAddInException
    {
        /// <summary>
        /// Error code 182, for a Windows account that the SQL Server refuses (HRESULT 0x80041605).
        /// </summary>
        public WindowsAuthenticationPermissionException() : base(182, "<The current Windows account cannot connect to the SQL Server. Please use SQL Server authentication or log in with another Windows account and try again.>")
        {
        }
    }
}
