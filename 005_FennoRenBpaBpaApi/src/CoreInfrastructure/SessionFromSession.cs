/*
 * Adapts a fixed ITCAPISession to ITcapiSessionProvider, returning a new DomainSession around that
 * same session on each GetSession call.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
	class SessionFromSession : ITcapiSessionProvider
	{
		private readonly ITCAPISession _session;

		public SessionFromSession(ITCAPISession session)
		{
			_session = session;
		}

		public ITCAPISessionDomain GetSession()
		{
			return new DomainSession(_session);
		}
	}
}
