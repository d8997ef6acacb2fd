namespace FennoRen.Bpa.BpaApi
{
  /// <summary>
  /// ExportEntryUserSelection - A selection option which aligns to the original BPA API specification.
  /// </summary>
  public enum ExportEntryUserSelection
  {
        /// <summary>
        /// Numeric values are stored and compared; keep them fixed.
        /// </summary>
        New = 0,
        Replace = 1,
        /// <summary>
        /// Will not replace conflicting or an entry with the same name. If one does exist, will ABORT operations completely
        /// </summary>
        Ignore = 2,
        /// <summary>
        /// Behaves like ignore in all effects, except will still queue up for export supporting operations such as renaming or advance export services (TKSX archive will contain the object, if it doesnt conflict by name). Used to support merging repositories and allow an overhead storage location (TKSX archive) that may replace existing configs in the store
        /// </summary>
        CreateNew = 3,
        /// <summary>
        /// Informational only, will be returned when ALL operations mark up an entry in this way and no other selection supplied. (for example, installing a ifix when the fix already exists)
        /// </summary>
        Exists = 4,
        // The names other callers use.
        Do_Not_Import = Ignore,
    }
}
