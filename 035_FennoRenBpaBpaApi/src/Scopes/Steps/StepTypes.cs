/*
 * Gives the step types known to the provider root as one list, plus factories for well-known
 * types. The list joins the action, event and condition providers in that order and is built once,
 * on first enumeration. The well-known lookups call the injected factories directly and never look
 * at that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class StepTypes : IInternalStepTypes
    {
        readonly IProvidersRoot _providers;
        readonly Func<Regex, IStepType> _stepTypeFromPatternFactory;
        readonly Func<Guid, IStepType> _stepTypeFromTypeFactory;
        readonly Lazy<IReadOnlyList<IStepType>> _stepTypes;

        public StepTypes(IProvidersRoot providers
            , Func<Guid,IStepType> stepTypeFromTypeFactory
            , Func<Regex, IStepType> stepTypeFromPatternFactory)
        {
            _providers = providers;
            _stepTypeFromPatternFactory = stepTypeFromPatternFactory;
            _stepTypeFromTypeFactory = stepTypeFromTypeFactory;

            // Built once and cached, so providers added to the root after the first enumeration do
            // not appear.
            _stepTypes = new Lazy<IReadOnlyList<IStepType>>(
                () => Enumerable.Empty<IStepType>()
                .Concat(_providers.ActionProviders)
                .Concat(_providers.EventProviders)
                .Concat(_providers.ConditionProviders).ToList()
                );
        }

        public IEnumerator<IStepType> GetEnumerator()
        {
            return _stepTypes.Value.GetEnumerator();
        }

        public IStepType StepTypeWellKnownFromDisplayNamePattern(Regex pattern)
        {
            // Creates a new step type on each call, found by display-name pattern, instead of
            // returning an entry from the cached list.
            var stepType = _stepTypeFromPatternFactory(pattern);
            return stepType;
        }

        public IStepType StepTypeWellKnownFromGuid(Guid type)
        {
            return _stepTypeFromTypeFactory(type);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
