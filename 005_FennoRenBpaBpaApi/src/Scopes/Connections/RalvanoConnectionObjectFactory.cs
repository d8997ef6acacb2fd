/*
 * Builds Ralvano-side connection ids, headers and entities from a key scope plus provider
 * delegates. It composes the injected factories so that an id is made before its header, and a
 * header before its entity.
 */
using System;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class RalvanoConnectionObjectFactory : IRalvanoToolConnectionFactory {
		private readonly RalvanoToolConnectionEntityFactory _connectionDataFactory;
		private readonly RalvanoToolConnectionHeaderFactory _connectionHeaderFactory;
		private readonly RalvanoToolConnectionIdFactory _connectionIdFactory;
        private readonly RalvanoToolConnectionDetailsFactory _connectionDetailsFactory;

		public RalvanoConnectionObjectFactory(
				RalvanoToolConnectionEntityFactory connectionDataFactory, 
				RalvanoToolConnectionHeaderFactory connectionHeaderFactory, 
				RalvanoToolConnectionIdFactory connectionIdFactory,
                RalvanoToolConnectionDetailsFactory connectionDetailsFactory
			) {
			_connectionDataFactory = connectionDataFactory;
			_connectionHeaderFactory = connectionHeaderFactory;
			_connectionIdFactory = connectionIdFactory;
            _connectionDetailsFactory = connectionDetailsFactory;
		}

		/// <summary>
		/// The key and display name are read from the configuration through the header service only
		/// when the providers run. The same configuration object also becomes the entity's details.
		/// </summary>
		public IRalvanoToolConnectionEntity CreateEntity(Guid keyScope, object configuration, IRalvanoToolConnectionHeaderService dataExtractor) {
			return _connectionDataFactory(
				CreateHeader(
					keyScope, 
					() => dataExtractor.GetKeyFromConfiguration(configuration),
					() => dataExtractor.GetDisplayNameFromConfiguration(configuration)),
                _connectionDetailsFactory(configuration)
			);
		}

        /// <summary>
        /// Uses the same id delegate as CreateId, then wraps the id in a header whose display name
        /// comes from displayNameProvider on each read.
        /// </summary>
        public IRalvanoToolConnectionHeader CreateHeader(Guid keyScope, Func<string> keyProvider, Func<string> displayNameProvider) {
            var connectionId = _connectionIdFactory(keyScope, keyProvider);
            return _connectionHeaderFactory(connectionId, displayNameProvider);
        }

        public IRalvanoToolConnectionId CreateId(Guid keyScope, Func<string> keyProvider) {
            return _connectionIdFactory(keyScope, keyProvider);
		}
	}
}
