/*
 * Tool-side connection id that stores only its scope and reads and writes the local key through
 * delegates.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class ToolConnectionDataId : IToolConnectionId {
		private readonly Func<string> _getKeyProvider;
		private readonly Action<string> _setKeyProvider;

		public ToolConnectionDataId(
				Guid scope,
				Func<string> getKeyProvider,
				Action<string> setKeyProvider
			) {
			LocalKeyScope = scope;
			_getKeyProvider = getKeyProvider;
			_setKeyProvider = setKeyProvider;
		}

		public Guid LocalKeyScope { get; }

		public string LocalKey {
			get => _getKeyProvider();
			
			set {
				// Null, empty or whitespace keys throw before the setter delegate runs, so the
				// backing source never receives a blank key.
				if (string.IsNullOrWhiteSpace(value)) {
					throw new ArgumentException(
						$"{nameof(LocalKey)} cannot be blank",
						nameof(LocalKey)
					);
				}
				_setKeyProvider(value);
			}
		}

		/// <summary>
		/// For example, scope 3f2504e0-4f89-11d3-9a0c-0305e82c3301 with local key sql1 gives
		/// 3f2504e0-4f89-11d3-9a0c-0305e82c3301:::sql1. The getter is called on each read.
		/// </summary>
		public string Key => $"{LocalKeyScope}:::{LocalKey}";

		public override string ToString() {
			return Key;
		}

		public string ToString(string format, IFormatProvider formatProvider) {
            return ToString();
		}
	}
}
