/*
 * Reads action provider registrations from the registry and turns them into provider info objects.
 * Each category (general providers, memory providers, event providers, filter plugins) is a subkey
 * under one fixed main key, and each provider is a subkey of its category named after its GUID.
 * OnEachProvider and OnSingleProvider read a provider's display name and five CLSID values,
 * turning each non-empty value into a Guid and leaving absent ones as Guid.Empty, then pass them
 * to a callback. The public methods supply callbacks that build the info object for their
 * category, each copying a different subset of the CLSIDs.
 */
namespace FennoRen.Bpa.BpaApi.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Enumerator to help the registration querying for action providers
    /// </summary>
    internal class ActionProvidersEnumerator : IActionProvidersEnumerator
    {
        /// <summary>
        /// The TaskCentre Action Providers registry constants
        /// </summary>
        private const string ProvidersKey = "Providers";
        /// <summary>
        /// Category subkey names, each appended to MainKey. The Provider... constants that follow
        /// are value names read inside every provider subkey.
        /// </summary>
        private const string MemoryProvidersKey = "MemoryProviders";
        private const string EventProvidersKey = "EventProviders";
        private const string FilterPluginsKey = "FilterPlugins";
        private const string ProviderDisplayNameValueName = "DisplayName";
        private const string ProviderConfigClsidValueName = "ProviderConfigCLSID";
        private const string ProviderRuntimeClsidValueName = "ProviderRunTimeCLSID";
        private const string ProviderGlobalClsidValueName = "ProviderGlobalCLSID";
        private const string ProviderUserClsidValueName = "ProviderUserCLSID";
        private const string ProviderRedirectClsidValueName = "ProviderConfigCLSIDRedirect";

        /// <summary>
        /// Root of all lookups. A full path is built as MainKey, then the category, then the
        /// provider subkey, each joined by a backslash.
        /// </summary>
        private const string MainKey = @"SOFTWARE\Allador Software\TaskCentre";

        /// <summary>
        /// Registry accessor supplied by the caller. Every read in this class goes through it and
        /// nothing is cached, so each call sees the current registry contents.
        /// </summary>
        private readonly ISystemRegistry32 _systemRegistry;

        public ActionProvidersEnumerator(ISystemRegistry32 systemRegistry)
        {
            _systemRegistry = systemRegistry;
        }

        /// <summary>
        /// Enumerate Providers
        /// </summary>
        /// <param name="provider">to retrieve</param>
        public IRegistryProviderInfo GetProvider(Guid provider)
        {
            // OnSingleProvider runs its callback exactly once and does not check that the key
            // exists. The returned object is therefore built from whatever the reads yield, and
            // every CLSID whose value reads back null or empty comes out as Guid.Empty.
            IRegistryProviderInfo result = null;
            // Format "B" gives the braced, hyphenated form of the GUID, which becomes the last
            // segment of the registry path.
            OnSingleProvider(provider.ToString("B"), ProvidersKey, (name, config, runtime, global, user, redirect) =>
            {
                result = new Scopes.Data.RegistryProviderInfo.ProviderInfo
                {
                    ProviderGuid = provider,
                    DisplayName = name,
                    Config = config,
                    Global = global,
                    User = user,
                    Runtime = runtime
                };
            });

            return result;
        }

        /// <summary>
        /// Enumerate Providers
        /// </summary>
        public IEnumerable<IRegistryProviderInfo> GetProviders()
        {
            var result = new List<IRegistryProviderInfo>();
            // Unlike the other three categories, every provider subkey is kept here, even one
            // whose five CLSID values are all absent. The redirect CLSID is read but not copied.
            OnEachProvider(ProvidersKey, (provider, name, config, runtime, global, user, redirect) =>
            {
                result.Add(new Scopes.Data.RegistryProviderInfo.ProviderInfo
                {
                    ProviderGuid = provider,
                    DisplayName = name,
                    Config = config,
                    Global = global,
                    User = user,
                    Runtime = runtime
                });
            });

            return result;
        }

        /// <summary>
        /// Enumerate Memory Providers
        /// </summary>
        public IEnumerable<IRegistryMemoryProviderInfo> GetMemoryProviders()
        {
            var result = new List<IRegistryMemoryProviderInfo>();
            OnEachProvider(MemoryProvidersKey, (provider, name, config, runtime, global, user, redirect) =>
            {
                // A memory provider with none of its five CLSID values set is skipped. If only the
                // redirect value is set, the entry is still kept, although Redirect is not among
                // the copied properties.
                if (config != Guid.Empty || runtime != Guid.Empty || global != Guid.Empty || user != Guid.Empty || redirect != Guid.Empty)
                {
                    result.Add(new Scopes.Data.RegistryProviderInfo.RegistryMemoryProviderInfo
                    {
                        ProviderGuid = provider,
                        DisplayName = name,
                        Config = config,
                        Global = global,
                        User = user,
                        Runtime = runtime
                    });
                }
            });

            return result;
        }

        /// <summary>
        /// Enumerate Event Providers
        /// </summary>
        public IEnumerable<IRegistryEventProviderInfo> GetEventProviders()
        {
            var result = new List<IRegistryEventProviderInfo>();
            OnEachProvider(EventProvidersKey, (provider, name, config, runtime, global, user, redirect) =>
            {
                // Same filter as for memory providers. This info type copies Redirect but leaves
                // out Runtime and User.
                if (config != Guid.Empty || runtime != Guid.Empty || global != Guid.Empty || user != Guid.Empty || redirect != Guid.Empty)
                {
                    result.Add(new Scopes.Data.RegistryProviderInfo.RegistryEventProviderInfo
                    {
                        ProviderGuid = provider,
                        DisplayName = name,
                        Config = config,
                        Global = global,
                        Redirect = redirect
                    });
                }
            });

            return result;
        }

        /// <summary>
        /// Enumerate Filter Providers
        /// </summary>
        public IEnumerable<IRegistryFilterProviderInfo> GetFilterProviders()
        {
            var result = new List<IRegistryFilterProviderInfo>();
            OnEachProvider(FilterPluginsKey, (provider, name, config, runtime, global, user, redirect) =>
            {
                // Inclusion still depends on all five values, yet only Config and Runtime are
                // copied. A plugin that has only a global CLSID therefore appears with both copied
                // Guids empty.
                if (config != Guid.Empty || runtime != Guid.Empty || global != Guid.Empty || user != Guid.Empty || redirect != Guid.Empty)
                {
                    result.Add(new Scopes.Data.RegistryProviderInfo.RegistryFilterProviderInfo
                    {
                        ProviderGuid = provider,
                        DisplayName = name,
                        Config = config,
                        Runtime = runtime
                    });
                }
            });

            return result;
        }

        /// <summary>
        /// Builds the path from the caller's already formatted GUID string and reads the same
        /// values as OnEachProvider, but for a single key. The callback gets no provider Guid, so
        /// the caller supplies its own.
        /// </summary>
        private void OnSingleProvider(string provider, string providerKey, Action<string, Guid, Guid, Guid, Guid, Guid> onProvider)
        {
            Guid config = Guid.Empty;
            Guid runtime = Guid.Empty;
            Guid global = Guid.Empty;
            Guid user = Guid.Empty;
            Guid redirect = Guid.Empty;
            var providerKeyPath = MainKey + "\\" + providerKey + "\\" + provider;
            // Each CLSID value is read twice: once to test for null or empty, and once to parse. A
            // non-empty value that is not a valid GUID makes new Guid throw FormatException, which
            // reaches the caller.
            var displayName = _systemRegistry.GetStringValue(providerKeyPath, ProviderDisplayNameValueName);
            if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderConfigClsidValueName)))
            {
                config = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderConfigClsidValueName).ToString());
            }

            if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderRuntimeClsidValueName)))
            {
                runtime = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderRuntimeClsidValueName).ToString());
            }

            if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderGlobalClsidValueName)))
            {
                global = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderGlobalClsidValueName).ToString());
            }

            if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderUserClsidValueName)))
            {
                user = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderUserClsidValueName).ToString());
            }

            if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderRedirectClsidValueName)))
            {
                redirect = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderRedirectClsidValueName).ToString());
            }

            onProvider(displayName, config, runtime, global, user, redirect);
        }

        private void OnEachProvider(string providerKey, Action<Guid, string, Guid, Guid, Guid, Guid, Guid> onProvider)
        {
            // Subkeys are visited in the order the registry accessor returns them, and the
            // callback runs once per subkey, so the public methods' lists keep that order.
            var providersKeys = _systemRegistry.GetSubKeyNames(MainKey + "\\" + providerKey);
            foreach (var provider in providersKeys)
            {
                Guid config = Guid.Empty;
                Guid runtime = Guid.Empty;
                Guid global = Guid.Empty;
                Guid user = Guid.Empty;
                Guid redirect = Guid.Empty;

                // The subkey name itself is the provider id. A subkey whose name is not a GUID
                // throws FormatException here and ends the whole enumeration, so the caller
                // receives no list.
                var providerGuid = new Guid(provider);
                var providerKeyPath = MainKey + "\\" + providerKey + "\\" + provider;
                var displayName = _systemRegistry.GetStringValue(providerKeyPath, ProviderDisplayNameValueName);

                // An absent or empty value stays Guid.Empty, which is what the category filters in
                // the public methods test against.
                if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderConfigClsidValueName)))
                {
                    config = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderConfigClsidValueName).ToString());
                }

                if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderRuntimeClsidValueName)))
                {
                    runtime = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderRuntimeClsidValueName).ToString());
                }

                if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderGlobalClsidValueName)))
                {
                    global = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderGlobalClsidValueName).ToString());
                }

                if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderUserClsidValueName)))
                {
                    user = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderUserClsidValueName).ToString());
                }

                if (!string.IsNullOrEmpty(_systemRegistry.GetStringValue(providerKeyPath, ProviderRedirectClsidValueName)))
                {
                    redirect = new Guid(_systemRegistry.GetStringValue(providerKeyPath, ProviderRedirectClsidValueName).ToString());
                }

                // The per-provider locals are declared inside the loop, so no value carries over
                // from one subkey to the next.
                onProvider(providerGuid, displayName, config, runtime, global, user, redirect);
            }
        }
    }
}
