/*
 * Wraps an entry chunks set so that the permission count and the raw permission bytes read and
 * write the CONT and PERM chunks directly.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace FennoRen.Bpa.BpaApi
{
  internal class FolderPerimissionsChunksSet : IFolderPerimissionsChunksSet
  {
    private readonly IEntryChunksSet _chunksSet;

    public FolderPerimissionsChunksSet(IEntryChunksSet chunksSet) => _chunksSet = chunksSet;

    public int Count
    {
      get => _chunksSet.GetDWORDChunk("CONT");
      set => _chunksSet.AddDWORDChunk("CONT", value, false);
    }

    public byte[] Permissions
    {
      get => _chunksSet.GetChunk("PERM");
      set => _chunksSet.AddChunk("PERM", value, false);
    }

    /// <summary>
    /// UpdatedAt is a plain auto-property and is not stored in the chunks set.
    /// </summary>
    public DateTime UpdatedAt { get; set; }
  }
}
