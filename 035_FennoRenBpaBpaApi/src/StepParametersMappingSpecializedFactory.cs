/*
 * Turns a ParameterMap record into an IStepParameterMapping. Each side becomes a step property
 * holding an entry id built from eidAction, the action name and the parameter name. The two are
 * paired with the source first and the destination second. All three objects come from injected
 * factories.
 */
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class StepParametersMappingSpecializedFactory : IStepParametersMappingSpecializedFactory
    {
        private readonly StepParameterMappingFactory _mappingsFactory;
        private readonly StepPropertyFactory _stepPropertyFactory;
        private readonly IEntryIdFactory _entryIdFactory;

        public StepParametersMappingSpecializedFactory(StepParameterMappingFactory mappingsFactory, StepPropertyFactory stepPropertyFactory, IEntryIdFactory entryIdFactory)
        {
            _mappingsFactory = mappingsFactory;
            _stepPropertyFactory = stepPropertyFactory;
            _entryIdFactory = entryIdFactory;
        }

        public IStepParameterMapping NewMapping(ParameterMap parameterMap)
        {
            var parameterMapFromParamInfo = parameterMap.FromParamInfo;
            var destParamInfo = parameterMap.DestParamInfo;

            // FromParamInfo becomes the mapping's source and DestParamInfo its target, with the
            // same conversion applied to both.
            var from = _stepPropertyFactory(_entryIdFactory.CreateEntryId(parameterMapFromParamInfo.eidAction), parameterMapFromParamInfo.szActionName, parameterMapFromParamInfo.szParamName);
            var dest = _stepPropertyFactory(_entryIdFactory.CreateEntryId(destParamInfo.eidAction), destParamInfo.szActionName, destParamInfo.szParamName);

            return _mappingsFactory(from, dest);
        }
    }
}
