/*
 * Abstract exception, built with a message, for an encryption key that is not valid.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class InvalidEncyptionKeyException : ApplicationException
    {
        public InvalidEncyptionKeyException(string message) : base(message)
        {
        }
    }
}
