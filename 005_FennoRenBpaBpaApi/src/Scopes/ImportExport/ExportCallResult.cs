/*
 * Presents a native export result as IExportResult: completion mirrors IsSucceeded and the
 * exported file path is passed through unchanged.
 */
using IWCLTCPLib;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    public class ExportCallResult : IExportResult
    {
        private readonly ExportResult _exportResult;

        public ExportCallResult(ExportResult exportResult)
        {
            _exportResult = exportResult;
        }

        public bool IsCompleted => _exportResult.IsSucceeded;

        public string ExportedFile => _exportResult.ExportedFile;
    }
}
