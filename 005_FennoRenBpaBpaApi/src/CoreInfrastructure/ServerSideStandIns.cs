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
    internal class EntriesPage { }
}
