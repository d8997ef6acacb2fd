using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Options for StepEditor.ImportData; a default instance comes from NewImportDataOptions.
    /// </summary>
    public class ImportDataOptions : IImportDataOptions
    {
        /// <summary>
        /// Packed step data chunks to import
        /// </summary>
        public byte[] PackageBinary { get; set; }
        /// <summary>
        /// Remapping references in step parameters
        /// </summary>
        public Func<IEntryId, IEntryId> EntryMapper { get; set; }

        /// <summary>
        /// Decides if the current step name is kept instead of the imported one
        /// </summary>
        public bool PersistStepName { get; set; }
    }
}
