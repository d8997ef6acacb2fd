using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Methoden für ein lauffähiges Framework, was sich in der
    ///     Ausführung der Tasks abhört.
    /// </summary>
    public interface IConnectionSink : IDisposable
    {
        /// <summary>
        ///     Legt die <see cref="ITaskStatusInfo"/> eine Aufgabe fest.
        ///     .
        /// </summary>
        void SetOnTaskNotify(Action<ITaskStatusInfo> job);

        /// <summary>
        ///     Legt die <see cref="IActionStatusInfo "/> eine Aufgabe fest.
        /// </summary>
        void SetOnActionNotify(Action<IActionStatusInfo> job);

        /// <summary>
        ///     Stellt ein neuer Abhörtreiber für ein <see cref="IServerNotifyInfo"/> 
        ///     mit hinterlegter Aufgabe bereit.
        /// </summary>
        void SetOnServerNotify(Action<IServerNotifyInfo> job);

        /// <summary>
        ///     Gibt alle noch nicht erhaltenen <see cref="IServerNotifyInfo"/> zurück.
        /// </summary>
        void RequestStatusList();
    }
}
