/*
 * Answers assembly resolution requests from in-memory indexes of loaded assemblies, with an
 * optional file-based fallback whose results are memoized. Resolve tries an exact full-name match
 * only when the request carries a version, then a simple-name match, then the fallback. So a
 * request for version 2.0 still gets an already-loaded 1.0 of the same name.
 */
using System;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class CachedAssemblyResolver
    {
        private readonly AssemblyByShortName shortCache;
        private readonly AssemblyByFullName fullCache;
        private Func<AssemblyName, Assembly> internalFileResolver;
        /// <summary>
        /// Each call replaces the fallback and starts a new memo. A null result from the fallback
        /// is cached too, so a missing file is probed only once per name.
        /// </summary>
        public void SetFileResolver(Func<AssemblyName, Assembly> fileResolver)
        {
            if ( fileResolver == null )
            {
                internalFileResolver = null;
                return;
            }
            var fileCache = new AssemblyByFileName();
            internalFileResolver = resolveAssemblyName => {
                if ( !fileCache.TryGet(resolveAssemblyName, out var assembly) )
                {
                    assembly = fileResolver(resolveAssemblyName);
                    fileCache.Cache(resolveAssemblyName, assembly);
                }
                return assembly;
            };
        }
        
        public CachedAssemblyResolver()
        {
            shortCache = new AssemblyByShortName();
            fullCache = new AssemblyByFullName();
        }

        public void Cache(Assembly assembly)
        {
            fullCache.Cache(assembly);
            shortCache.Cache(assembly);
        }
        
        public Assembly Resolve(AssemblyName resolveAssemblyName)
        {
            var computeFullMatch = resolveAssemblyName.Version != null;
            if ( computeFullMatch && fullCache.TryGet(resolveAssemblyName, out var fullMatch) )
            {
                return fullMatch;
            }
            if ( shortCache.TryGet(resolveAssemblyName, out var shortMatch) )
            {
                return shortMatch;
            }
            var fileMatch = internalFileResolver?.Invoke(resolveAssemblyName);
            return fileMatch;
        }
    }
}
