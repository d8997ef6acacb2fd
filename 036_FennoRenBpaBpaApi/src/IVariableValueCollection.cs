/*
 * Reads and writes variable values by name, and tells whether a value is set.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IVariableValueCollection : IReadOnlyVariableValueCollection
    {
        object this[string variableName] { get; set; }

        bool IsValueSet(string variableName);
    }
}
