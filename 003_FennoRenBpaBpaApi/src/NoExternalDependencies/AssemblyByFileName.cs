/*
 * Memo of file-based resolution results keyed by an assembly's simple name. The first entry for a
 * name is kept and later ones are ignored, and the stored assembly may be null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class AssemblyByFileName
    {
        private readonly Dictionary<string, Assembly> cache = new Dictionary<string, Assembly>();
        public void Cache(AssemblyName assemblyName, Assembly assembly)
        {
            var relativeFileName = assemblyName.Name;
            if ( cache.ContainsKey(relativeFileName) )
            {   
                return;
            }
            cache[relativeFileName] = assembly;
        }
        
        public bool TryGet(AssemblyName assemblyName, out Assembly assembly)
        {
            return cache.TryGetValue(assemblyName.Name, out assembly);
        }
    }
}
