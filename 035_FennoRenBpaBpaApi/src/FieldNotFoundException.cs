/*
 * A plain exception type that passes its message to the base Exception.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class FieldNotFoundException : Exception
    {
        public FieldNotFoundException(string message) : base(message)
        {
        }
    }
}
