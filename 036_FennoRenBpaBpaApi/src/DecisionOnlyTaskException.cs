/*
 * Exception with no message, constructible only from derived types (protected constructor).
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class DecisionOnlyTaskException : ApplicationException
    {
        protected DecisionOnlyTaskException()
        {

        }
    }
}
