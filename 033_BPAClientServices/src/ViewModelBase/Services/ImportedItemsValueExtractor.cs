using System;
using System.Collections.Generic;
using System.Linq;
using BPAClientServices.Model;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Imports an export file into a folder through the folder's task set importer and passes the
    /// importer's progress, the question which existing objects to replace, and the end of the
    /// import on to the import dialog. With no folder only the file's global objects are imported
    /// (no tasks), through the importer of the root folder.
    /// </summary>
    public class ImportedItemsValueExtractor : IImportedItemsValueExtractor
    {
        private readonly IFolderUtils _folderUtils;
        private readonly IBpaSession _session;

        public ImportedItemsValueExtractor(IFolderUtils folderUtils, IBpaSession session)
        {
            _folderUtils = folderUtils;
            _session = session;
        }

        public event Func<bool> OnDisableOnImport;
        public event Action OnHide;
        public event StepItHandler OnStepIt;
        public event SetRangeHandler OnSetRange;
        public event EventHandler ImportFinished;
        public event ConfirmObjectReplaceHandler OnItemMappingHandler;

        public void Import(string path, IRegularFolder folder)
        {
            var importer = (folder ?? (IRegularFolder)_session.RootFolder).NewTaskSetImporter();
            var progress = importer.ImportProgressHandlers;
            progress.OnStepIt = n => OnStepIt?.Invoke(n);
            progress.OnSetRange = (min, max) => OnSetRange?.Invoke(min, max);
            progress.OnHide = () => OnHide?.Invoke();
            progress.OnFinish = () => ImportFinished?.Invoke(this, EventArgs.Empty);
            importer.DisableOnImportHandler = () => OnDisableOnImport?.Invoke() ?? false;
            var folderPath = _folderUtils.GetFullPath(folder);
            importer.ImportItemMappingHandler = (IEnumerable<IImportItemHeader> entries, ref bool cancelImport) =>
            {
                var handler = OnItemMappingHandler;
                if (handler == null)
                    return;
                var objects = entries.Select(e => new ObjectToReplace(e)).ToList();
                handler(folderPath, objects, ref cancelImport);
            };
            importer.Import(path, folder != null);
        }
    }
}
