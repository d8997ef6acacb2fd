/*
 * Combines seven server settings sections into one options object and writes them back together.
 * Each section is held under its internal interface and exposed read-only through the narrower
 * public one, so callers edit sections in place and then call Save. Save serializes every section
 * into its own chunk set and appends their chunk data to a single new ManagedCData. It then passes
 * that combined set to the update delegate supplied at construction. ServerOptionsDataProvider
 * just carries an IEntryChunksSet handed to it.
 */
namespace FennoRen.Bpa.BpaApi.Scopes.ServerOptions 
{
    internal class ServerOptions : IServerOptions
    {
        private readonly UpdateServerOptionsDelegate _updateServerOptionsDelegate;
        private readonly IServerSettingsInternal _serverSettings;
        private readonly IGlobalImpersonationSettingsInternal _impersonationSettings;
        private readonly IEventLogSettingsInternal _eventLogSettings;
        private readonly INotificationsSettingsInternal _notificationSettings;
        private readonly ICategoriesSettingsInternal _categoriesSettings;
        private readonly IHolidaysSettingsInternal _holidaysSettings;
        private readonly IRunTimeAndMaintSettingsInternal _runtimeAndMaintSettings;

        public ServerOptions(UpdateServerOptionsDelegate updateServerOptionsDelegate, IServerSettingsInternal serverSettings, 
            IGlobalImpersonationSettingsInternal impersonationSettings, IEventLogSettingsInternal eventLogSettings, 
            INotificationsSettingsInternal notificationSettings, ICategoriesSettingsInternal categoriesSettings, 
            IHolidaysSettingsInternal holidaysSettings, IRunTimeAndMaintSettingsInternal runTimeAndMaintSettings)
        {
            _updateServerOptionsDelegate = updateServerOptionsDelegate;
            _serverSettings = serverSettings;
            _impersonationSettings = impersonationSettings;
            _eventLogSettings = eventLogSettings;
            _notificationSettings = notificationSettings;
            _categoriesSettings = categoriesSettings;
            _holidaysSettings = holidaysSettings;
            _runtimeAndMaintSettings = runTimeAndMaintSettings;
        }

        public IServerSettings ServerSettings => _serverSettings;

        public IGlobalImpersonationSettings ImpersonationSettings => _impersonationSettings;

        public IEventLogSettings EventLogSettings => _eventLogSettings;

        public INotificationsSettings NotificationSettings => _notificationSettings;

        public ICategoriesSettings CategoriesSettings => _categoriesSettings;

        public IHolidaysSettings HolidaysSettings => _holidaysSettings;

        public IServerRunTimeAndMaintSettings RunTimeAndMaintSettings => _runtimeAndMaintSettings;

        public void Save()
        {
            // A fresh set is built on each call, so a later save never carries chunks from an
            // earlier one.
            IEntryChunksSet chunkSet = new ManagedCData();

            // Sections are appended in this fixed order, from server settings first to runtime and
            // maintenance settings last.
            chunkSet.AddChunkData(this._serverSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._impersonationSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._eventLogSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._notificationSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._categoriesSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._holidaysSettings.ToChunkSet().GetChunkData());
            chunkSet.AddChunkData(this._runtimeAndMaintSettings.ToChunkSet().GetChunkData());

            // Nothing is persisted in this method itself; the delegate receives the combined set
            // only after all seven sections have been added.
            this._updateServerOptionsDelegate(chunkSet);
        }
    }

    public class ServerOptionsDataProvider
    {
        /// <summary>
        /// The set is stored as given and exposed unchanged through ServerOptionsData.
        /// </summary>
        public ServerOptionsDataProvider(IEntryChunksSet serverOptions)
        {
            ServerOptionsData = serverOptions;
        }

        public IEntryChunksSet ServerOptionsData { get; }
    }
}
