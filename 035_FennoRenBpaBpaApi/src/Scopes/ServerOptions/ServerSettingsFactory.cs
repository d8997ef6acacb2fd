using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    /// <summary>
    /// Factory Delegate for creating new <see cref="IServerSettingsInternal"/>
    /// </summary>
    /// <returns>The created instance of <see cref="IServerSettingsInternal"/></returns>
    internal delegate IServerSettingsInternal ServerSettingsFactory(ServerOptionsDataProvider cdata);
}
