/*
 * Describes a named variable with a type, description, value and encrypted and array flags.
 * CanAccessValue, CanGetValue and CanSetValue let callers check value access before they use
 * Value.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IVariable : INamedItem
    {
        string Name { get; set; }

        VariableType Type { get; set; }

        string Description { get; set; }

        object Value { get; set; }

        bool CanAccessValue { get; }

        bool CanGetValue { get; }

        bool CanSetValue { get; }

        bool IsEncrypted { get; set; }

        bool IsArray { get; set; }

        void Save();

        void Delete();
    }
}
