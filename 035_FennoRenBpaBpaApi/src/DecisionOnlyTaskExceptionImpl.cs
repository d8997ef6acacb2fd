/*
 * Reports a task flow made of a single decision step, using a fixed message.
 */
namespace FennoRen.Bpa.BpaApi
{
    class DecisionOnlyTaskExceptionImpl : DecisionOnlyTaskException
    {
        public DecisionOnlyTaskExceptionImpl()
        { }

        public override string Message => "The task flow contains only single decision step";
    }
}
