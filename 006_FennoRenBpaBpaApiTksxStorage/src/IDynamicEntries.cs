namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// The entries of a .tksx file that can be read and written.
    /// </summary>
    interface IDynamicEntries : IWritableEntiresSet, IReadableEntriesSet
    {
    }
}
