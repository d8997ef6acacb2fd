// ReSharper disable InconsistentNaming

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Explicit values run 1 to 6 with no zero member, so a default-initialized value names no
    /// state.
    /// </summary>
    internal enum REPOSITORY_ROW_INTERNAL_STATUS
    {
        ST_INSERTING = 0x01,
        ST_INSERTED = 0x02,
        ST_NORMAL = 0x03,
        ST_DELETED = 0x04,
        ST_UPDATED = 0x05,
        ST_PROPERTYCHANGE = 0x06
    }
}
