/*
 * Gives the global impersonation settings by handing the base ImpersonationSettings a fixed chunk
 * set and the IUSD identifier. ToChunkSet then simply forwards to the base class's conversion.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    internal class GlobalImpersonationSettings : ImpersonationSettings, IGlobalImpersonationSettingsInternal
    {
        public GlobalImpersonationSettings(IByteConvertionService convertionService, IEntryChunksSet chunksSet)
            :base(convertionService, ()=>chunksSet, "IUSD")
        {
        }

        IEntryChunksSet IGlobalImpersonationSettingsInternal.ToChunkSet()
        {
            return base.ConvertToChunkSet();
        }
    }
}
