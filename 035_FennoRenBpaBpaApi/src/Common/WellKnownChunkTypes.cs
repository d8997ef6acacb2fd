namespace FennoRen.Bpa.BpaApi.Common
{
    /// <summary>
    /// Names of the chunks most entries carry.
    /// </summary>
    internal static class WellKnownChunkTypes
    {
        public const string NameChunk = "NAME";
        public const string DescriptionChunk = "DESC";
        public const string CreatedAtChunk = "TIME";
        public const string ModifiedAtChunk = "UPDT";
        public const string OwnerChunk = "OWNR";
    }
}
