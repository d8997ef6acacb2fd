/*
 * Icon indices 54 to 60 for tool categories, reused by the matching IconsEnum members.
 */
namespace BPAClientServices.Model
{
    public enum ToolCategoryIconsEnum
    {
        Event = 54,
        Input = 55,
        DataConnectors = 56,
        Format = 57,
        Output = 58,
        Execute = 59,
        General = 60,
    }
}
