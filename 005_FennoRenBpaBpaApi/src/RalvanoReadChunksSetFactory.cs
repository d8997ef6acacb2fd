/*
 * Declares a delegate building a RALVANO entry chunks set from an IEntryChunksSet.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate RALVANO.StrongTypes.BpaApi.IRalvanoEntryChunksSet RalvanoReadChunksSetFactory(IEntryChunksSet entryChunksSet);
}
