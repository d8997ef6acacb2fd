
/*
 * Task node type; it adds nothing to ExportedItem beyond forwarding the export context.
 */
namespace BPAClientServices.Model
{
    public class ExportedTaskItem : ExportedItem
    {
        public ExportedTaskItem(ExportContext context) : base(context)
        {
        }
    }
}
