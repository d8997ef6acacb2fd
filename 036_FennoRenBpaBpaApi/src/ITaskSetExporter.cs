/*
 * Exports a task set to a base file path, using callbacks for the solution password, dialog
 * answers and a bool decision per table-of-contents entry.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface ITaskSetExporter : ITaskSetImportExportBase
    {
        IExportResult Export(string filePathBaseName);

        Func<string> OnGetSolutionPasswordHandler { get; set; }

        Func<object, object, string> SolutionExportDialogNoUICallback { get; set; }

        Func<IExportSpecifiction, bool> OnTableOfContentProcessingHandler { get; set; }
    }
}
