/*
 * Immutable pair of a source and a target step property, created through the
 * StepParameterMappingFactory delegate.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IStepParameterMapping StepParameterMappingFactory(IStepProperty source, IStepProperty target);

    internal class StepParameterMapping : IStepParameterMapping
    {
        public StepParameterMapping(IStepProperty source, IStepProperty target)
        {
            this.Source = source;
            this.Target = target;
        }

        public IStepProperty Source { get; }

        public IStepProperty Target { get; }        
    }
}
