namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Sizes of the fixed character buffers of the native connection structures.
    /// </summary>
    internal static class DefaultConstants
    {
        public const int DI_CHAR8 = 8;
        public const int DI_CHAR64 = 64;
        public const int DI_CHAR128 = 128;
    }
}
