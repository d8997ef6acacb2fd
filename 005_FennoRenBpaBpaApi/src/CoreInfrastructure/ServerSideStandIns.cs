using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;
using FennoRen.Bpa.BpaApi.SystemRegistry;
using IWTYPESLib;
using Microsoft.Win32;

// Classes of the full-product (server) side that are not in the sources. The classes that the
// registrars register with AsImplementedInterfaces are empty stand-ins: they register nothing, so
// the services they would provide (server status, notifications, active users, server time,
// notification/maintenance settings, event log pages) are not available. A .tksx session does
// not use them. The live-session services (stores, current user, registry) are in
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

    internal class NotificationsSettings { }
    internal class RunTimeAndMaintSettings { }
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
