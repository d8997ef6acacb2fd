/*
 * Gives decision steps the same tool-config surface as other steps, but without a tool
 * configuration host: they report no runtime parameters, no output and no connections, import and
 * export remapping do nothing, and the name and description are written straight into the step's
 * chunk set held by the config data.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal class DecisionToolConfig : IDecisionToolConfig
    {
        private readonly IToolConfigData _configData;

        public DecisionToolConfig(IToolConfigData configData)
        {
            _configData = configData;
        }

        public IEnumerable<IStepParameterMapping> GetInputRuntimeParameters(
            IEnumerable<IStepEditor> availableSteps)
        {
            return Enumerable.Empty<IStepParameterMapping>();
        }

        public void ImportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore)
        {
        }

        public bool HasOutput()
        {
            return false;
        }

        public void ExportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore)
        {
        }

        /// <summary>
        /// The name goes directly into StepData rather than through the tool's configuration
        /// object, so no host round trip happens here.
        /// </summary>
        public void SetName(string name)
        {
            _configData.StepData.AddName(name);
        }

        public void SetDescription(string description)
        {
            _configData.StepData.AddDescription(description);
        }

        public IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders()
        {
            return new Dictionary<string, IToolConnectionHeader>();
        }

        public IEnumerable<IToolConnectionHeader> GetConnectionHeaders()
        {
            return Enumerable.Empty<IToolConnectionHeader>();
        }

        /// <summary>
        /// Decision steps expose empty connection lists, so setting or replacing a connection
        /// throws; callers must check the step kind first.
        /// </summary>
        public void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders)
        {
            throw new System.NotSupportedException("Decision step does not support connections");
        }

        public bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            throw new System.NotSupportedException("Decision step does not support connections");
        }
    }
}
