/*
 * Holds the four-character chunk tags stored for a repository data row: status, CRCs, lookup keys,
 * schema GUID and entry id, columns, processed and created times, row GUID and counter.
 */
namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Each constant name ends with the tag it holds, which lets name and value be checked against
    /// each other.
    /// </summary>
    static class RepositoryRowChunks
    {
        public const string CT_RDDE_ROW_STATUS_RDST = "RDST";
        public const string CT_RDDE_ROW_CRC_LKP1 = "LKP1";
        public const string CT_RDDE_ROW_KEYVAL_LKP2 = "LKP2";
        public const string CT_RDDE_ROW_UPPER_KEYVAL_LKP3 = "LKP3";
        public const string CT_RDDE_ROW_SCHEMAGUID_LKP4 = "LKP4";
        public const string CT_RDDE_ROW_CRC_RCRC = "RCRC";
        public const string CT_RDDE_ROW_SCHEMAEID_RSED = "RSED";
        public const string CT_RDDE_ROW_COLUMNS_RPCL = "RPCL";
        public const string CT_RDDE_ROW_TIMEPROCESSED_RTPD = "RTPD";
        public const string CT_RDDE_ROW_TIMECREATED_RTCD = "RTCD";
        public const string CT_RDDE_ROW_GUID_RGUD = "RGUD";
        public const string CT_RDDE_ROW_COUNTER_RCNT = "RCNT";
    }
}
