/*
 * Wraps ApplicationException with a message-only constructor and a message-plus-inner-exception
 * constructor, adding no members.
 */
using System;

namespace MeltaTor.Shared.ExceptionClasses
{
    public class BaseException : ApplicationException
    {
        public BaseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        public BaseException(string message)
            : base(message)
        { }
    }
}
