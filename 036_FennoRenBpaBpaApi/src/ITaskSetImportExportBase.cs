/*
 * Gives the importer and the exporter one shared set of message box handlers.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskSetImportExportBase
    {
        IMessageBoxHandlers MessageBoxHandlers { get; }
    }
}
