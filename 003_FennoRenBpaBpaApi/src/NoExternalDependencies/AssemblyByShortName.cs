/*
 * Index of loaded assemblies keyed by simple name only, ignoring version. When several versions
 * load, the first one cached stays and answers every later lookup for that name.
 */
using System.Collections.Generic;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class AssemblyByShortName
    {
        private readonly Dictionary<string, Assembly> cache = new Dictionary<string, Assembly>();
        public void Cache(Assembly assembly)
        {
            var assemblyName = assembly.GetName().Name;
            if ( cache.ContainsKey(assemblyName) )
            {   
                return;
            }
            cache[assemblyName] = assembly;
        }
        
        public bool TryGet(AssemblyName assemblyName, out Assembly assembly)
        {
            return cache.TryGetValue(assemblyName.Name, out assembly);
        }
    }
}
