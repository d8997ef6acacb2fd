/*
 * Abstract exception, built with a message, raised for a locked entry.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class EntryLockedException : ApplicationException
    {
        public EntryLockedException(string message) : base(message)
        {
        }
    }
}
