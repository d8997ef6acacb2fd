/*
 * Declares a factory delegate that creates an in-memory entry from its id, parent id and data
 * bytes.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxEntry InMemoryEntryFactory(IWENTRYID_DOMAIN id, IWENTRYID_DOMAIN parentId, byte[] data);
}
