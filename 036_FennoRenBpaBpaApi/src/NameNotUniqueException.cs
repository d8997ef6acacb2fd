using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Abstract exception for a duplicate name; derived types report the offending name.
    /// </summary>
    public abstract class NameNotUniqueException : ApplicationException
    {
        protected NameNotUniqueException()
        {

        }
        public abstract string InvalidName { get; }
    }
}
