using System;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;

namespace FennoRen.Bpa.BpaApi
{
    internal interface INativeTksBasedImportExportParams
    {
        IntPtr ClientConnectorIntPtr { get; set; }
        IntPtr StoreMainIntPtr { get; set; }
        IntPtr StoreRepositoryIntPtr { get; set; }
        IntPtr StoreLogIntPtr { get; set; }
        ShowMessageBoxHandler ShowMessageBox { get; set; }
        ImportSolutionPackageHandler CustomiseImportingSolutionPackage { get; set; }
        GetFileTimeHandler GetTimeNow { get; set; }
        string CurrentUserName { get; set; }
        string TksBasedFilePath { get; set; }
        GetSolutionPasswordHandler GetSolutionPassword { get; set; }
        IntPtr Hwnd { get; set; }
        IImportEntryId CurrentUserEid { get; set; }
        IImportEntryId[] ContextEids { get; set; }
        IExportDialogProgressDialogWrapper ImportProgressHandlers { get; set; }
        TableOfContentExportEntryHeaderMappingDelegate ImportUserEntryImportActionMapper { get; set; }
        TableOfContentExportEntryHeaderMappingByRefDelegate ExportUserEntriesProcessor { get; set; }
        IntPtr ExportSolutionDialogGCHandle { get; set; }
        bool DisableOnImport { get; set; }
        bool ImportTasks { get; set; }
    }
}
