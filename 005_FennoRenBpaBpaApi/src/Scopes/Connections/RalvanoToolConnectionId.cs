/*
 * Ralvano connection id with a fixed key scope whose key is produced by a delegate on every read.
 */
using System;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class RalvanoToolConnectionId : IRalvanoToolConnectionId {
		private readonly Func<string> _keyProvider;

		public RalvanoToolConnectionId(Guid keyScope, Func<string> keyProvider) {
			KeyScope = keyScope;
			_keyProvider = keyProvider;
		}

		public Guid KeyScope { get; }

		public string Key => _keyProvider();
	}
}
