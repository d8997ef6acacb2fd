/*
 * Resolves a provider class guid to a factory for objects that implement a requested interface.
 * GetObject first follows redirects: while the provider yields an
 * IRalvanoToolGlobalConnectionRepositoryRedirect, it moves on to that redirect's TargetToolGuid.
 * It then reads the final guid's CLSID registry key, using ToolStub AssemblyPath for managed
 * providers and InprocServer32 otherwise. It returns a ToolActivatedObject whose NewToolObject
 * loads that assembly and creates, through the COM object factory, the first exported concrete
 * class implementing the requested interface. GetObject catches BadImageFormatException and
 * ConnectionDataManagerNotImplementedExceptionImpl, traces them and returns null.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.SystemRegistry;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Pairs the object factory with the path and kind of the provider it resolved to, which is the
    /// redirected guid and not the one requested.
    /// </summary>
    internal class ToolActivatedObject
    {
        private readonly Func<Type, object> _toolObjectFactory;

        public ToolActivatedObject(Func<Type, object> toolObjectFactory, bool isManaged, string assemblyPath, Guid providerGlobalClassGuid)
        {
            AssemblyPath = assemblyPath;
            _toolObjectFactory = toolObjectFactory;
            IsManagedTool = isManaged;
            ProviderGlobalClassGuid = providerGlobalClassGuid;
        }

        public T NewToolObject<T>()
        {
            // The factory from GetObject throws instead of returning null when no matching class
            // exists.
            return (T) _toolObjectFactory(typeof(T));
        }

        public bool IsManagedTool { get; }
        public string AssemblyPath { get; }
        public Guid ProviderGlobalClassGuid { get; }
    }

    internal class ToolObjectFactoryProvider : IToolObjectFactoryProvider
    {
        private readonly CreateSystemRegistry32ServiceDelegate _createRegistryServiceDelegate;
        private readonly IComObjectFactory _comObjectFactory;
        private readonly IProviderTypeDetector _providerTypeDetector;


        public ToolObjectFactoryProvider(CreateSystemRegistry32ServiceDelegate createRegistryServiceDelegate, IComObjectFactory comObjectFactory, IProviderTypeDetector providerTypeDetector)
        {
            _createRegistryServiceDelegate = createRegistryServiceDelegate;
            _comObjectFactory = comObjectFactory;
            _providerTypeDetector = providerTypeDetector;
        }

        public ToolActivatedObject GetObject(Guid inProviderGlobalClassGuid)
        {
            Func<Type, object> activatedObjectFactory;

            try
            {
                // Redirects are resolved first, so the managed flag, assembly path and guid stored
                // below all belong to the final target.
                var providerGlobalClassGuid = GetRedirectedGuid(inProviderGlobalClassGuid);

                activatedObjectFactory = GetObjectOfType(providerGlobalClassGuid, out var isManaged, out var assemblyPath);

                // The wrapper turns a null result into an exception that names the guid originally
                // requested, not the redirected one.
                return new ToolActivatedObject(type =>
                {
                    object activatedObject = activatedObjectFactory(type);
                    if (activatedObject == null)
                    {
                        throw new ApplicationException($"Cannot find implementation of for {inProviderGlobalClassGuid}");
                    }

                    return activatedObject;
                }, isManaged, assemblyPath, providerGlobalClassGuid);
            }
            catch (Exception e) when (e is BadImageFormatException || e is ConnectionDataManagerNotImplementedExceptionImpl)
            {
                Trace.WriteLine($"{inProviderGlobalClassGuid} error: {e}");
                return null;
            }
        }

        private Guid GetRedirectedGuid(Guid inProviderGlobalClassGuid)
        {
            var iterationCount = 0;
            var providerGlobalClassGuid = inProviderGlobalClassGuid;

            while (true)
            {
                Func<IRalvanoToolGlobalConnectionRepositoryRedirect> func = GetObjectOfType<IRalvanoToolGlobalConnectionRepositoryRedirect>(providerGlobalClassGuid, out var _, out var _, out var _);

                // Invoking func loads the provider assembly and searches it. Null means no
                // exported class implements the redirect interface, which ends the chain.
                var redirect = func();
                if (redirect == null)
                {
                    break;
                }

                var sourceGuid = providerGlobalClassGuid;
                providerGlobalClassGuid = redirect.TargetToolGuid;

                Trace.TraceInformation($"CLSID redirection from {sourceGuid} to {redirect.TargetToolGuid}");

                // The check runs before the increment, so 21 redirects are followed and the 22nd
                // throws. A cycle such as A to B to A therefore ends here instead of looping
                // forever.
                if (iterationCount++ > 20)
                {
                    throw new ApplicationException("Too many tool guid redirets");
                }
            }

            return providerGlobalClassGuid;
        }

        /// <summary>
        /// Only redirect lookup uses this generic form, and it discards all three out values.
        /// </summary>
        private Func<T> GetObjectOfType<T>(Guid providerGlobalClassGuid, out bool isManaged, out string managedAssemblyPath, out string inprocServerPath)
        {
            if (_providerTypeDetector.IsProviderManaged(providerGlobalClassGuid))
            {
                var systemRegistry = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.Machine);
                var assemblyPath = systemRegistry.GetStringValue(@"ToolStub", "AssemblyPath");
                managedAssemblyPath = assemblyPath;
                inprocServerPath = null;

                Func<T> func = () => this.GetObjectOfType<T>(assemblyPath);
                isManaged = true;
                return func;
            }
            else
            {
                var systemRegistry = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.Machine);
                var assemblyPath = systemRegistry.GetStringValue("InprocServer32", null);

                // Only this branch rejects an empty path. The managed branch passes the ToolStub
                // value on without checking it.
                if (string.IsNullOrEmpty(assemblyPath))
                {
                    throw new ApplicationException($"Class({providerGlobalClassGuid})seems to be not registered - InprocServer32 not found");
                }

                isManaged = false;
                managedAssemblyPath = null;
                inprocServerPath = assemblyPath;

                Func<T> func = () => this.GetObjectOfType<T>(assemblyPath);
                return func;
            }
        }
        
        private Func<Type,object> GetObjectOfType(Guid providerGlobalClassGuid, out bool isManaged, out string assemblyPath)
        {
            if (_providerTypeDetector.IsProviderManaged(providerGlobalClassGuid))
            {
                var systemRegistry = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.Machine);
                assemblyPath = systemRegistry.GetStringValue(@"ToolStub", "AssemblyPath");
                // The path is copied into a local because C# lambdas cannot capture an out
                // parameter.
                var managedPath = assemblyPath;

                Func<Type, object> func = (t) => this.GetObjectOfType(managedPath, t);
                
                isManaged = true;

                return func;
            }
            else
            {
                var systemRegistry = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.Machine);
                assemblyPath = systemRegistry.GetStringValue("InprocServer32", null);

                if (string.IsNullOrEmpty(assemblyPath))
                {
                    throw new ApplicationException($"Class({providerGlobalClassGuid})seems to be not registered - InprocServer32 not found");
                }

                // The same local copy is needed here for the lambda to capture the path.
                var inprocPath = assemblyPath;
                Func<Type, object> func = (t) => this.GetObjectOfType(inprocPath, t);
                isManaged = false;

                return func;
            }
        }

        private T GetObjectOfType<T>(string assemblyPath)
        {
            return (T)GetObjectOfType(assemblyPath, typeof(T));
        }

        private object GetObjectOfType(string assemblyPath, Type type)
        {
            // An InprocServer32 path can name a native DLL, and Assembly.LoadFrom then throws
            // BadImageFormatException, which GetObject catches.
            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            Type[] exportedTypes = assembly.GetExportedTypes();

            // Only concrete classes are considered. A type whose flags cannot be read is treated
            // as not matching rather than failing the search.
            IEnumerable<Type> availableTypes = assembly.GetExportedTypes().Where(t =>
            {
                try
                {
                    return t.IsClass && !t.IsAbstract;
                }
                catch (Exception)
                {
                }
                return false;
            });

            // Types are tried in export order and the first one that implements the interface is
            // returned. If creating it throws, the error is traced and the search moves on to the
            // next type.
            foreach (var availableType in availableTypes)
            {
                try
                {
                    // GetInterfaces includes inherited interfaces, so a class matches even when it
                    // implements the interface only through a base type.
                    if (availableType.GetInterfaces().Any(i => i == type))
                    {
                        var result = this._comObjectFactory.CreateObject(availableType);
                        return result;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
            }
            
            // Null means no usable class was found. Callers turn this into a redirect-chain end or
            // an ApplicationException.
            return null;
        }
    }
}
