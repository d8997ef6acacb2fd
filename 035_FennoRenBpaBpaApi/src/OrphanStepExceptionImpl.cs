/*
 * Reports an orphan step and names it in the message, e.g. 'Step2' is an orphan.
 */
namespace FennoRen.Bpa.BpaApi
{
    class OrphanStepExceptionImpl : OrphanStepException
    {
        public OrphanStepExceptionImpl(string orphanStepName)
        {
            // StepName is set first because the message below is built from it.
            StepName = orphanStepName;
            Message = "'" + StepName + "' is an orphan";
        }

        public override string StepName { get; }
        public override string Message { get; }
    }
}
