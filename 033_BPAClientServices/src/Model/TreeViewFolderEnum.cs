/*
 * Top-level tree folders Tools, System, Tasks and RecycledBin, implicitly numbered 0 to 3.
 */
namespace BPAClientServices.Model
{
    public enum TreeViewFolderEnum
    {
        Tools,
        System,
        Tasks,
        RecycledBin
    }
}
