/*
 * Signals an invalid internal store location, passing fixed code 174 and its message to the base.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InvalidInternalLocationException : BaseAddInException
    {
        public InvalidInternalLocationException() : base(174, "<Invalid Internal Store Location>")
        {
        }
    }
}
