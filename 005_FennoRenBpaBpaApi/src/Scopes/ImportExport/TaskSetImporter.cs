/*
 * Imports a task set file into a target folder through a lazily created native importer. Import
 * runs a closure built in the constructor. That closure fills a fresh parameter builder with the
 * folder id, file path, object-replacement callback and solution-package callback, then runs the
 * native import inside DoImportExportsParamsJob. ImportItemMappingHandler and
 * DisableOnImportHandler are read on each Import call, and OnSolutionPackageRemappingHandler is
 * read when the native side invokes the package callback.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using IWCLTCPLib;
using IWTYPESLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class TaskSetImporter : TaskSetImportExportBase, ITaskSetImporter
    {
        private readonly Action<string, bool> _import;

        public TaskSetImporter(IRegularFolder targetFolder, 
            Lazy<NativeTksBasedImporter> tksBasedImporter, 
            Func<FennoRen.Bpa.BpaApi.CoreInfrastructure.NativeTksBasedImportExportParamsBuilder> nativeTksBasedImportArgsFactory, 
            IInternalTaskSetImportProgressHandlers taskSetImportProgress,
            IMessageBoxHandlers messageBoxHandlers,
            ObjectReplacementCallbackFactory objectReplacementCallbackFactory) : base(messageBoxHandlers, taskSetImportProgress)
        {
            ImportProgressHandlers = taskSetImportProgress;
            // By default every solution package remapping is accepted.
            OnSolutionPackageRemappingHandler = _ => true;
            _import = (tksBasedFilePath, importTasks) => { 
                var tksBasedImportProcessingArgsBuilder = nativeTksBasedImportArgsFactory();
                Initialize(tksBasedImportProcessingArgsBuilder);
                // The target folder is the only context id for an import.
                tksBasedImportProcessingArgsBuilder.ContextIds = new List<IEntryId>() { targetFolder.EntryId };
                tksBasedImportProcessingArgsBuilder.TksBasedFilePath = tksBasedFilePath;
                tksBasedImportProcessingArgsBuilder.ImportTasks = importTasks;
                // The current ImportItemMappingHandler is captured at each Import call, so it must
                // be set before Import.
                tksBasedImportProcessingArgsBuilder.ImportUserEntryImportActionMapper = objectReplacementCallbackFactory(ImportItemMappingHandler).Callback;
                tksBasedImportProcessingArgsBuilder.ImportSolutionPackageCallback = (int solutionPackageAsIntPtr32Int) =>
                {
                    // The native side passes a GCHandle as a 32-bit integer; it is turned back
                    // into an IntPtr to reach the managed package object.
                    var gcHandle = GCHandle.FromIntPtr(new IntPtr(solutionPackageAsIntPtr32Int));
                    var solutionPackage = gcHandle.Target;
                    var okImportSolutionMapping = OnSolutionPackageRemappingHandler(solutionPackage);
                    // Returns 1 when the handler accepts the mapping and 2 otherwise.
                    return okImportSolutionMapping ? 1 /*odOk*/: 2 /*odCancel*/;
                };
                // The disable-on-import callback is set only when tasks are imported.
                if (importTasks) {
                    tksBasedImportProcessingArgsBuilder.ShowDisableOnImportCallback = DisableOnImportHandler;
                }

                // The native importer is created on the first Value access here.
                tksBasedImportProcessingArgsBuilder.DoImportExportsParamsJob(exportParameters => tksBasedImporter.Value.Import(exportParameters));
            };
        }

        public Func<object, bool> OnSolutionPackageRemappingHandler { get; set; }

        public ITaskSetImportProgressHandlers ImportProgressHandlers { get; }

        public ImportItemMappingHandler ImportItemMappingHandler { get; set; }

        public Func<bool> DisableOnImportHandler { get; set; }

        public void Import(string filePath, bool importTasks = true)
        {
            _import(filePath, importTasks);
        }
    }
}
