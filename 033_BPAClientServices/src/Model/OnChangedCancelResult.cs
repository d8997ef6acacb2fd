/*
 * Choice values Save, Ignore, Cancel and DontSave, implicitly numbered 0 to 3 in that order.
 */
namespace BPAClientServices.Model
{
    public enum OnChangedCancelResult
    {
        Save,
        Ignore,
        Cancel,
        DontSave
    }
}
