/*
 * Reports a blank name; the message defaults to Name is blank, and all arguments go to the base.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class NameBlankExceptionImpl : NameBlankException
    {
        public NameBlankExceptionImpl(string invalidName, string message = "Name is blank", Exception inner = null) : base(invalidName, message, inner)
        {
        }
    }
}
