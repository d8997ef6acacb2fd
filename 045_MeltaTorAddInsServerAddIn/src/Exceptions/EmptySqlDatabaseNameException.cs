/*
 * Signals an empty SQL database name, passing fixed code 177 and its message to the base.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class EmptySqlDatabaseNameException : BaseAddInException
    {
        public EmptySqlDatabaseNameException() : base(177, "<SQL database name cannot be empty>")
        {
        }
    }
}
