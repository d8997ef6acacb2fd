/*
 * Signals an invalid SQL database location, handing fixed code 178 and its message to the base
 * exception.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InvalidSqlDatabaseLocationException : BaseAddInException
    {
        public InvalidSqlDatabaseLocationException() : base(178, "<Invalid SQL database location>")
        {
        }
    }
}
