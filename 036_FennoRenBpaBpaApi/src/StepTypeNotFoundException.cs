/*
 * Exception for a step whose type cannot be found, built from a message and an inner exception.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class StepTypeNotFoundException : ApplicationException
    {
        protected StepTypeNotFoundException(string stepName, string toolName, string message, Exception inner) : base(message, inner)
        {
        }
    }
}
