using System;

namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions
{
    /// <summary>
    /// Factory Delegate for creating new <see cref="IEventLogSettingsInternal"/>
    /// </summary>
    /// <returns>The created instance of <see cref="IEventLogSettingsInternal"/></returns>
    internal delegate IEventLogSettingsInternal EventLogSettingsFactory(ServerOptionsDataProvider cdata);
}
