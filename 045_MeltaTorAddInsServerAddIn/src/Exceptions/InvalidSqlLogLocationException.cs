/*
 * Signals an invalid SQL log location, handing fixed code 179 and its message to the base
 * exception.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InvalidSqlLogLocationException : BaseAddInException
    {
        public InvalidSqlLogLocationException() : base(179, "<Invalid SQL log location>")
        {
        }
    }
}
