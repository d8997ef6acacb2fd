/*
 * Repository entry type; it reuses task item behaviour and passes the export context to its base.
 */
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class ExportedRepositoryItem : ExportedTaskItem
    {
        public ExportedRepositoryItem(ExportContext context) : base(context)
        { 
        }
    }
}
