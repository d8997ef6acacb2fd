/*
 * Concrete exception for failures while running a task, wrapping the underlying cause.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class TaskRunException : ApplicationException
    {
        public TaskRunException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
