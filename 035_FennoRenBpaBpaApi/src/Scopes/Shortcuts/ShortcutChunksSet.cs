/*
 * Gives a typed view of one shortcut's raw entry chunk set. Each property reads or writes a single
 * chunk identified by a four-letter tag, and the name uses the set's dedicated name accessors. The
 * class keeps no copies of its own, so every change shows up in ChunksSet, which is what the
 * repository saves.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Shortcuts
{
    internal class ShortcutChunksSet : IShortcutChunksSet
    {
        private readonly IEntryChunksSet _chunksSet;
        private readonly IEntryIdFactory _entryIdFactory;

        public ShortcutChunksSet(IEntryChunksSet chunksSet, IEntryIdFactory entryIdFactory)
        {
            _chunksSet = chunksSet;
            _entryIdFactory = entryIdFactory;
        }

        public IEntryChunksSet ChunksSet => _chunksSet;

        public string Name
        {
            get => _chunksSet.GetName();
            set => _chunksSet.AddName(value);
        }

        public IEntryId TargetEntryId
        {
            // The raw chunk is passed through the entry id factory on each read to produce an
            // IEntryId.
            get => _entryIdFactory.CreateEntryId(_chunksSet.GetEntryIdChunk("FOLD"));
            set => _chunksSet.AddEntryIdChunk("FOLD", value);
        }

        public int Index
        {
            get => _chunksSet.GetDWORDChunk("INDX");
            set => _chunksSet.AddDWORDChunk("INDX", value);
        }

        public int IconIndex
        {
            get => _chunksSet.GetDWORDChunk("IMGN");
            set => _chunksSet.AddDWORDChunk("IMGN", value);
        }

        public Guid IconGuid
        {
            get => _chunksSet.GetGuidChunk("IMGG");
            set => _chunksSet.AddGuidChunk("IMGG", value);
        }

        public Guid ToolCategoryIconGuid
        {
            // This is the only getter that checks for presence first: with no TCIG chunk it
            // returns Guid.Empty instead of reading the chunk.
            get => _chunksSet.IsChunkPresent("TCIG") ? _chunksSet.GetGuidChunk("TCIG") : Guid.Empty;
            set => _chunksSet.AddGuidChunk("TCIG", value);
        }

        public string ToolCategoryName
        {
            get => _chunksSet.GetTextChunk("TCIN");
            set => _chunksSet.AddTextChunk("TCIN", value);
        }

        public DateTime CreatedAt
        {
            // The value is read back as local file time but written through AddFileTimeChunk;
            // UpdatedAt uses the same pair.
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
