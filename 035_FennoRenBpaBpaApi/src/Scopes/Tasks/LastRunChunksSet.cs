/*
 * Exposes last-run data from an entry's chunk set: the local last-run time read from the "LSAR"
 * chunk and raw time-zone bytes from "TZLA", with null passed as each default.
 */
using System;
using FennoRen.Bpa.BpaApi.NativeStructures.Schedules;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
    public class LastRunChunksSet : ILastRunChunksSet
    {
        private readonly IEntryChunksSet _chunksSet;

        public LastRunChunksSet(IEntryChunksSet chunksSet)
        {
            _chunksSet = chunksSet;
        }

        public DateTime? LastRunLocal => _chunksSet.GetLocalFileTimeChunk("LSAR", default(DateTime?));
        public byte[] TimeZone => _chunksSet.GetChunk("TZLA", (byte[])null);
    }
}
