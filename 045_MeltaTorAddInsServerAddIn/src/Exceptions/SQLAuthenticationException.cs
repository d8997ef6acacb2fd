using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class SQLAuthenticationException : BaseAddInException
    {
        /// <summary>
        /// Error code 181, for a SQL login or password that the server refuses (HRESULT 0x80041616).
        /// </summary>
        public SQLAuthenticationException() : base(181, "<SQL Server login failed. Check the SQL login and password.>")
        {
        }
    }
}
