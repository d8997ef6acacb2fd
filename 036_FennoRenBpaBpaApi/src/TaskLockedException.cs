/*
 * Abstract exception for a locked task, raised without a message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class TaskLockedException : ApplicationException
    {
        protected TaskLockedException()
        {

        }
    }
}
