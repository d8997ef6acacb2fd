/*
 * Opens TCAPI sessions from logon data. Each data class names the provider type meant to consume
 * it. Each provider passes its base a factory that logs on and sets the auto-reconnect UI flag.
 * The base class only runs that factory inside GetSession, and wraps the result in a
 * DomainSession. As a result, every GetSession call performs a new logon. Logon values come from
 * constructor arguments or from app.config.
 */
using System;
using System.Configuration;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
	class SessionFromTcapi
	{
		private readonly Func<ITCAPISession> _getSession;

		/// <summary>
		/// The tcapi argument is not stored here. Derived providers capture it in the factory
		/// lambda instead.
		/// </summary>
		public SessionFromTcapi(ITCAPI tcapi, Func<ITCAPISession> getSession)
		{
			_getSession = getSession;
		}

		public virtual ITCAPISessionDomain GetSession() => new DomainSession(_getSession());
		/// <summary>
		/// A null user, password or domain becomes Type.Missing, so the COM Logon call sees the
		/// optional argument as omitted rather than as a null string.
		/// </summary>
		protected static object ValueOrTypeMissing(string value) => value ?? Type.Missing;
	}

	class SessionFromTcLogon : SessionFromTcapi, ITcapiSessionProvider
	{
		public SessionFromTcLogon(ITCAPI tcapi, TcLogonData data) : base(tcapi, () =>
		{
			// The logon result is cast to the concrete TCAPISession before NoAutoReconnectUI is
			// set. The cast throws if Logon returns any other type.
			var session = (TCAPISession) tcapi.Logon(LOGONTYPE.LOGONTYPE_Standard, 
				data.Server, 
				ValueOrTypeMissing(data.User), 
				ValueOrTypeMissing(data.Password));
			session.NoAutoReconnectUI = data.NoAutoReconnectUI;
			return session;
		})
		{}
	}
	class TcLogonData : FullDataBase, ITcapiSessionProviderInfo, ITcapiSessionData, ITcServerAddress
	{
		public TcLogonData(string server, string user, string password, bool noAutoReconnectUi = true)
		{
			// Only the server is validated. A null user or password is later sent as Type.Missing,
			// while an empty string is passed as is.
			if (string.IsNullOrEmpty(server)) throw new ArgumentNullException(nameof(server));
			Server		= server;
			User		= user;
			Password	= password;
			NoAutoReconnectUI	= noAutoReconnectUi;
		}
		public bool NoAutoReconnectUI { get; }
		public string Server { get; }
		public string User { get; }
		public string Password { get; }
		public Type Provider => typeof(SessionFromTcLogon);
		public virtual Type RegisterAs => GetType();
		public bool IsTksxSession => false;
	}

	class TcLogonDataFromAppConfig : TcLogonData
	{
		/// <summary>
		/// The server, user and password keys must be present in appSettings, or construction
		/// throws ApplicationException. noAutoReconnectUI falls back to true.
		/// </summary>
		public TcLogonDataFromAppConfig() :
			base(GetConfigField("server"), GetConfigField("user"), GetConfigField("password"), GetOptionalBoolConfigField("noAutoReconnectUI", true))
		{}
		/// <summary>
		/// Reports the base TcLogonData type, not this runtime type, as the registration type.
		/// </summary>
		public override Type RegisterAs => typeof(TcLogonData);
		
		static bool GetOptionalBoolConfigField(string fieldName, bool defaultValue)
		{
			var val = ConfigurationManager.AppSettings.Get(fieldName);
			if (val == null) return defaultValue;
			// Parsing ignores case, so "False" is accepted. A value such as "yes" fails to parse
			// and falls back to the default.
			if (bool.TryParse(val, out var b)) return b;
			return defaultValue;
		}
		static string GetConfigField(string fieldName)
		{
			var val = ConfigurationManager.AppSettings.Get(fieldName);
			// Only a missing key throws here. An empty server value passes this check but is then
			// rejected by the base constructor.
			if(val==null) throw new ApplicationException(fieldName + " is missing in app.config");
			return val;
		}
	}

	class SessionFromWindowsLogon : SessionFromTcapi, ITcapiSessionProvider
	{
		public SessionFromWindowsLogon(ITCAPI tcapi, WindowsLogonData data) : base(tcapi, () =>
		{
			var session = (TCAPISession) tcapi.Logon(LOGONTYPE.LOGONTYPE_Windows, data.Server, 
				ValueOrTypeMissing(data.User), 
				ValueOrTypeMissing(data.Password), 
				ValueOrTypeMissing(data.Domain));
			session.NoAutoReconnectUI = data.NoAutoReconnectUI;
			return session;
		})
		{}
	}
	class WindowsLogonData : FullDataBase, ITcapiSessionProviderInfo, ITcapiSessionData, ITcServerAddress
	{
		public delegate void Logon(string server, string user, string password, string domain);
		public WindowsLogonData(string server, string user, string password, string domain, bool noAutoReconnectUI = true)
		{
			if (string.IsNullOrEmpty(server)) throw new ArgumentNullException(nameof(server));
			Server   = server;
			User     = user;
			Password = password;
			Domain   = domain;
			NoAutoReconnectUI = noAutoReconnectUI;
		}
		public string Server { get; }
		public string User { get; }
		public string Password { get; }
		public string Domain { get; }
		public bool NoAutoReconnectUI { get; }
		public Type Provider => typeof(SessionFromWindowsLogon);
		public Type RegisterAs => GetType();
	}
}
