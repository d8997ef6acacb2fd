/*
 * Gives a typed view of a shortcut group's raw entry chunk set. The name goes through the set's
 * name accessors, and the index and timestamps are stored as tagged chunks.
 * ShortcutGroupCreationService uses the Index getter and setter to sort and renumber groups.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    using System;

    internal class ShortcutGroupChunksSet : IShortcutGroupChunksSet
    {
        private readonly IEntryChunksSet _chunksSet;

        public ShortcutGroupChunksSet(IEntryChunksSet chunksSet)
        {
            _chunksSet = chunksSet;
        }

        public IEntryChunksSet ChunksSet => _chunksSet;

        public string Name
        {
            get => _chunksSet.GetName();
            set => _chunksSet.AddName(value);
        }

        public int Index
        {
            get => _chunksSet.GetDWORDChunk("INDX");
            set => _chunksSet.AddDWORDChunk("INDX", value);
        }

        public DateTime CreatedAt
        {
            get => _chunksSet.GetLocalFileTimeChunk("TIME");
            set => _chunksSet.AddFileTimeChunk("TIME", value);
        }

        public DateTime UpdatedAt
        {
            get => _chunksSet.GetLocalFileTimeChunk("UPDT");
            set => _chunksSet.AddFileTimeChunk("UPDT", value);
        }
    }
}
