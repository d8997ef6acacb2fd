
/*
 * Variable entry type; it adds nothing to ExportedItem beyond forwarding the export context.
 */
namespace BPAClientServices.Model
{
    public class ExportedVariableItem : ExportedItem
    {
        public ExportedVariableItem(ExportContext context) : base(context)
        {
        }
    }
}
