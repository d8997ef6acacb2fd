/*
 * Builds icon caches for global providers, config providers and tool categories from the providers
 * listed in the registry. The constructor only sets up a CacheWarmup whose two closures share four
 * local dictionaries; nothing runs until Wait is called. The run step creates provider instances
 * and collects icon loader callbacks. The complete step invokes those callbacks and puts the
 * results into the injected icon stores. Failures for a single provider or icon are swallowed, so
 * one bad entry does not stop the rest.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using IWTYPESLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _ICONTYPE = IWTYPESLib._ICONTYPE;

namespace BPAClientServices
{
    public class ClientCache : IClientCache
    {
        private readonly CacheWarmup _warmup;

        public ClientCache(IRegistryProviders registryProviders,
            IGlobalProvidersIcons globalProvidersIcons,
            IConfigProvidersIcons configProvidersIcons, ICategoriesIcons categoriesIcons)
        {
            // These dictionaries are captured by both closures and carry data from the run step to
            // the complete step.
            var categoryIconLoaders = new Dictionary<string, CategoryIcons>();
            var configProvidersIconLoaders = new Dictionary<Guid, Func<object>>();
            var globalProvidersIconLoaders = new Dictionary<Guid, Func<object>>();
            var categoryProviders = new Dictionary<string, List<CategoryProvider>>();

            _warmup = new CacheWarmup(() => {
                             // The three registry sections are walked in this order. A later entry
                             // with the same CLSID overwrites the earlier loader callback.
                             foreach (var registry in registryProviders.Enumerate("Providers").Concat(registryProviders.Enumerate("MemoryProviders")).Concat(registryProviders.Enumerate("EventProviders"))) {
                                 // The global and config activations sit in separate try blocks,
                                 // so a failure in the global class still lets the config class
                                 // load.
                                 try {
                                     var activator = new ToolClassActivator(registry.ProviderGlobalCLSID);
                                     var loader = activator.CreateInstance();
                                     var loadIconCallback = IconsLoader.LoadGlobalIcon(loader, _ICONTYPE.ICONTYPE_GLOBAL);
                                     globalProvidersIconLoaders[registry.ProviderGlobalCLSID] = loadIconCallback;
                                     // Only loaders implementing IToolCategory contribute
                                     // categories. Categories are grouped by name across all
                                     // providers.
                                     if (loader is IToolCategory toolCategory) {
                                         foreach (var category in toolCategory.GetCategories()) {
                                             if (!categoryProviders.TryGetValue(category.szName, out var providers)) {
                                                 providers = new List<CategoryProvider>();
                                                 categoryProviders[category.szName] = providers;
                                             }
                                             providers.Add(new CategoryProvider(loader, category));
                                         }
                                     }
                                 }
                                 catch {}
                                 try {
                                     var activator = new ToolClassActivator(registry.ProviderConfigCLSID);
                                     var loader = activator.CreateInstance();
                                     var loadIconCallback = IconsLoader.LoadConfigIcon(loader, _ICONTYPE.ICONTYPE_CONFIG);
                                     configProvidersIconLoaders[registry.ProviderConfigCLSID] = loadIconCallback;
                                 }
                                 catch {}
                             }

                             foreach (var pair in categoryProviders)
                             {
                                 var providers = pair.Value;
                                 var loader = new CategoryIcons();
                                 categoryIconLoaders[pair.Key] = loader;
                                 // Providers are taken in ascending dwToolPriority order. XAML
                                 // candidates are added in that order, and the first raster handle
                                 // found wins. For example, with priorities 5 and 1, the
                                 // priority-1 provider's raster is used.
                                 foreach (var provider in providers.OrderBy(e => e.Category.dwToolPriority))
                                 {
                                     var instance = provider.Provider;
                                     if (instance is IToolCategory2 container) {
                                         try {
                                             loader.Xaml.Add(container.GetCategoryIconXaml(provider.Category.szName));
                                         }
                                         catch {}
                                     }
                                     if (loader.Raster == null) {
                                         // dwIcon32 is preferred over dwIcon16; when both are
                                         // zero, no raster is set for this provider.
                                         var handle = provider.Category.dwIcon32 != 0 ? provider.Category.dwIcon32 : provider.Category.dwIcon16;
                                         if (handle != 0) {
                                             loader.Raster = Icon.FromHandle(new IntPtr(handle));
                                         }
                                     }
                                 }
                             }
                         }, 
                         () => {
                             // Each global loader is invoked here, and null results are not
                             // stored.
                             foreach (var pair in globalProvidersIconLoaders) {
                                 try {
                                      var icon = pair.Value();
                                      if (icon != null) {
                                          globalProvidersIcons.Put(pair.Key, icon);
                                      }
                                 }
                                 catch {
                                     
                                 }
                             }
                             foreach (var pair in categoryIconLoaders) {
                                 var loader = pair.Value;
                                 try {
                                     // Uses the first XAML candidate whose TryRead returns
                                     // non-null, otherwise the raster. If both are absent, null is
                                     // stored for the category.
                                     var icon = (object)loader.Xaml.Select(e => e.TryRead()).FirstOrDefault(e => e != null) ?? loader.Raster;
                                     categoriesIcons.Put(pair.Key, icon);
                                 }
                                 catch {}
                             }
                             // Config icons are loaded last, with the same null filtering as the
                             // global icons.
                             foreach (var pair in configProvidersIconLoaders) {
                                 try {
                                      var icon = pair.Value();
                                      if (icon != null) {
                                          configProvidersIcons.Put(pair.Key, icon);
                                      }
                                 }
                                 catch {
                                     
                                 }
                             }
                         });
        }

        public void Wait()
        {
            _warmup.Wait();
        }
    }
}
