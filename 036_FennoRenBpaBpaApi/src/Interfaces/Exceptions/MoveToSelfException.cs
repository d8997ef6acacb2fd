/*
 * Exception for moving an item into itself, with a fixed English message.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Interfaces.Exceptions
{
    public class MoveToSelfException : ApplicationException
    {
        public MoveToSelfException() : base("Cannot move into itself")
        {
        }
    }

}
