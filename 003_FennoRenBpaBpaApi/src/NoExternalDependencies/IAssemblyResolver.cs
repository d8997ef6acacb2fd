/*
 * Contract for resolving a requested assembly name from the product directory.
 */
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal interface IAssemblyResolver
    {
        Assembly ResolveFromBpaProductAssemblyPath(AssemblyName fullAssemblyName);
    }
}
