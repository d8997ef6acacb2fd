namespace Dtl.Config.Interfaces
{
    /// <summary>
    /// The transformation being edited.
    /// </summary>
    public interface IDtlConfiguration
    {
        Dtl.Shared.DataObjects.Transformation Transformation { get; set; }

        /// <summary>
        /// Drops the mappings, which no longer fit once the source or output structure changes.
        /// </summary>
        void Clear();
    }
}
