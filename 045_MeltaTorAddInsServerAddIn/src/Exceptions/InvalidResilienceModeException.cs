/*
 * Signals that no resilience mode was selected, passing code 183 and its prompt to the base.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InvalidResilienceModeException : BaseAddInException
    {
        public InvalidResilienceModeException() : base(183, "<Please select resilience mode>")
        {
        }
    }
}
