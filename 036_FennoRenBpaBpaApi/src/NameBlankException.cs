/*
 * Abstract exception for a blank name. It keeps the rejected name and returns it through
 * ParamName, next to the message and the inner exception.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class NameBlankException : ApplicationException
    {
        protected NameBlankException(string invalidName, string message, Exception inner) : base(message, inner)
        {
            this._invalidName = invalidName;
        }
        private readonly string _invalidName;
        public string ParamName => _invalidName;
    }
}
