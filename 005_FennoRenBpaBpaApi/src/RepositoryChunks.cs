/*
 * Holds the four-character chunk type tags for a repository entry's stored pieces, such as
 * version, creator and modifier, timestamps, GUID, name and lookup, description, column info and
 * column data.
 */
namespace FennoRen.Bpa.BpaApi
{
    static class RepositoryChunks
    {
        public const string CT_REPVERSION = "RPVR";
        public const string CT_REPCREATOR = "RPCR";
        public const string CT_REPCREATED = "RPCT";
        public const string CT_REPMODIFIER = "RPMU";
        public const string CT_REPMODIFIED = "RPMD";
        public const string CT_REPGUID = "RPGD";
        public const string CT_REPNAME = "RPNM";
        /// <summary>
        /// Shares its value with RepositoryRowChunks.CT_RDDE_ROW_CRC_LKP1.
        /// </summary>
        public const string CT_REPNAME_LOOKUP = "LKP1";
        public const string CT_REPDESCRIPTION = "RPDS";
        public const string CT_REPRESET = "RPRS";
        public const string CT_REPCOLUMNSINFO = "CCRC";
        /// <summary>
        /// Shares its value with RepositoryRowChunks.CT_RDDE_ROW_COLUMNS_RPCL.
        /// </summary>
        public const string CT_RDDE_ROW_COLUMNS = "RPCL";
        public const string CT_RDDE_COLUMN_DATA = "RDDA";
        public const string CT_RDDE_COLUMN_COMPRESSED = "RDCP";
    }
}
