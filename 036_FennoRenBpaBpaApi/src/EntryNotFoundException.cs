/*
 * Abstract base for exceptions raised when an entry cannot be found.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class EntryNotFoundException : ApplicationException
    {
        public EntryNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Only subclasses can set this, and it stays null until they do.
        /// </summary>
        public IEntryId NotFoundEntryId { get; protected set; }
    }
}
