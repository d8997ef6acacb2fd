/*
 * Abstract exception for a Windows user that is not valid; it has no message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class InvalidWindowsUserException : ApplicationException
    {
        protected InvalidWindowsUserException()
        {

        }
    }
}
