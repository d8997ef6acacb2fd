/*
 * Describes a provider built on an already-open TCAPI session. It names SessionFromSession as the
 * provider and registers under its own runtime type.
 */
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
	class SessionFromSessionData : FullDataBase, ITcapiSessionProviderInfo
	{
		public SessionFromSessionData(IWCLTCPLib.ITCAPISession tcapiSession)
		{
			TcapiSession = tcapiSession;
		}
		public IWCLTCPLib.ITCAPISession TcapiSession { get; }
		public Type Provider => typeof(SessionFromSession);
		public Type RegisterAs => GetType();
	}
}
