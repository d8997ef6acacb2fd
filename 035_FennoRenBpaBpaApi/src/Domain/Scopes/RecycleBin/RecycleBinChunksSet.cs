/*
 * Presents a recycle-bin entry's name as a property stored inside a shared entry chunk set. The
 * name lives in the text chunk keyed "NAME": reading Name fetches that chunk, and assigning it
 * adds the chunk back through the same set.
 */
using FennoRen.Bpa.BpaApi.Extensions;

namespace FennoRen.Bpa.BpaApi.Domain.Scopes.RecycleBin
{
    internal class RecycleBinChunksSet
    {
        private const string NameChunk = "NAME";

        private readonly IEntryChunksSet entryChunksSet;
        private readonly IEntryIdFactory entryIdFactory;

        public string Name { get => entryChunksSet.GetTextChunk(NameChunk); set => entryChunksSet.AddTextChunk(NameChunk, value); }
        
        public RecycleBinChunksSet(
            IEntryChunksSet entryChunksSet,
            IEntryIdFactory entryIdFactory
        )
        {
            this.entryChunksSet = entryChunksSet;
            this.entryIdFactory = entryIdFactory;
        }
    }
}
