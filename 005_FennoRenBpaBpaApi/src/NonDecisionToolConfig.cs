/*
 * Tool configuration for ordinary steps: each member hands the one IToolConfigData given at
 * construction to a specialised service, which does the work through the step's tool
 * configuration. Runtime parameters and output come from the input-parameters service, name and
 * description from the step name service, import and export remapping from the remapping service,
 * and connection headers from the connection list service. Name, description and remapping calls
 * replace StepData on that shared object, so a caller holding the same config data sees the new
 * chunks afterwards.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class NonDecisionToolConfig : INonDecisionToolConfig
    {
        /// <summary>
        /// Shared with the caller that built this config; the services read its StepData and
        /// replace it.
        /// </summary>
        private readonly IToolConfigData _configData;
        private readonly IInputRuntimeParametersService _inputRuntimeParametersService;
        private readonly IStepNameService _stepNameService;
        private readonly IStepImportDataRemapping _stepImportDataRemapping;
        private readonly IStepConnectionListService _stepConnectionListService;

        public NonDecisionToolConfig(
            IToolConfigData configData,
            IInputRuntimeParametersService inputRuntimeParametersService,
            IStepNameService stepNameService,
            IStepImportDataRemapping stepImportDataRemapping,
            IStepConnectionListService stepConnectionListService)
        {
            _configData = configData;
            _inputRuntimeParametersService = inputRuntimeParametersService;
            _stepNameService = stepNameService;
            _stepImportDataRemapping = stepImportDataRemapping;
            _stepConnectionListService = stepConnectionListService;
        }

        /// <summary>
        /// Import and export run the same remapping path with a different operation. Both replace
        /// StepData with the tool's result unless remapping is skipped.
        /// </summary>
        public void ImportDataRemapping(
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore)
        {
            _stepImportDataRemapping.ImportDataRemapping(_configData, entryIdMapper, globalsConfigStore);
        }

        public void ExportDataRemapping(
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore)
        {
            _stepImportDataRemapping.ExportDataRemapping(_configData, entryIdMapper, globalsConfigStore);
        }

        public IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders()
        {
            return _stepConnectionListService.GetMemoryConnectionHeaders(_configData);
        }

        public bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            return _stepConnectionListService.ReplaceMemoryConnectionHeader(_configData, targetConnectionName, newConnectionHeader);
        }

        public IEnumerable<IToolConnectionHeader> GetConnectionHeaders()
        {
            return _stepConnectionListService.GetConnectionHeaders(_configData);
        }

        public void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            _stepConnectionListService.SetConnectionHeaders(_configData, connectionHeaders);
        }

        /// <summary>
        /// Each call asks the tool anew and nothing is cached here, so a call made after SetName or
        /// a remapping reflects the updated chunks.
        /// </summary>
        public IEnumerable<IStepParameterMapping> GetInputRuntimeParameters(
            IEnumerable<IStepEditor> availableSteps)
        {
            var res = _inputRuntimeParametersService.All(_configData, availableSteps);
            return res;
        }

        public bool HasOutput()
        {
            var res = _inputRuntimeParametersService.HasOutput(_configData);
            return res;
        }

        /// <summary>
        /// Name and description go through the tool's configuration object and back, unlike
        /// decision steps, which write them into the chunk set directly.
        /// </summary>
        public void SetName(string name)
        {
            _stepNameService.SetName(_configData, name);
        }

        public void SetDescription(string description)
        {
            _stepNameService.SetDescription(_configData, description);
        }
    }
}
