/*
 * Tells whether a folder is read-only.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IFolderMode
    {
        bool IsReadOnly { get; }
    }
}
