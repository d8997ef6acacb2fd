/*
 * Export turns a chunk set into package bytes for a source tool scope and type; Import builds one
 * back for a target tool.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IChunksSetExporter
    {
        byte[] Export(IEntryChunksSet chunksSet, EntryScopeEnum sourceToolScope, Guid sourceToolType);
        IEntryChunksSet Import(byte[] packageBinary, EntryScopeEnum targetToolScope, Guid targetToolType);
    }
}
