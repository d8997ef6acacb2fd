/*
 * Defines dequeuing the next entry into out values: either its id alone, or its id, its data
 * length and data written through a native pointer.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    interface IEntriesQueue
    {
        void DequeueToValues(out IWENTRYID_DOMAIN lpeidEntry);

        void DequeueToValues(out IWENTRYID_DOMAIN lpeidEntry, out uint lpcbData,
            System.IntPtr lppbData);
    }
}
