/*
 * Add or Edit mode for changing national holiday entries.
 */
namespace BPAClientServices.Model
{
    public enum EditNationalHolidayMode
    {
        Add,
        Edit
    }
}
