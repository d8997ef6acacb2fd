/*
 * Immutable pairing of a Ralvano connection header with its details, both set once in the
 * constructor.
 */
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class RalvanoToolConnectionEntity : IRalvanoToolConnectionEntity {
		public RalvanoToolConnectionEntity(
				IRalvanoToolConnectionHeader header, 
				IRalvanoToolConnectionDetails details
			) {
			Header = header;
			Details = details;
		}

		public IRalvanoToolConnectionHeader Header { get; }

		public IRalvanoToolConnectionDetails Details { get; }
	}
}
