/*
 * Abstract exception for a task that has no steps, with no message.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class NoStepsException : ApplicationException
    {
        protected NoStepsException()
        {

        }
    }
}
