/*
 * Index of loaded assemblies keyed by full display name. A lookup hits only when name, version,
 * culture and public key token all match exactly. The first assembly cached under a name wins.
 */
using System.Collections.Generic;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class AssemblyByFullName
    {
        private readonly Dictionary<string, Assembly> cache = new Dictionary<string, Assembly>();
        public void Cache(Assembly assembly)
        {
            var fullAssemblyName = assembly.FullName;
            if ( cache.ContainsKey(fullAssemblyName) )
            {   
                return;
            }
            cache[fullAssemblyName] = assembly;
        }
        
        public bool TryGet(AssemblyName assemblyName, out Assembly assembly)
        {
            return cache.TryGetValue(assemblyName.FullName, out assembly);
        }
    }
}
