/*
 * Loads an assembly from a file path through the load-from context.
 */
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class AssemblyLoader: IAssemblyLoader
    {
        public Assembly LoadAssembly(string path)
        {
            return Assembly.LoadFrom(path);
        }
    }
}
