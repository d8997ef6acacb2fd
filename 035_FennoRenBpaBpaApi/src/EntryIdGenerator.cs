/*
 * Gets a new entry id by asking the config store to create an entry of the given type, with the
 * scope cast to the store's domain enumeration by numeric value.
 */
using System;

namespace FennoRen.Bpa.BpaApi {

	internal class EntryIdGenerator : IEntryIdGenerator {

		public EntryIdGenerator(IConfigStore configStore) {
			_configStore = configStore;
		}

		public IEntryId NextStoreId(EntryScopeEnum scope, Guid type) {
			IEntryId entryId = _configStore.CreateEntry((ENTRYTYPE_DOMAIN)scope, type);
			return entryId;
		}

		private readonly IConfigStore _configStore;

	}

}
