/*
 * Abstract exception for a name that is too long. It keeps the rejected name in ParamName, and
 * derived types supply the allowed MaxLength.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class NameTooLongException : ApplicationException
    {
        public abstract int MaxLength { get; }

        protected NameTooLongException(string invalidName, string message, Exception inner) :
            base(message, inner)
        {
            this.ParamName = invalidName;
        }

        public string ParamName { get; }
    }
}
