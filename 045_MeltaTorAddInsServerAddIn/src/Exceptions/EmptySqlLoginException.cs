/*
 * Signals an empty SQL login, passing fixed code 176 and its message to the base.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class EmptySqlLoginException : BaseAddInException
    {
        public EmptySqlLoginException() : base(176, "<Cannot use empty SQL login>")
        {
        }
    }
}
