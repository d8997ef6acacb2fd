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
    internal class ServerStatus { }
    internal class ConnectionSink { }
    internal class ServerNotifications { }
    internal class ActionStatusInfo { }
    internal class ServerTime { }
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
