using System.Net;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt einen aktuell mit dem Server verbundenen Benutzer dar.
    /// </summary>
    public interface IActiveUser
    {
        /// <summary>
        ///     Benutzer
        /// </summary>
        IUser User { get; }

        /// <summary>
        ///     User IP Address currently connected
        /// </summary>
        IPAddress PeerAddress { get; }

        /// <summary>
        ///     server process session id
        /// </summary>
        int SessionId { get; }
    }
}
