/*
 * Creates task set exporters by passing the given entry ids to the exporter factory, always with
 * false as its second argument.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Solutions;

namespace FennoRen.Bpa.BpaApi {
    internal class ImportExport : IImportExport {
        private readonly TaskSetExporterFactory taskSetExporterFactory;

        public ImportExport(TaskSetExporterFactory taskSetExporterFactory) {
            this.taskSetExporterFactory = taskSetExporterFactory;
        }

        public ITaskSetExporter NewExporter(IEnumerable<IEntryId> entryIds) {
            return taskSetExporterFactory(entryIds,false);
        }
    }
}
