/*
 * Abstraction over loading an assembly from a file path.
 */
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal interface IAssemblyLoader
    {
        Assembly LoadAssembly(string path);
    }
}
