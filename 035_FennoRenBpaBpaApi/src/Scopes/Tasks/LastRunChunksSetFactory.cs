/*
 * Builds last-run data from an entry's chunk set.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
  using FennoRen.Gpia;
  using System.ComponentModel.Composition;

  internal delegate ILastRunChunksSet LastRunChunksSetFactory(IEntryChunksSet chunksSet);
}
