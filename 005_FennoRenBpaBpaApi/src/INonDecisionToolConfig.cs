/*
 * Declares the same configuration members as IDecisionToolConfig, in a different order. Memory
 * connection headers form a name-keyed dictionary changed one at a time. Step connection headers
 * form a sequence replaced whole. Data remapping runs through an entry id mapper and the globals
 * config store.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface INonDecisionToolConfig : global::FennoRen.Bpa.BpaApi.IToolConfig
    {
        void ImportDataRemapping(
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore);
        void ExportDataRemapping(
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore);
        IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders();
        bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader);
        IEnumerable<IToolConnectionHeader> GetConnectionHeaders();
        void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders);
        IEnumerable<IStepParameterMapping> GetInputRuntimeParameters(
            IEnumerable<IStepEditor> availableSteps);
        bool HasOutput();
        void SetName(string name);
        void SetDescription(string description);
    }
}
