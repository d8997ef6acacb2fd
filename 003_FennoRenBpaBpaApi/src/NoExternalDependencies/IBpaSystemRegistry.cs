/*
 * Abstraction for reading a named string value from the registry.
 */
namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal interface IBpaSystemRegistry
    {
        string GetStringValue(string valueName);
    }
}
