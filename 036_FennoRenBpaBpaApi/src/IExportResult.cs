/*
 * The outcome of an export: whether it completed and the exported file.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IExportResult
    {
        bool IsCompleted { get; }
        string ExportedFile { get; }
    }
}
