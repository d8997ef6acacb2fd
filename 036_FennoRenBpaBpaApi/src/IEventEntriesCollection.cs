/*
 * Event entries with a total count, read in pages by start and size, or all at once.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IEventEntriesCollection
    {
        uint Count { get; }
        IEventEntriesPage GetPage(uint start, uint size);
        IEventEntriesPage GetAll();
    }

}
