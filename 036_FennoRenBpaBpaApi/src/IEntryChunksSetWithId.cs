/*
 * Pairs an entry's identifier with its chunk set data.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IEntryChunksSetWithId
    {
        IEntryId Id { get; }
        IEntryChunksSet Data { get; }
    }
}
