/*
 * Ralvano connection header that keeps a fixed id but reads its display name from a delegate each
 * time it is accessed.
 */
using System;
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class RalvanoToolConnectionHeader : IRalvanoToolConnectionHeader {
		private readonly Func<string> _displayNameProvider;

		public RalvanoToolConnectionHeader(IRalvanoToolConnectionId id, Func<string> displayNameProvider) {
			Id = id;
			_displayNameProvider = displayNameProvider;
		}

		public IRalvanoToolConnectionId Id { get; }

		/// <summary>
		/// Runs the provider on every access, so ToString also calls it.
		/// </summary>
		public string DisplayName => _displayNameProvider();

		public override string ToString() {
			return $"ID={Id}, DisplayName={DisplayName}";
		}
	}
}
