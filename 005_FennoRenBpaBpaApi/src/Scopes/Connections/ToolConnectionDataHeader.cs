/*
 * Tool-side connection header whose display name is not stored here. Every read and write goes
 * through the delegates passed in, so the value always reflects their backing source.
 */
using FennoRen.Bpa.BpaApi;
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class ToolConnectionDataHeader : IToolConnectionHeader {
		private readonly Func<string> _getDisplayNameProvider;
		private readonly Action<string> _setDisplayNameProvider;

		public ToolConnectionDataHeader(IToolConnectionId id, Func<string> getDisplayNameProvider, Action<string> setDisplayNameProvider) {
			Id = id;
			_getDisplayNameProvider = getDisplayNameProvider;
			_setDisplayNameProvider = setDisplayNameProvider;
		}

		public IToolConnectionId Id { get; }

		public string DisplayName {
			get => _getDisplayNameProvider();
			set => _setDisplayNameProvider(value);
		}

		public override string ToString() {
			return $"[{Id}],{DisplayName}";
		}

		/// <summary>
		/// The format and provider are ignored, and the result is the same as ToString().
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider) {
            return ToString();
		}
	}
}
