/*
 * Internal contract with a single operation: import from a path string.
 */
namespace FennoRen.Bpa
{
    internal interface IQslFile
    {
        void Import(string path);
    }
}
