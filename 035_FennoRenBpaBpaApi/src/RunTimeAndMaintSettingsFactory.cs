using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Factory delegate for creating <see cref="IRunTimeAndMaintSettingsInternal"/>.
    /// </summary>
    internal delegate IRunTimeAndMaintSettingsInternal RunTimeAndMaintSettingsFactory(ServerOptionsDataProvider cdata);
}
