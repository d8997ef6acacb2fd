/*
 * Declares an internal contract that returns server options as an entry chunk set.
 */
using RALVANO.ConfigEntriesClasses;
using IEntryChunksSet = RALVANO.ConfigEntriesClasses.IEntryChunksSet;

namespace FennoRen.Bpa.BpaApi.Interfaces.Scopes
{
    internal interface ITCAPIExtendedAccessService
    {
        IEntryChunksSet GetServerOptionsChunksSet();
    }
}
