/*
 * Abstract exception that carries a message, for a connection data manager operation.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class ConnectionDataManagerNotImplementedException : ApplicationException
    {
        public ConnectionDataManagerNotImplementedException(string message) : base(message)
        {

        }
    }
}
