using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// Contains settings that configure TKSX engine behavior.
    /// </summary>
    internal class TksxEngineSettings :
        ITksxEngineSettings
    {
        /// <summary>
        /// Maximal raw content size (excluding xml tags).
        /// </summary>
        private const long MAX_RAW_CONTENT_SIZE_THRESHOLD = 20L * 1024 * 1024;

        /// <summary>
        /// Minimal raw content size (excluding xml tags).
        /// </summary>
        private const long MIN_RAW_CONTENT_SIZE_THRESHOLD = 10L * 1024 * 1024;

        /// <inheritdoc />
        public long MaxRawContentSizeThreshold => MAX_RAW_CONTENT_SIZE_THRESHOLD;
        
        /// <inheritdoc />
        public long MinRawContentSizeThreshold => MIN_RAW_CONTENT_SIZE_THRESHOLD;
    }
}
