/*
 * Declares a decision tool's configuration: its connections, both as a name-keyed dictionary and
 * as a sequence, data remapping on import and export through an entry id mapper, runtime input
 * parameters, name and description. INonDecisionToolConfig declares the same members.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IDecisionToolConfig : global::FennoRen.Bpa.BpaApi.IToolConfig
    {
        IEnumerable<IStepParameterMapping> GetInputRuntimeParameters(
            IEnumerable<IStepEditor> availableSteps);
        void ImportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
        bool HasOutput();
        void ExportDataRemapping(EntryIdMapperDelegate entryIdMapper, IConfigStore globalsConfigStore);
        void SetName(string name);
        void SetDescription(string description);
        IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders();
        IEnumerable<IToolConnectionHeader> GetConnectionHeaders();
        void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders);
        bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader);
    }
}
