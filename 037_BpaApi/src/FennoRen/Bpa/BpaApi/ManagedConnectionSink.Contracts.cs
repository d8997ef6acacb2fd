using System;

namespace FennoRen.Bpa.BpaApi
{
    // The managed side of the native connection sink: the notification data it hands on and the
    // interfaces ManagedConnectionSink (Methods.General.cs) implements.

    /// <summary>A task notification from the server.</summary>
    internal class TaskNotifyDto
    {
    }

    /// <summary>An action (step) notification from the server.</summary>
    internal class ActionNotifyDto
    {
    }

    /// <summary>
    /// A server notification: its code and the 272 bytes of the native _NOTIFYINFO block.
    /// </summary>
    internal class ServerNotifyDto
    {
        public uint NotifyCode { get; set; }

        public byte[] NotifyInfoBytes { get; set; }
    }

    internal delegate void TaskNotifyHandler(TaskNotifyDto dto);

    internal delegate void ActionNotifyHandler(ActionNotifyDto dto);

    internal delegate void ServerNotifyHandler(ServerNotifyDto dto);

    /// <summary>The notifications a connection sink raises.</summary>
    internal interface IManagedConnectionSink : IDisposable
    {
        event TaskNotifyHandler OnTaskNotify;
        event ActionNotifyHandler OnActionNotify;
        event ServerNotifyHandler OnServerNotify;
    }

    /// <summary>What the native sink calls to hand a notification on.</summary>
    internal interface IManagedConnectionSinkSource
    {
        void RaiseTaskNotify(TaskNotifyDto dto);
        void RaiseActionNotify(ActionNotifyDto dto);
        void RaiseServerNotify(ServerNotifyDto dto);
    }
}
