/*
 * Signals that the current SQL Server account may not create the store, passing code 587 and a
 * message suggesting another login.
 */
using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.AddIns.ServerAddIn.Exceptions
{
    public class InsufficientPermissionException : BaseAddInException
    {
        public InsufficientPermissionException() : base(587, "<You do not have sufficient permission in SQL Server to create the store. Please use SQL Server authentication or log in with another Windows account and try again.>")
        {
        }
    }
}
