namespace FennoRen.Bpa.BpaApi
{
    public enum CompressionMode
    {
        /// <summary>
        ///     No compression is used when saving
        /// </summary>
        NoCompress = 1, 
        /// <summary>
        ///     Compression is used when saving
        /// </summary>
        Compress = 2, 
        /// <summary>
        /// The values are 1, 2 and 4, powers of two, so each member is a distinct bit.
        /// </summary>
        AutoCompress = 4,
        // The names other callers use.
        Uncompressed = NoCompress,
    }
}
