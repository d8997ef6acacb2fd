/*
 * Exception raised with a message when the current user cannot be acquired.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class AcquireCurrentUserException : ApplicationException
    {
        public AcquireCurrentUserException (string message) : base(message)
        {
        }
    }
}
