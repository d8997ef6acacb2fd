/*
 * Holds the parameters for a native TKS-based import or export: raw pointers to the client
 * connector and the main, repository and log stores, and callbacks for message boxes, the current
 * time, solution passwords, progress and user-entry mapping. It also carries user identity and
 * context ids, a file path, a window handle and import flags. It has no logic, so whoever fills it
 * decides every value.
 */
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    class ImportExportDto : global::INativeTksBasedImportExportParams
    {
        public IntPtr ClientConnectorIntPtr { get; set; }
        public IntPtr StoreMainIntPtr { get; set; }
        public IntPtr StoreRepositoryIntPtr { get; set; }
        public IntPtr StoreLogIntPtr { get; set; }
        public ShowMessageBoxHandler ShowMessageBox { get; set; }
        public ImportSolutionPackageHandler CustomiseImportingSolutionPackage { get; set; }
        public GetFileTimeHandler GetTimeNow { get; set; }
        public string CurrentUserName { get; set; }
        public string TksBasedFilePath { get; set; }
        public GetSolutionPasswordHandler GetSolutionPassword { get; set; }
        public IntPtr Hwnd { get; set; }
        public IImportEntryId CurrentUserEid { get; set; }
        public IImportEntryId[] ContextEids { get; set; }
        public IExportDialogProgressDialogWrapper ImportProgressHandlers { get; set; }
        public TableOfContentExportEntryHeaderMappingDelegate ImportUserEntryImportActionMapper { get; set; }
        public TableOfContentExportEntryHeaderMappingByRefDelegate ExportUserEntriesProcessor { get; set; }
        /// <summary>
        /// A GC handle carried as an IntPtr so native code can pass it back unchanged.
        /// </summary>
        public IntPtr ExportSolutionDialogGCHandle { get; set; }
        public bool DisableOnImport { get; set; }
        public bool ImportTasks { get; set; }
    }
}
