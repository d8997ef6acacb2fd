/*
 * Abstract exception for a reached server license limit. It always carries the fixed message
 * "Server licenses limit reached" and keeps the class of object that hit the limit.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class ServerOutOfLicensesException : ApplicationException
    {
        protected ServerOutOfLicensesException(ServerOutOfLicensesExceptionObjectClass objectClass) : base("Server licenses limit reached")
        {
            ObjectClass = objectClass;
        }

        public ServerOutOfLicensesExceptionObjectClass ObjectClass { get; }
    }
}
