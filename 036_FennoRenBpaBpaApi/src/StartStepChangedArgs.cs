/*
 * Event data holding the previous and the new start step of a change, both fixed at construction.
 */
namespace FennoRen.Bpa.BpaApi
{
    public class StartStepChangedArgs
    {
        public StartStepChangedArgs(IStepEditor oldStartStep, IStepEditor newStartStep)
        {
            this.OldStartStep = oldStartStep;
            this.NewStartStep = newStartStep;
        }
        public IStepEditor OldStartStep { get;}
        public IStepEditor NewStartStep { get;  }
    }
}
