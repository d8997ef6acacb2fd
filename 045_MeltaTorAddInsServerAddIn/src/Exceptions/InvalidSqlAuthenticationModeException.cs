/*
 * Signals an invalid SQL authentication mode, handing fixed code 175 and its message to the base
 * exception.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InvalidSqlAuthenticationModeException : BaseAddInException
    {
        public InvalidSqlAuthenticationModeException() : base(175, "<Invalid SQL authentication mode>")
        {
        }
    }
}
