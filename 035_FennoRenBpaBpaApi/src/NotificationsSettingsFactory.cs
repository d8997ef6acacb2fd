using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Factory delegate for creating new <see cref="INotificationsSettingsInternal"/>.
    /// </summary>
    internal delegate INotificationsSettingsInternal NotificationSettingsFactory(ServerOptionsDataProvider cdata);
}
