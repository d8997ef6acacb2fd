/*
 * Reports that a task could not be opened because of a tool failure on one step. The message names
 * the tool and the step and asks for the tool to be installed, and the inner exception is kept for
 * the cause.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;
    class StepTypeNotFoundExceptionImp : StepTypeNotFoundException
    {
        public StepTypeNotFoundExceptionImp(string stepName, string toolName, Exception inner = null) : base(stepName, toolName,
            $"Task cannot be opened. Failure in '{toolName}' for step '{stepName}'. "
            + $"Ensure this tool is installed before attempting to open again.",
            inner)
        {
        }
    }
}
