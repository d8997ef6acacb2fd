/*
 * Exports the table of contents of one entry. The constructor builds a single delegate for this.
 * On each call it gets a fresh parameter builder, limits its context to the requested entry and
 * lets the builder run the job. Inside the builder's callback, the native exporter reads the
 * contents. ExportEntryTableOfContent only forwards to that delegate.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using FennoRen.Bpa.BpaApi.NativeStructures;
using FennoRen.Bpa.BpaApi.Scopes.ImportExport;

namespace FennoRen.Bpa.BpaApi
{
    class EntryTableOfContentExporter : IEntryTableOfContentExporter
    {
        private readonly Func<IEntryId, TableOfContentExportEntryHeader[]> _exportEntry;
        public EntryTableOfContentExporter(Lazy<NativeTksBasedExporter> tksBasedExporter, IInternalTaskSetImportProgressHandlers taskSetImportProgress,
            Func<NativeTksBasedImportExportParamsBuilder> nativeTksBasedImportArgsFactory, IMessageBoxHandlers messageBoxHandlers, ExportSpecifictionFactory exportSpecificationFactory)
        {
            _exportEntry = (IEntryId entryId) =>
            {
                NativeTksBasedImportExportParamsBuilder nativeTksBasedImportExportParamsBuilder = nativeTksBasedImportArgsFactory();
                nativeTksBasedImportExportParamsBuilder.ContextIds = new List<IEntryId>
                {
                    entryId
                };
                TableOfContentExportEntryHeader[] tableOfContent = null;
                // The result is captured inside the callback. If the builder never calls it, or
                // the exporter returns null, tableOfContent stays null and the check below throws.
                nativeTksBasedImportExportParamsBuilder.DoImportExportsParamsJob(exportParameters =>
                {
                    // The Lazy creates the exporter on the first export and reuses it afterwards.
                    NativeTksBasedExporter value = tksBasedExporter.Value;
                    tableOfContent =  value.GetTableOfContentFromNonSolutionItem(exportParameters);
                });
                if(tableOfContent == null)
                    throw new ApplicationException("TableOfContent not exported correctly - got null");
                return tableOfContent;
            };
        }

        public TableOfContentExportEntryHeader[] ExportEntryTableOfContent(IEntryId entryId)
        {
            return _exportEntry(entryId);
        }

    }
}
