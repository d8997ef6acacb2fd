/*
 * Holds a connection's configuration object as its details, returned unchanged through
 * Configuration.
 */
using RALVANO.StrongTypes.BpaApi;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections {
	internal class RalvanoToolConnectionDetails : IRalvanoToolConnectionDetails {
		public RalvanoToolConnectionDetails(object configuration) {
			Configuration = configuration;
		}

		public object Configuration { get; }
	}
}
