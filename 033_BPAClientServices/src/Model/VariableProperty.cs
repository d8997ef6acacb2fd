/*
 * A named SystemItem that adds nothing to the base constructor.
 */
namespace BPAClientServices.Model
{
    public class VariableProperty : SystemItem
    {
        public VariableProperty(string name) : base(name)
        {
        }
    }
}
