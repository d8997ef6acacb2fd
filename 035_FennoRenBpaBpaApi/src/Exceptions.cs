/*
 * Internal subclasses of PublicOperationException and TaskRunException that add nothing except a
 * constructor passing the message and inner exception to the base.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class PublicOperationExceptionImpl : PublicOperationException
    {
        public PublicOperationExceptionImpl(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
    class TaskRunExceptionImpl : TaskRunException
    {
        public TaskRunExceptionImpl(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
