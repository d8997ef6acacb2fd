/*
 * Imports from a file, with callbacks to remap solution packages, map or cancel items through
 * ImportItemMappingHandler, and choose whether imported tasks are disabled.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    public interface ITaskSetImporter : ITaskSetImportExportBase
    {
        void Import(string filePath, bool importTasks);

        Func<object, bool> OnSolutionPackageRemappingHandler { get; set; }

        ITaskSetImportProgressHandlers ImportProgressHandlers { get; }

        ImportItemMappingHandler ImportItemMappingHandler { get; set; }

        Func<bool> DisableOnImportHandler { get; set; }
    }
}
