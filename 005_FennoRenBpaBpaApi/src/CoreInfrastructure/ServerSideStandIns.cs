using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using FennoRen.Bpa.BpaApi.SystemRegistry;
using IWTYPESLib;
using Microsoft.Win32;

// Classes of the full-product (server) side that are not in the sources, written from their
// callers: server status and time, connection sink, server notifications, active users,
// notification and run-time/maintenance settings, event log pages. ActionStatusInfo is still an
// empty class. The live-session services (stores, current user, registry) are in
// LiveSessionServices.cs.
namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    /// <summary>
    /// The state of the server the session is logged on to: its time, the users logged on, the
    /// session's user and the server's name, and connection sinks for its notifications.
    /// </summary>
    internal class ServerStatus : IServerStatus
    {
        private readonly Func<IServerTimeSource> _getServerTime;
        private readonly Func<IActiveUsers> _getActiveUsers;
        private readonly ICurrentUserProvider _currentUserProvider;
        private readonly ITcServerAddress _serverAddress;
        private readonly Func<IConnectionSink> _newConnectionSink;
        private readonly Func<IServerNotifications> _getServerNotifications;

        public ServerStatus(Func<IServerTimeSource> getServerTime, Func<IActiveUsers> getActiveUsers, ICurrentUserProvider currentUserProvider,
            ITcServerAddress serverAddress, Func<IConnectionSink> newConnectionSink, Func<IServerNotifications> getServerNotifications)
        {
            _getServerTime = getServerTime;
            _getActiveUsers = getActiveUsers;
            _currentUserProvider = currentUserProvider;
            _serverAddress = serverAddress;
            _newConnectionSink = newConnectionSink;
            _getServerNotifications = getServerNotifications;
        }

        public IServerTime RequestServerTime() => _getServerTime().RequestServerTime();

        public IEnumerable<IActiveUser> ActiveUsers() => _getActiveUsers().ToList();

        public string GetCurrentUserName() => _currentUserProvider.GetCurrentUser().Name;

        public string GetServerMachineName() => _serverAddress.Server;

        public IConnectionSink NewConnectionSink(bool enableServerNotifications)
        {
            var sink = _newConnectionSink();
            if (enableServerNotifications)
            {
                _getServerNotifications().EnableAllNotifications();
            }
            return sink;
        }
    }

    /// <summary>
    /// A connection to the server's notifications: the jobs set for task, step and server
    /// notifications; asked for the status list, the server's task status entries (an array of
    /// task status structures in COM task memory) are handed to the task job as additions.
    /// </summary>
    internal class ConnectionSink : IConnectionSink
    {
        private readonly Func<IClientConnector> _getClientConnector;
        private readonly TaskStatusInfoFactory _taskStatusInfoFactory;
        private Action<ITaskStatusInfo> _onTaskNotify;
        private Action<IActionStatusInfo> _onActionNotify;
        private Action<IServerNotifyInfo> _onServerNotify;

        public ConnectionSink(Func<IClientConnector> getClientConnector, TaskStatusInfoFactory taskStatusInfoFactory)
        {
            _getClientConnector = getClientConnector;
            _taskStatusInfoFactory = taskStatusInfoFactory;
        }

        public void SetOnTaskNotify(Action<ITaskStatusInfo> job) => _onTaskNotify = job;

        public void SetOnActionNotify(Action<IActionStatusInfo> job) => _onActionNotify = job;

        public void SetOnServerNotify(Action<IServerNotifyInfo> job) => _onServerNotify = job;

        public unsafe void RequestStatusList()
        {
            IntPtr entries = IntPtr.Zero;
            _getClientConnector().RequestStatusList(0, out _, out var count, new IntPtr(&entries));
            try
            {
                var size = Marshal.SizeOf<IW_STATUS_TASK_INFO>();
                for (var i = 0; i < count; i++)
                {
                    var info = Marshal.PtrToStructure<IW_STATUS_TASK_INFO>(new IntPtr(entries.ToInt64() + i * size));
                    _onTaskNotify?.Invoke(_taskStatusInfoFactory(StatusInfoEventType.IW_EVENT_TYPE_ADDITION, info));
                }
            }
            finally
            {
                if (entries != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(entries);
                }
            }
        }

        public void Dispose()
        {
            _onTaskNotify = null;
            _onActionNotify = null;
            _onServerNotify = null;
        }
    }

    /// <summary>Asks the server to send this client every kind of notification.</summary>
    internal class ServerNotifications : IServerNotifications
    {
        private const uint AllNotifications = 0xFFFFFFFF;
        private readonly Func<IClientConnector> _getClientConnector;

        public ServerNotifications(Func<IClientConnector> getClientConnector)
        {
            _getClientConnector = getClientConnector;
        }

        public void EnableAllNotifications() => ((IClientConnector4)_getClientConnector()).SendInformCBNotifications(AllNotifications);
    }

    internal class ActionStatusInfo { }
    /// <summary>The server's time as it gave it: UTC, local, and the name of its time zone.</summary>
    internal class ServerTime : IServerTime
    {
        private readonly Func<DateTime> _getUtcTime;
        private readonly Func<DateTime> _getLocalTime;
        private readonly Func<string> _getLocalizedTimeZoneName;

        public ServerTime(Func<DateTime> getUtcTime, Func<DateTime> getLocalTime, Func<string> getLocalizedTimeZoneName)
        {
            _getUtcTime = getUtcTime;
            _getLocalTime = getLocalTime;
            _getLocalizedTimeZoneName = getLocalizedTimeZoneName;
        }

        public DateTime UtcTime => _getUtcTime();

        public DateTime LocalTime => _getLocalTime();

        public string LocalizedTimeZoneName => _getLocalizedTimeZoneName();
    }

    /// <summary>
    /// A user logged on to the server: the session's user, the server session id and the peer
    /// address the server gives (an IPv4 address as it is held in memory).
    /// </summary>
    internal class ActiveUser : IActiveUser
    {
        public ActiveUser(IUser user, NativeStructures.ACTIVEUSERENTRY_DOMAIN activeUser)
        {
            User = user;
            SessionId = activeUser.dwSessionID;
            PeerAddress = new System.Net.IPAddress((uint)activeUser.ulPeerAddr);
        }

        public IUser User { get; }

        public System.Net.IPAddress PeerAddress { get; }

        public int SessionId { get; }
    }

    /// <summary>
    /// The notification part of the server options: which warnings and errors are mailed to the
    /// system administrator and to task owners (bit flags: task 1, step 2, system 4, security 8),
    /// the sender, and the SMTP server they are sent through.
    /// </summary>
    internal class NotificationsSettings : INotificationsSettingsInternal
    {
        private const int TaskFlag = 1, ActionFlag = 2, SystemFlag = 4, SecurityFlag = 8;
        private readonly StoreSMTPSvrConfigEntry _smtp;

        public NotificationsSettings(ServerOptionsDataProvider cdata)
        {
            var data = cdata.ServerOptionsData;
            SysAdminWarningsConfig = Config(data.GetDWORDChunk("NSAW", 0));
            SysAdminErrorsConfig = Config(data.GetDWORDChunk("NSAE", 0));
            TaskOwnerWarningsConfig = Config(data.GetDWORDChunk("NTOW", 0));
            TaskOwnerErrorsConfig = Config(data.GetDWORDChunk("NTOE", 0));
            FromAddress = data.GetTextChunk("NFRM", string.Empty);
            DisplayName = data.GetTextChunk("NDSP", string.Empty);
            _smtp = new StoreSMTPSvrConfigEntry(new ManagedCData(data.IsChunkPresent("NSMT") ? data.GetChunk("NSMT") : new byte[0]));
        }

        private static NotificationConfig Config(int flags) => new NotificationConfig
        {
            Task = (flags & TaskFlag) != 0,
            Action = (flags & ActionFlag) != 0,
            System = (flags & SystemFlag) != 0,
            Security = (flags & SecurityFlag) != 0
        };

        private static int Flags(IBaseNotificationConfig config) =>
            (config.Task ? TaskFlag : 0) | (config.Action ? ActionFlag : 0)
            | (config is INotificationConfig full ? (full.System ? SystemFlag : 0) | (full.Security ? SecurityFlag : 0) : 0);

        public INotificationConfig SysAdminWarningsConfig { get; }

        public INotificationConfig SysAdminErrorsConfig { get; }

        public IBaseNotificationConfig TaskOwnerWarningsConfig { get; }

        public IBaseNotificationConfig TaskOwnerErrorsConfig { get; }

        public IStoreSMTPSvrConfigEntry StoreSMTPSvrConfigEntry => _smtp;

        public string FromAddress { get; set; }

        public string DisplayName { get; set; }

        public INotificationsSettings Clone() => new NotificationsSettings(new ServerOptionsDataProvider(ToChunkSet()));

        /// <summary>
        /// Sends a test message from the sender address to itself through the SMTP server of these
        /// settings, with its logon credentials when they are given.
        /// </summary>
        public void TestSmtp()
        {
            using (var client = new System.Net.Mail.SmtpClient(_smtp.ServerName, _smtp.ServerPort) { EnableSsl = _smtp.UseSecureSMTP })
            using (var message = new System.Net.Mail.MailMessage(new System.Net.Mail.MailAddress(FromAddress, DisplayName), new System.Net.Mail.MailAddress(FromAddress)))
            {
                if (_smtp.UseAuthentication && _smtp.SpecifyLogonCredentials)
                {
                    client.Credentials = new System.Net.NetworkCredential(_smtp.LogonCredUsername, _smtp.LogonCredPassword, _smtp.LogonCredDomain);
                }
                message.Subject = "Test message";
                message.Body = "This is a test message of the server's notification settings.";
                message.IsBodyHtml = _smtp.SendPlainTextUsingHTML;
                client.Send(message);
            }
        }

        public IEntryChunksSet ToChunkSet()
        {
            IEntryChunksSet data = new ManagedCData();
            data.AddDWORDChunk("NSAW", Flags(SysAdminWarningsConfig));
            data.AddDWORDChunk("NSAE", Flags(SysAdminErrorsConfig));
            data.AddDWORDChunk("NTOW", Flags(TaskOwnerWarningsConfig));
            data.AddDWORDChunk("NTOE", Flags(TaskOwnerErrorsConfig));
            data.AddTextChunk("NFRM", FromAddress ?? string.Empty);
            data.AddTextChunk("NDSP", DisplayName ?? string.Empty);
            data.AddChunk("NSMT", _smtp.ToChunkSet().GetChunkData());
            return data;
        }
    }

    /// <summary>The SMTP server the notifications are sent through, kept as a chunk set.</summary>
    internal class StoreSMTPSvrConfigEntry : IStoreSMTPSvrConfigEntry, IStoreSMTPSvrConfigEntryManaged
    {
        public StoreSMTPSvrConfigEntry(IEntryChunksSet data)
        {
            ServerName = data.GetTextChunk("SRVN", string.Empty);
            ServerPort = data.GetDWORDChunk("PORT", 25);
            SendPlainTextUsingHTML = data.GetBOOLChunk("HTML", false);
            UseAuthentication = data.GetBOOLChunk("AUTH", false);
            AuthenticationType = data.GetDWORDChunk("AUTY", 0);
            SpecifyLogonCredentials = data.GetBOOLChunk("CRED", false);
            LogonCredUsername = data.GetTextChunk("USER", string.Empty);
            LogonCredPassword = data.GetTextChunk("PSWD", string.Empty);
            LogonCredDomain = data.GetTextChunk("DOMN", string.Empty);
            AbortSendAuthNotSupp = data.GetBOOLChunk("ABNS", false);
            AbortSendAuthFail = data.GetBOOLChunk("ABAF", false);
            UseSecureSMTP = data.GetBOOLChunk("SSMT", false);
            RequireSecureSMTP = data.GetBOOLChunk("RSMT", false);
            ConnectionData = data.IsChunkPresent("CNDT") ? data.GetChunk("CNDT") : new byte[0];
            UnicodeSubject = data.GetBOOLChunk("UNIS", false);
            AuthenticationStatus = data.GetDWORDChunk("AUST", 0);
            Authenticated = data.GetBOOLChunk("AUTD", false);
        }

        public string ServerName { get; set; }
        public int ServerPort { get; set; }
        public bool SendPlainTextUsingHTML { get; set; }
        public bool SendPlayTextUsingHTML { get => SendPlainTextUsingHTML; set => SendPlainTextUsingHTML = value; }
        public bool UseAuthentication { get; set; }
        public int AuthenticationType { get; set; }
        public bool SpecifyLogonCredentials { get; set; }
        public string LogonCredUsername { get; set; }
        public string LogonCredPassword { get; set; }
        public string LogonCredDomain { get; set; }
        public bool AbortSendAuthNotSupp { get; set; }
        public bool AbortSendAuthFail { get; set; }
        public bool UseSecureSMTP { get; set; }
        public bool RequireSecureSMTP { get; set; }
        /// <summary>The connection data holds at most one connection.</summary>
        public int ConnetionCount => ConnectionData != null && ConnectionData.Length > 0 ? 1 : 0;
        public byte[] ConnectionData { get; set; }
        public bool UnicodeSubject { get; set; }
        public int AuthenticationStatus { get; set; }
        public bool Authenticated { get; set; }

        public IEntryChunksSet ToChunkSet()
        {
            IEntryChunksSet data = new ManagedCData();
            data.AddTextChunk("SRVN", ServerName ?? string.Empty);
            data.AddDWORDChunk("PORT", ServerPort);
            data.AddBOOLChunk("HTML", SendPlainTextUsingHTML);
            data.AddBOOLChunk("AUTH", UseAuthentication);
            data.AddDWORDChunk("AUTY", AuthenticationType);
            data.AddBOOLChunk("CRED", SpecifyLogonCredentials);
            data.AddTextChunk("USER", LogonCredUsername ?? string.Empty);
            data.AddTextChunk("PSWD", LogonCredPassword ?? string.Empty);
            data.AddTextChunk("DOMN", LogonCredDomain ?? string.Empty);
            data.AddBOOLChunk("ABNS", AbortSendAuthNotSupp);
            data.AddBOOLChunk("ABAF", AbortSendAuthFail);
            data.AddBOOLChunk("SSMT", UseSecureSMTP);
            data.AddBOOLChunk("RSMT", RequireSecureSMTP);
            data.AddChunk("CNDT", ConnectionData ?? new byte[0]);
            data.AddBOOLChunk("UNIS", UnicodeSubject);
            data.AddDWORDChunk("AUST", AuthenticationStatus);
            data.AddBOOLChunk("AUTD", Authenticated);
            return data;
        }
    }

    /// <summary>
    /// The run-time part of the server options: the week grid of times tasks may run, the grid of
    /// maintenance times (336 half-hour slices each; a missing grid allows every slice) and the
    /// maintenance timeout.
    /// </summary>
    internal class RunTimeAndMaintSettings : IRunTimeAndMaintSettingsInternal
    {
        private const int Slices = 336;
        private readonly IByteConvertionService _convertionService;

        public RunTimeAndMaintSettings(ServerOptionsDataProvider cdata, IByteConvertionService convertionService, CreateTimeGridDelegate timeGridFactory)
        {
            var data = cdata.ServerOptionsData;
            _convertionService = convertionService;
            RuntimeData = timeGridFactory(Grid(data, "RTGD"));
            MaintenanceData = timeGridFactory(Grid(data, "MTGD"));
            MaintenanceTimout = data.GetDWORDChunk("MTTO", 0);
        }

        private _TIMEGRID_DOMAIN Grid(IEntryChunksSet data, string chunk) =>
            data.IsChunkPresent(chunk)
                ? _convertionService.ByteArrayToStructure<_TIMEGRID_DOMAIN>(data.GetChunk(chunk))
                : new _TIMEGRID_DOMAIN { rgbAllowedTimeSlice = Enumerable.Repeat(1, Slices).ToArray() };

        public ITimeGrid RuntimeData { get; }

        public ITimeGrid MaintenanceData { get; }

        public int MaintenanceTimout { get; set; }

        public IEntryChunksSet ToChunkSet()
        {
            IEntryChunksSet data = new ManagedCData();
            data.AddChunk("RTGD", _convertionService.StructureToByteArray(new _TIMEGRID_DOMAIN { rgbAllowedTimeSlice = RuntimeData.RgbAllowedTimeSlice }));
            data.AddChunk("MTGD", _convertionService.StructureToByteArray(new _TIMEGRID_DOMAIN { rgbAllowedTimeSlice = MaintenanceData.RgbAllowedTimeSlice }));
            data.AddDWORDChunk("MTTO", MaintenanceTimout);
            return data;
        }
    }
    /// <summary>
    /// A page of event log entries as read (they may be fewer than requested), which can be
    /// saved as an XML or CSV file with one row per entry.
    /// </summary>
    internal class EntriesPage : IEventEntriesPage
    {
        private readonly List<IEventLogEntry> _entries;

        public EntriesPage(uint requestedStart, uint requestedSize, IEnumerable<IEventLogEntry> eventLogEntries)
        {
            RequestedStart = requestedStart;
            RequestedSize = requestedSize;
            _entries = eventLogEntries.ToList();
        }

        public uint RequestedStart { get; }

        public uint RequestedSize { get; }

        public IEnumerator<IEventLogEntry> GetEnumerator() => _entries.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        private static readonly string[] Columns = { "Time", "Type", "Category", "Source", "Description", "EventId", "HResult", "TaskId", "TaskInstanceId" };

        private static object[] Values(IEventLogEntry e) =>
            new object[] { e.Time.ToString("o"), e.Type, e.Category, e.Source, e.Description, e.EventId, e.HResult, e.TaskId, e.TaskInstanceId };

        public void SaveXml(string targetFile)
        {
            new System.Xml.Linq.XElement("EventLog",
                _entries.Select(e => new System.Xml.Linq.XElement("Event",
                    Columns.Zip(Values(e), (name, value) => new System.Xml.Linq.XElement(name, value))))).Save(targetFile);
        }

        public void SaveCsv(string targetFile)
        {
            string field(object value) => "\"" + System.Convert.ToString(value).Replace("\"", "\"\"") + "\"";
            var lines = new[] { string.Join(",", Columns) }
                .Concat(_entries.Select(e => string.Join(",", Values(e).Select(field))));
            System.IO.File.WriteAllLines(targetFile, lines);
        }
    }
}
