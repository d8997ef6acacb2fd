/*
 * Installs process-wide assembly resolution in stages. The first upgrade from None caches every
 * assembly already loaded, keeps that cache current through AssemblyLoad, and answers
 * AssemblyResolve from it. Full mode also lets failed lookups fall back to DLLs in the product
 * installation directory.
 */
using System;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi
{
    internal enum BpaApiResolverMode
    {
        None,
        Loaded,
        Full
    }
}

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal static class BpaAssemblyResolver
    {
        private static BpaApiResolverMode currentMode = BpaApiResolverMode.None;
        private static CachedAssemblyResolver cachedResolver;
        
        public static void AttachHandlers(BpaApiResolverMode mode)
        {
            // Modes only rise, in enum order None < Loaded < Full. Loaded then Full adds the file
            // fallback, while Full then Loaded, or a repeated mode, does nothing.
            if ( mode <= currentMode )
            {
                return;
            }
            
            // Handlers are attached once, so a later upgrade to Full reuses this cache instead of
            // adding duplicate events.
            if ( currentMode == BpaApiResolverMode.None )
            {
                cachedResolver = new CachedAssemblyResolver();
                foreach ( var assembly in AppDomain.CurrentDomain.GetAssemblies() )
                {
                    cachedResolver.Cache(assembly);
                }
                AppDomain.CurrentDomain.AssemblyLoad += (a, args) => {
                    cachedResolver.Cache(args.LoadedAssembly);
                };
                AppDomain.CurrentDomain.AssemblyResolve += (a, args) => {
                    return cachedResolver.Resolve(new AssemblyName(args.Name));
                };
            }
            
            if ( mode == BpaApiResolverMode.Full )
            {
                var fileResolver = new AssemblyResolver(new FileDescription(), new BpaSystemRegistry(), new AssemblyLoader(), new EnvironmentInformation());
                cachedResolver.SetFileResolver(fileResolver.ResolveFromBpaProductAssemblyPath);
            }
            
            currentMode = mode;
        }
    }
}
