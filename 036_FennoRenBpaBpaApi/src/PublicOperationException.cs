/*
 * Abstract base for public operation errors, each built with a message and an inner cause.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class PublicOperationException : ApplicationException
    {
        public PublicOperationException(string message, Exception inner) : base(message, inner)
        {

        }
    }
}
