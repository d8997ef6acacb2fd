/*
 * Abstract base for logon failures that carries a message and the exception that caused it.
 */
using System;
namespace FennoRen.Bpa.BpaApi
{
    public abstract class LogonException : ApplicationException
    {
        public LogonException(string message, Exception inner) : base(message, inner)
        {
        }
    }


}
