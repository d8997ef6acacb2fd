using System;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Factory Delegate for creating new <see cref="IHolidaysSettingsInternal"/>
    /// </summary>
    /// <returns>The created instance of <see cref="IHolidaysSettingsInternal"/></returns>
    internal delegate IHolidaysSettingsInternal HolidaysSettingsFactory(ServerOptionsDataProvider data);
}
