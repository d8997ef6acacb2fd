namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Repräsentiert einen Eintrag, der in den Stores geschrieben und gelesen wird.
    /// </summary>
    public interface IEntry
    {
        /// <summary>
        ///     Nimmt die <see cref = "IEntryId" /> zurück.
        /// </summary>
        IEntryId EntryId { get; }
    }
}
