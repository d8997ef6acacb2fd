/*
 * Builds the global connection repository for a provider class GUID and wraps it in a scope guard.
 * ITSDK-based providers get their repository from an injected factory. For all others, the GUID is
 * first followed through any redirect chain. The provider's managed assembly or in-process DLL is
 * then found through its HKLM CLSID key, and the first exported concrete class implementing the
 * wanted interface is created. Providers registered with a ToolStub get a store entry under a
 * global root entry, which is created on demand; all others get a COM pointer to the main store.
 */
using System;
using System.Diagnostics;
using System.Linq;
using FennoRen.Bpa.BpaApi.Data;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalConnectionRepositoryFactory : IToolConnectionRepositoryProvider
    {
        private readonly IInProcessComConfigStoreProvider _mainStore;
        private readonly IConfigStore _configStore;
        private readonly CreateSystemRegistry32ServiceDelegate _createRegistryServiceDelegate;
        private readonly ToolBuiltInGlobalConnectionRepositoryWrapperFactory _connectionRepositoryFromStoreEntryFactory;
        private readonly ISpecializedStoreEntryFactory _storeEntryFactory;
        private readonly IComObjectFactory _comObjectFactory;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly EmptyChunksSetFactory _emptyChunksSetFactory;
        private readonly IProviderTypeDetector _providerTypeDetector;
        private readonly DefaultGlobalItsdkBasedConnectionRepositoryFactory _defaultGlobalItsdkBasedConnectionRepositoryFactory;
        private readonly GlobalConnectionRepositoryScopeGuardFactory _scopeGuardFactory;

        public GlobalConnectionRepositoryFactory(
            IConfigStore configStore,
            IInProcessComConfigStoreProvider mainStore,
            CreateSystemRegistry32ServiceDelegate createRegistryServiceDelegate,
            ToolBuiltInGlobalConnectionRepositoryWrapperFactory connectionRepositoryFromStoreEntryFactory,
            ISpecializedStoreEntryFactory storeEntryFactory,
            IComObjectFactory comObjectFactory,
            IEntryIdFactory entryIdFactory,
            EmptyChunksSetFactory emptyChunksSetFactory,
            IProviderTypeDetector providerTypeDetector,
            DefaultGlobalItsdkBasedConnectionRepositoryFactory defaultGlobalItsdkBasedConnectionRepositoryFactory,
            GlobalConnectionRepositoryScopeGuardFactory scopeGuardFactory
            )
        {
            _configStore = configStore;
            _mainStore = mainStore;
            _createRegistryServiceDelegate = createRegistryServiceDelegate;
            _connectionRepositoryFromStoreEntryFactory = connectionRepositoryFromStoreEntryFactory;
            _storeEntryFactory = storeEntryFactory;
            _comObjectFactory = comObjectFactory;
            _entryIdFactory = entryIdFactory;
            _emptyChunksSetFactory = emptyChunksSetFactory;
            _providerTypeDetector = providerTypeDetector;
            _defaultGlobalItsdkBasedConnectionRepositoryFactory = defaultGlobalItsdkBasedConnectionRepositoryFactory;
            _scopeGuardFactory = scopeGuardFactory;
        }

        /// <summary>
        /// BadImageFormatException and ConnectionDataManagerNotImplementedExceptionImpl are traced
        /// and turned into a null return. Every other exception propagates, so callers must handle
        /// both null and exceptions.
        /// </summary>
        public IGlobalConnectionRepository GetConnectionRepository(Guid inProviderGlobalClassGuid)
        {
            try
            {
                IGlobalConnectionRepository repo = CreateRepository(inProviderGlobalClassGuid);
                IGlobalConnectionRepositoryScopeGuard result = _scopeGuardFactory(inProviderGlobalClassGuid, repo);
                return result;
            }
            catch (Exception x) when (x is BadImageFormatException || x is ConnectionDataManagerNotImplementedExceptionImpl)
            {
                Trace.WriteLine(string.Format("{0} error: {1}", inProviderGlobalClassGuid, x.ToString()));
                return null;
            }
        }

        private IGlobalConnectionRepository CreateRepository(Guid inProviderGlobalClassGuid)
        {
            // The ITSDK check runs on the GUID as given, before any redirection.
            if (_providerTypeDetector.IsItsdkBasedProvider(inProviderGlobalClassGuid))
            {
                return _defaultGlobalItsdkBasedConnectionRepositoryFactory(inProviderGlobalClassGuid, _providerTypeDetector.GetManagedProviderPath(inProviderGlobalClassGuid));
            }
            var redirectedGuid = GetRedirectedGuid(inProviderGlobalClassGuid);

            // The tuple holds the created repository, whether the CLSID has a ToolStub subkey, and
            // the assembly or DLL path that was loaded. With a ToolStub, that path also serves as
            // the connection store path.
            var (clsidItemConnectionStore, isUsingToolStubV2, connectionStorePath) = GetObjectOfType<RALVANO.StrongTypes.BpaApi.IRalvanoToolGlobalConnectionRepository>(redirectedGuid);
            // Null when no exported concrete class implements the interface or when creating every
            // candidate failed.
            if (clsidItemConnectionStore == null)
            {
                throw new ApplicationException(string.Format("Cannot find tool connection store for {0}", inProviderGlobalClassGuid));
            }

            if (isUsingToolStubV2)
            {
                // The sequence id of 0 is a placeholder; it is replaced below with the id of the
                // first stored item of the redirected type.
                IWTYPESLib.IWENTRYID rootId = new IWTYPESLib.IWENTRYID { dwSeqID = 0, etEntryType = IWTYPESLib.ENTRYTYPE.WE_GLOBAL_ROOT, guidEntryType = redirectedGuid };

                var items = _configStore.ListItemsByType(redirectedGuid).ToList();
                // With no entry of this type yet, one is saved: a global-root entry id with
                // sequence 0, a WE_NONE id with an empty GUID, and empty chunks. The list is then
                // read again, so the next step finds that entry.
                if (items.Count() == 0)
                {
                    IEntryId rootIdEntryId = _entryIdFactory.CreateEntryId(rootId.etEntryType, rootId.guidEntryType, 0);
                    IWTYPESLib.IWENTRYID dummySubId = new IWTYPESLib.IWENTRYID { dwSeqID = 0, etEntryType = IWTYPESLib.ENTRYTYPE.WE_NONE, guidEntryType = Guid.Empty };
                    _configStore.SaveEntry(rootIdEntryId, _entryIdFactory.CreateEntryId(dummySubId.FromInterop()), 0, _emptyChunksSetFactory());
                    items = _configStore.ListItemsByType(redirectedGuid).ToList();
                }

                // First throws InvalidOperationException if the list is still empty after the
                // save.
                var root = items.First();
                rootId.dwSeqID = root.Id.Id;
                RALVANO.StrongTypes.IStoreEntry stepStoreEntry = _storeEntryFactory.NewEntry(rootId, connectionStorePath);

                // Passes a store entry with IntPtr.Zero here, whereas the other branch passes a
                // null entry with the main-store COM pointer.
                return _connectionRepositoryFromStoreEntryFactory(clsidItemConnectionStore, stepStoreEntry, IntPtr.Zero);
            }
            else
            {
                var storeMain = _comObjectFactory.CreatePtrForCOMObject<IWTYPESLib.IStoreMain>(_mainStore.Store);
                return _connectionRepositoryFromStoreEntryFactory(clsidItemConnectionStore, null, storeMain);
            }
        }

        /// <summary>
        /// Each round asks the current GUID's provider for a redirect object. A missing redirect
        /// ends the loop and that GUID is returned; otherwise its TargetToolGuid becomes the next
        /// GUID to check.
        /// </summary>
        private Guid GetRedirectedGuid(Guid inProviderGlobalClassGuid)
        {
            int redirectionsCount = 0;
            Guid currentGuid = inProviderGlobalClassGuid;
            while (true)
            {
                var result = GetObjectOfType<RALVANO.StrongTypes.BpaApi.IRalvanoToolGlobalConnectionRepositoryRedirect>(currentGuid);
                var getRedirect = result.Item1;
                if (getRedirect == null)
                {
                    break;
                }
                else
                {
                    Guid previousGuid = currentGuid;
                    currentGuid = getRedirect.TargetToolGuid;
                    Trace.TraceInformation(string.Format("CLSID redirection from {0} to {1}",
                        previousGuid,
                        getRedirect.TargetToolGuid));
                }
                // The post-increment compares the old count, so redirect k is checked against k-1.
                // The 22nd redirect in a row therefore throws, which also ends cycles such as A to
                // B and back to A.
                if (redirectionsCount++ > 20)
                {
                    throw new ApplicationException("Too many tool GUID redirections");
                }
            }
            return currentGuid;
        }

        /// <summary>
        /// A CLSID with a ToolStub subkey loads the ToolStub AssemblyPath value; otherwise the
        /// InprocServer32 default value is loaded, and an empty or missing one throws
        /// ApplicationException.
        /// </summary>
        private (T, bool, string) GetObjectOfType<T>(Guid providerGlobalClassGuid)
        {
            if (IsProviderManaged(providerGlobalClassGuid))
            {
                // Format "B" writes the GUID in braces, for example
                // {00000000-0000-0000-0000-000000000000}, matching the subkey names under CLSID.
                var clsidKey = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.LocalMachine);
                string assemblyPath = clsidKey.GetStringValue("ToolStub", "AssemblyPath");
                T result = GetObjectOfType<T>(assemblyPath);
                return (result, true, assemblyPath);
            }
            var inprocServer32Key = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), RegistryScopeEnum.LocalMachine);
            string providerDllPath = inprocServer32Key.GetStringValue("InprocServer32");
            if (string.IsNullOrEmpty(providerDllPath))
            {
                throw new ApplicationException(string.Format("Class({0})seems to be not registered - InprocServer32 not found", providerGlobalClassGuid));
            }
            T result2 = GetObjectOfType<T>(providerDllPath);

            return (result2, false, providerDllPath);
        }

        /// <summary>
        /// Lists the subkeys of HKLM CLSID\{guid} and looks for a ToolStub subkey, ignoring letter
        /// case.
        /// </summary>
        private bool IsProviderManaged(Guid providerGuid)
        {
            var CLSIDs = _createRegistryServiceDelegate("CLSID", RegistryScopeEnum.LocalMachine);
            return CLSIDs.GetSubKeyNames(providerGuid.ToString("B")).Contains("ToolStub", StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Loads the file with Assembly.LoadFrom and keeps public concrete classes; a type whose
        /// check throws is skipped. GetInterfaces includes inherited interfaces, so an indirect
        /// implementation of T also matches.
        /// </summary>
        private T GetObjectOfType<T>(string assemblyPath)
        {
            var clsidItemClassAsm = System.Reflection.Assembly.LoadFrom(assemblyPath);
            var expTypes = clsidItemClassAsm.GetExportedTypes();

            var exportedTypes = clsidItemClassAsm
                        .GetExportedTypes()
                        .Where(t => { try { return t.IsClass && !t.IsAbstract; } catch (Exception e) { } return false; });

            foreach (var eT in exportedTypes)
            {
                try
                {
                    if (eT.GetInterfaces().Any(i => i == typeof(T)))
                    {
                        // Only the first matching type that creates without error is returned. A
                        // failure is traced and the next type is tried.
                        var typeOfToolXmlReader = (T)_comObjectFactory.CreateObject(eT);
                        return typeOfToolXmlReader;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
            }
            // Null for the interface types used here when nothing could be created.
            return default(T);
        }
    }
}
