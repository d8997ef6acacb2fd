/*
 * Runs a step's import or export data remapping through its tool's import/export services. Both
 * public methods share one path: it takes the step's current chunk data and builds callbacks from
 * the entry ID mapper and the globals store. It then finds the COM store behind that globals
 * store, asks the tool for remapped data and replaces the step's chunk set with the result.
 */
using System;

using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class StepImportDataRemapping : IStepImportDataRemapping
    {
        private readonly IToolConfigHostService _configHostService;
        private readonly EntryChunksSetFactory _chunksSetFactory;
        private readonly ISpecializedImportExportCallbackFactory _importExportCallbackFactory;

        public StepImportDataRemapping(
            EntryChunksSetFactory chunksSetFactory,
            IToolConfigHostService configHostService,
            ISpecializedImportExportCallbackFactory importExportCallbackFactory)
        {
            _chunksSetFactory = chunksSetFactory;
            _configHostService = configHostService;
            _importExportCallbackFactory = importExportCallbackFactory;
        }

        public void ImportDataRemapping(
            IToolConfigData configData,
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore)
        {
            ImportExportDataRemapping(IMPEXP_OPERATION.ACOP_Import, configData, entryIdMapper, globalsConfigStore);
        }

        public void ExportDataRemapping(
            IToolConfigData configData,
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore)
        {
            ImportExportDataRemapping(IMPEXP_OPERATION.ACOP_Export, configData, entryIdMapper, globalsConfigStore);
        }

        private void ImportExportDataRemapping(
            IMPEXP_OPERATION operation,
            IToolConfigData configData,
            EntryIdMapperDelegate entryIdMapper,
            IConfigStore globalsConfigStore)
        {
            _configHostService.DoConfigJob(configData.StepId.Type, (IAPImportExportServices config) =>
            {
                var currentStepData = configData.StepData.GetChunkData();

                var importExportCallback = _importExportCallbackFactory.NewCallbacksWithCustomStore(entryIdMapper, globalsConfigStore);

                // The COM store is looked up in two ways: first from a store provider, then from
                // an IStoreMainDomainCore wrapped in the globals store's ContainedObject.
                var storeMain = (globalsConfigStore as IInProcessComProcessComStoreProvider)?.Store;

                if (storeMain == null)
                {
                    if (globalsConfigStore.ContainedObject is IStoreMainDomainCore storeMainDomain)
                    {
                        storeMain = storeMainDomain.InnerInteropObject;
                    }
                }

                if (storeMain == null)
                {
                    // With no COM store but some contained object, remapping is skipped with a
                    // trace line and StepData stays as it was; with nothing contained at all, the
                    // call throws.
                    if (globalsConfigStore.ContainedObject != null)
                    {
                        System.Diagnostics.Trace.WriteLine("Remapping skipped - only outputDataLength provided");
                        return;
                    }

                    throw new ArgumentException("Can't find comConfigStore instance");
                }

                var newStepData = config.GetImpExpData(storeMain, operation, currentStepData, importExportCallback);

                // StepData is replaced by a new chunk set built from the tool's bytes, so
                // references to the old set no longer track the step.
                configData.StepData = _chunksSetFactory(newStepData);
            });
        }
    }
}
