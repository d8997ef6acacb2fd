/*
 * Adapts a Ralvano global connection repository to the tool-side repository interface. Ids and
 * entities are converted through the conversion service on each call, and key and display-name
 * work goes to the repository's BasicDataService. Construction pushes the connection factory, the
 * native store handles, the store entry and the current user id into the repository. Disposing the
 * wrapper releases only the store entry.
 */
using FennoRen.Bpa.BpaApi.Scopes.Connections;
using System;
using System.Collections.Generic;
using System.Linq;
using RALVANO.StrongTypes;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class ToolBuiltInGlobalConnectionRepositoryWrapper : IToolBuiltInGlobalConnectionRepositoryWrapper{
		private readonly IRalvanoToolGlobalConnectionRepository _connectionDataRepository;
		private readonly IStoreEntry _storeEntry;
		private readonly IntPtr _nativeConfigStore;
		private readonly IRalvanoToolConnectionFactory _connectionDataFactory;
		private readonly ToolConnectionHeaderFactory _toolConnectionDataHeaderFactory;
		private readonly IConnectionDataConversionService _connectionDataConversionService;
		private readonly RalvanoToolConnectionIdFactory _ralvaNoRalvanoToolConnectionIdFactory;

		public ToolBuiltInGlobalConnectionRepositoryWrapper(
				IRalvanoToolGlobalConnectionRepository connectionDataRepository, 
				IStoreEntry storeEntry,
				IntPtr nativeStoreMain,
				IRalvanoToolConnectionFactory connectionDataFactory, // in case the store needs to use it.
				RalvanoToolConnectionIdFactory ralvaNoRalvanoToolConnectionIdFactory,
				ToolConnectionHeaderFactory toolConnectionDataHeaderFactory,
				IConnectionDataConversionService connectionDataConversionService,

				Func<ICurrentUserProvider> currentUserProvider,
                IFullProductConfigStoreProvider fullProductConfigStoreProvider
			) {
			_connectionDataRepository = connectionDataRepository;
			_storeEntry = storeEntry;
			_nativeConfigStore = nativeStoreMain;
			_connectionDataFactory = connectionDataFactory;
			_toolConnectionDataHeaderFactory = toolConnectionDataHeaderFactory;
			_connectionDataConversionService = connectionDataConversionService;
			_ralvaNoRalvanoToolConnectionIdFactory = ralvaNoRalvanoToolConnectionIdFactory;

			var repositoryType = _connectionDataRepository.GetType();
            // Assigned through the interface, unlike the optional properties below, which are
            // found by reflection.
            _connectionDataRepository.InjectedConnectionDataFactory = _connectionDataFactory;
            var fullProductConfigStore = fullProductConfigStoreProvider.FullProductConfigStore as IStoreMainDomainCore;
            if (fullProductConfigStore != null)
            {
				// InnerObjectToken must be a decimal integer string that fits in Int32, or
				// Int32.Parse throws and construction fails. For example, a token of "1234"
				// becomes an IntPtr with the value 1234.
				IntPtr intPtr = new IntPtr(Int32.Parse(fullProductConfigStore.InnerObjectToken));
                // Properties are looked up by name, and the null-conditional call skips any that
                // the repository's type does not declare instead of failing.
                repositoryType.GetProperty("InjectedFullProductNativeConfigStore")
					?.SetValue(_connectionDataRepository, intPtr);
            }
            
            repositoryType.GetProperty("InjectedNativeConfigStore")
            	?.SetValue(_connectionDataRepository, _nativeConfigStore);
			repositoryType.GetProperty("InjectedStoreEntry")
				?.SetValue(_connectionDataRepository, _storeEntry);
			// The user provider is invoked once here, so the session user id stays fixed for this
			// wrapper's lifetime.
			repositoryType.GetProperty("InjectedSessionUserId")
				?.SetValue(_connectionDataRepository, currentUserProvider().GetCurrentUser().UserId.Id);
		}
		

		public IEnumerable<IToolConnection> GetAll() {
			// Select is deferred: nothing is converted until the caller enumerates, and each
			// enumeration converts again. Key and display-name edits on the results are written
			// into the repository's configuration objects.
			return _connectionDataRepository.GetAll().Select(c => _connectionDataConversionService.ToToolModel(c, _connectionDataRepository.BasicDataService));
		}

		public void Delete(IToolConnectionId id) {
			// The Ralvano id reads its key from the tool id's LocalKey only when the repository
			// asks for it.
			_connectionDataRepository.Delete(
				_ralvaNoRalvanoToolConnectionIdFactory(
					id.LocalKeyScope, 
					() => id.LocalKey
				)
			);
		}
		
		public bool Exists(IToolConnectionId id) {
			return _connectionDataRepository.Exists(
				_ralvaNoRalvanoToolConnectionIdFactory(
					id.LocalKeyScope, 
					() => id.LocalKey
				)
			);
		}

		/// <summary>
		/// The conversion reads the key and display name from entity.Settings lazily, through
		/// BasicDataService.
		/// </summary>
		public void Update(IToolConnection entity) {
			_connectionDataRepository.Update(_connectionDataConversionService.ToRalvanoModel(entity, _connectionDataRepository.BasicDataService));
		}

		public void Add(IToolConnection entity) {
			_connectionDataRepository.Add(_connectionDataConversionService.ToRalvanoModel(entity, _connectionDataRepository.BasicDataService));
		}

		public bool IsConfiguration(object obj) {
			return _connectionDataRepository.IsConfiguration(obj);
		}

		public object NewSettingsInstance() {
			return _connectionDataRepository.NewConfiguration();
		}

		public string GetKeyFromConfiguration(object configuration) {
			return _connectionDataRepository.BasicDataService.GetKeyFromConfiguration(configuration);
		}

		public void SetKeyInConfiguration(object xmlConfiguration, string newKey) {
			// The format is checked first, so an invalid key is not passed on to BasicDataService.
			// The display-name setter below does no such check.
			if (!_connectionDataRepository.BasicDataService.IsValidKeyFormat(newKey)) {
				throw new ArgumentException("newKey is invalid format", nameof(newKey));
			}
			_connectionDataRepository.BasicDataService.SetKeyInConfiguration(xmlConfiguration, newKey);
		}

		public string GetDisplayNameFromConfiguration(object configuration) {
			return _connectionDataRepository.BasicDataService.GetDisplayNameFromConfiguration(configuration);
		}

		public void SetDisplayNameInConfiguration(object configuration, string newDisplayName) {
			_connectionDataRepository.BasicDataService.SetDisplayNameInConfiguration(configuration, newDisplayName);
		}

		/// <summary>
		/// Only the store entry is disposed, and only if it implements IDisposable.
		/// </summary>
		public void Dispose() {
			if (_storeEntry is IDisposable) {
				((IDisposable)_storeEntry).Dispose();
			}
		}
	}
}
