/*
 * Callback signatures handed to the connections form for listing, adding, editing, removing and
 * flagging default connections; each receives an owner window handle.
 */
using System.Collections.Generic;

namespace solbetor.Models
{
    public delegate IEnumerable<ConnectionInfo> GetAllConnectionsDelegate(System.IntPtr ownerWindow);

    public delegate void AddConnectionDelegate(System.IntPtr ownerWindow);

    public delegate void EditConnectionDelegate(System.IntPtr ownerWindow, ConnectionInfo connection);

    public delegate void RemoveConnectionDelegate(System.IntPtr ownerWindow, ConnectionInfo connection);

    public delegate void SetDefaultConnectionDelegate(System.IntPtr ownerWindow, ConnectionInfo connection, bool defaultFlag);
}
