/*
 * Holds whether a folder is read-only; the parameterless constructor leaves it false.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class FolderMode: IFolderMode
    {
        public bool IsReadOnly { get; }

        public FolderMode()
        {
        }

        public FolderMode(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }
    }
}
