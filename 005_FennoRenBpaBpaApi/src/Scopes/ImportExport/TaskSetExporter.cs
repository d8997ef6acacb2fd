/*
 * Exports the entries given by context ids to a task set file through a lazily created native
 * exporter, and can also produce a solution file. Export runs the _export closure built in the
 * constructor. That closure gets a fresh parameter builder, applies the base-class setup, fills in
 * ids, file path and callbacks, and runs the native export inside DoImportExportsParamsJob. The
 * handler properties are read through small wrapper delegates when the native side calls them, so
 * they can be set or changed after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using IWCLTCPLib;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class TaskSetExporter: TaskSetImportExportBase, ITaskSetExporter
    {
        private readonly Func<string, IExportResult> _export;
 
        public TaskSetExporter(
            IEnumerable<IEntryId> contextIds,
            bool isSolutionExport, 
            Lazy<NativeTksBasedExporter> tksBasedExporter,
            IInternalTaskSetImportProgressHandlers taskSetImportProgress,
            Func<NativeTksBasedImportExportParamsBuilder> nativeTksBasedImportArgsFactory,
            IMessageBoxHandlers messageBoxHandlers,
            ExportSpecifictionFactory exportSpecificationFactory): base(messageBoxHandlers, taskSetImportProgress)
        {
            // Without a handler the password callback returns null.
            GetSolutionPasswordHandler mapSolutionPassword = () => OnGetSolutionPasswordHandler?.Invoke();
            // Reads the property on each call; without a handler the result is null.
            Func<object, object, string> mapSolutionNoUIInteractive = (a, b) => SolutionExportDialogNoUICallback?.Invoke(a, b);
            // The entries are replaced only if the handler returns true; otherwise (or without a
            // handler) the native list is left as it was.
            TableOfContentExportEntryHeaderMappingByRefDelegate onTableOfContentProcessing =
                (ref TableOfContentExportEntryHeader[] entries) =>
                {
                    // The export specification is built over the native entries; GetUpdatedEntries
                    // supplies the replacement array that goes back by ref.
                    var iExportSpecification = exportSpecificationFactory(entries);
                    var result = OnTableOfContentProcessingHandler?.Invoke(iExportSpecification) == true;
                    if (result)
                    {
                        entries = iExportSpecification.GetUpdatedEntries();
                    }
                    return result;
                };

            _export = (tksBasedFilePath) =>
            {
                var tksBasedImportProcessingArgsBuilder = nativeTksBasedImportArgsFactory();
                Initialize(tksBasedImportProcessingArgsBuilder);
                tksBasedImportProcessingArgsBuilder.ContextIds = contextIds.ToList();
                // A solution export writes the task set to a new temporary file, and the caller's
                // path is used only to name the solution file.
                tksBasedImportProcessingArgsBuilder.TksBasedFilePath = isSolutionExport ? System.IO.Path.GetTempFileName() : tksBasedFilePath;
                tksBasedImportProcessingArgsBuilder.GetSolutionPasswordCallback = mapSolutionPassword;
                tksBasedImportProcessingArgsBuilder.SolutionExportDialogNoUICallback = mapSolutionNoUIInteractive;
                tksBasedImportProcessingArgsBuilder.ExportUserEntriesProcessor = onTableOfContentProcessing;
                IExportResult exportResult = null;
                // The delegate runs with the finished parameters; the native exporter is created
                // on the first Value access here.
                tksBasedImportProcessingArgsBuilder.DoImportExportsParamsJob(exportParameters =>
                {
                    var x86 = tksBasedExporter.Value;
                    var exportedResult = x86.Export(exportParameters);
                    if (exportedResult.IsSucceeded && isSolutionExport)
                    {
                        // For example, "out.tks" gives a solution path of "out.tkss". The
                        // MakeSolution result replaces the export result; if the export failed, no
                        // solution is made and the failed result is returned.
                        var solutionFilePath = tksBasedFilePath + 's';
                        exportedResult = x86.MakeSolution(solutionFilePath, exportParameters);
                    }

                    exportResult = new ExportCallResult(exportedResult);
                });

                // If the job never invoked the delegate, exportResult is still null, and an
                // exception is thrown instead of returning null.
                if (exportResult == null)
                {
                    throw new ApplicationException("exportResult is not set");
                }

                return exportResult;
            };
        }

        public IExportResult Export(string filePath)
        {
            return _export(filePath);
        }

        public Func<IExportSpecifiction, bool> OnTableOfContentProcessingHandler { get; set; }

        public Func<string> OnGetSolutionPasswordHandler { get; set; }

        public Func<object, object, string> SolutionExportDialogNoUICallback { get; set; }
    }
}
