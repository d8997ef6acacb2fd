/*
 * Abstract exception for a step with no connection; derived types report the step's name.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class OrphanStepException : ApplicationException
    {
        protected OrphanStepException()
        {

        }
        public abstract string StepName { get; }
    }
}
