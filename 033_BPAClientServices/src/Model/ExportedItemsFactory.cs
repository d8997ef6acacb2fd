/*
 * Hands out a new ExportedItems bound to the same session on every Create call, so each instance
 * has its own repository cache.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class ExportedItemsFactory : IExportedItemsFactory
    {
        private readonly IBpaSession _session;

        public ExportedItemsFactory(IBpaSession session)
        {
            _session = session;
        }

        public ExportedItems Create()
        {
            return new ExportedItems(_session);
        }
    }
}
