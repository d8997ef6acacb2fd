/*
 * Builds tool-side connections, headers and ids by forwarding to injected factory delegates.
 * Unlike the Ralvano factory, it also passes setter delegates, so the resulting key and display
 * name can be written.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class ToolConnectionObjectFactory : IToolConnectionObjectFactory {
		private readonly ToolConnectionFactory _connectionDataFactory;
		private readonly ToolConnectionHeaderFactory _connectionHeaderFactory;
		private readonly ToolConnectionIdFactory _connectionIdFactory;

		public ToolConnectionObjectFactory(
				ToolConnectionFactory connectionDataFactory, 
				ToolConnectionHeaderFactory connectionHeaderFactory, 
				ToolConnectionIdFactory connectionIdFactory
			) {
			_connectionDataFactory = connectionDataFactory;
			_connectionHeaderFactory = connectionHeaderFactory;
			_connectionIdFactory = connectionIdFactory;
		}

		public IToolConnection CreateConnection(
				IToolConnectionHeader connectionHeader,
				object configuration,
				Func<IGlobalConnectionRepository> toolConnectionStoreFactory
			) {
			// The repository delegate is handed on without being called.
			return _connectionDataFactory(
				connectionHeader, 
				configuration, 
				toolConnectionStoreFactory
			);
		}

        public IToolConnectionHeader CreateHeader(Guid keyScope, Func<string> getKeyProvider, Action<string> setKeyProvider, Func<string> getDisplayNameProvider, Action<string> setDisplayNameProvider)
        {

            // The id is built first and then wrapped by the header, so the header's Id uses these
            // same key getter and setter delegates.
            IToolConnectionId connectionDataKey =
                _connectionIdFactory(keyScope, getKeyProvider, setKeyProvider);

            IToolConnectionHeader connectionHeader =
                _connectionHeaderFactory(connectionDataKey, getDisplayNameProvider, setDisplayNameProvider);

            return connectionHeader;
        }

        public IToolConnectionId CreateId(Guid keyScope, Func<string> getKeyProvider, Action<string> setKeyProvider) {
            return _connectionIdFactory(keyScope, getKeyProvider, setKeyProvider);
		}
	}
}
