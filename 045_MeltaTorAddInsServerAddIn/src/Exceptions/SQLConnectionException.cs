using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class SQLConnectionException : BaseAddInException
    {
        /// <summary>
        /// Error code 180, for a SQL Server that cannot be reached (HRESULT 0x80041602).
        /// </summary>
        public SQLConnectionException() : base(180, "<Cannot connect to the SQL Server. Check the server name and that the server is running.>")
        {
        }
    }
}
