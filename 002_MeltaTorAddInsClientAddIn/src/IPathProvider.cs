/*
 * Supplies the file paths that InternalOperations reads and updates.
 */
namespace MeltaTor.AddIns.ClientAddIn
{
    public interface IPathProvider
    {
        string RegToolPath { get; }

        string ClientPath { get; }

        string IwntypenPath { get; }
    }
}
