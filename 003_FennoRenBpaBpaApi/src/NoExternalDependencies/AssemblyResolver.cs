/*
 * Builds a fallback that loads a requested assembly as a DLL from the directory of the product
 * executable recorded in the registry. All setup happens in the constructor. With no registry
 * entry the fallback returns null. A local iwntypen.dll whose file version differs from the
 * installed one aborts construction.
 */
using System;
using System.IO;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.NoExternalDependencies
{
    internal class AssemblyResolver : IAssemblyResolver
    {
        /// <summary>
        /// Stays a null-returning stub unless the constructor gets past the registry check.
        /// </summary>
        private readonly Func<AssemblyName, Assembly> _resolve = _ => null;
        private readonly IFileDescription _fileSystem;
        private readonly IBpaSystemRegistry _systemRegistry;
        private readonly IAssemblyLoader _assemblyLoader;

        public AssemblyResolver(
            IFileDescription fileSystem,
            IBpaSystemRegistry systemRegistry,
            IAssemblyLoader assemblyLoader,
            IEnvironmentInformation environmentInformation
        )
        {
            _fileSystem = fileSystem;
            _systemRegistry = systemRegistry;
            _assemblyLoader = assemblyLoader;
            const string fileName = "iwntypen.dll";
            var productPath = GetPathForProductFile(fileName);
            if ( productPath == null )
            {   
                return;
            }
            // A copy in the working directory is allowed only when its file version equals the
            // installed one. Otherwise the exception propagates out of the BpaApi constructor.
            var localPath = Path.Combine(environmentInformation.GetWorkingDirectory(), fileName);
            if ( _fileSystem.FileExists(localPath) )
            {
                var localVersion = _fileSystem.GetFileVersion(localPath);
                var productVersion = _fileSystem.GetFileVersion(GetPathForProductFile(fileName));
                if ( localVersion != productVersion )
                {
                    throw new InvalidOperationException($"{fileName} in the current directory in different({localVersion}) than in the product installation directory({productVersion}).");
                }
            }
            _resolve = fullAssemblyName => {
                var neededAssemblyName = fullAssemblyName.Name + ".dll";
                var productFilePath = GetPathForProductFile(neededAssemblyName);
                if ( ! _fileSystem.FileExists(productFilePath) )
                {
                    return null;
                }
                return _assemblyLoader.LoadAssembly(productFilePath);
            };
        }
        
        public Assembly ResolveFromBpaProductAssemblyPath(AssemblyName fullAssemblyName)
        {
            return _resolve(fullAssemblyName);
        }
        
        private string GetPathForProductFile(string targetFileName)
        {
            // Uses the directory of the recorded executable, so C:\App\run.exe with Foo.dll gives
            // C:\App\Foo.dll. A missing value gives null.
            var oemExePath = _systemRegistry.GetStringValue("OEMEXEPath");
            if ( oemExePath == null )
            {
                return null;
            }
            var directoryPath = Path.GetDirectoryName(oemExePath);
            var resolvePath = Path.Combine(directoryPath, targetFileName);
            return resolvePath;
        }
    }
}
