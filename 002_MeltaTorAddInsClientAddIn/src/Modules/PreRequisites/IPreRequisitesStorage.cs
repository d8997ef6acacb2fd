/*
 * Exposes whether the operating system is unsupported to the prerequisites view.
 */
namespace MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites
{
    public interface IPreRequisitesStorage
    {
        bool IsInvalidOperatingSystemInstalled { get; }
    }
}
