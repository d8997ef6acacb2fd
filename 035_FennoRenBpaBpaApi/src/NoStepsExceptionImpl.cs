/*
 * Reports a task flow with no steps, using a fixed message.
 */
namespace FennoRen.Bpa.BpaApi
{
    class NoStepsExceptionImpl : NoStepsException
    {
        public override string Message => "The task flow contains no step";
    }
}
