/*
 * Abstract exception for a duplicate id; derived types report the offending id.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class IdNotUniqueException : ApplicationException
    {
        protected IdNotUniqueException()
        {

        }
        public abstract string InvalidId { get; }
    }
}
