/*
 * Looks up a global variable's value in the config store. The variable's config entries sit under
 * a fixed global root, and a config's value entry sits under that config. The chunk set factory
 * combines the config and the value entry, and the result yields the persisted value.
 */
using FennoRen.Bpa.SolutionAccelerator.Infrastructure.ConfigEntry.Models;
using System;
using System.Linq;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal class TksxVariableRepository : ITksxVariableRepository
    {
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly Func<IConfigStore> _configStoreProvider;
        private readonly GlobalVariableChunksSetFactory _globalVariableChunksSetFactory;

        public TksxVariableRepository(Func<IConfigStore> configStoreProvider, IEntryIdFactory entryIdFactory, GlobalVariableChunksSetFactory globalVariableChunksSetFactory)
        {
            _configStoreProvider = configStoreProvider;
            _entryIdFactory = entryIdFactory;
            _globalVariableChunksSetFactory = globalVariableChunksSetFactory;
        }

        public void GetVariable(string bstrContext, string bstrVarName, out object pVarVal)
        {
            // Only the "Global" context is handled. Any other context, including null, throws
            // NotSupportedException.
            if (bstrContext != "Global")
            {
                throw new NotSupportedException(nameof(bstrContext));
            }

            // The store is fetched on every call, so each lookup sees whichever store the provider
            // returns at that moment.
            var store = _configStoreProvider.Invoke();
            var root = _entryIdFactory.CreateEntryId(EntryScopeEnum.TksxLimited, EntryType.ETGUID_GLOBALROOT, 0);

            var entries = store.ListItemsByParent(root, EntryScopeEnum.SystemLimited, EntryType.ETGUID_GLOBALVARCFG).ToArray();

            // The first config whose name equals bstrVarName exactly, using case-sensitive ordinal
            // comparison, is used. With no match, the out value stays null.
            var config = entries.FirstOrDefault(v => v.Data.GetName() == bstrVarName);
            pVarVal = null;
            if (config == null)
            {
                return;
            }
            // The value entry is read only if the chunk set evaluates the lazy. If the config has
            // no value child, the lazy yields null.
            var lazyValue = new Lazy<IEntryChunksSet>(() =>
            {
                var valueEntry = store.ListItemsByParent(config.Id, EntryScopeEnum.SystemLimited, EntryType.ETGUID_GLOBALVARVALUE).FirstOrDefault();
                return valueEntry?.Data;
            });
            var globalVariableChunks = _globalVariableChunksSetFactory.Invoke(config.Data, lazyValue);
            var value = globalVariableChunks.GetPersitedValue(globalVariableChunks.IsEncrypted);
            pVarVal = value;
        }
    }
}
