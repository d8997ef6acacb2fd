using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt die Operationen all der <see cref="IProvider"/> bereit, die zur verfügung stehen.
    /// </summary>
    public interface IAllowedActions : IEnumerable<IProvider>
    {

        /// <summary>
        ///     Fügt der Liste der verfügbaren Aktionen einer Berechtigung die durch den GUID des Konfiguation identifizierte hinzu.
        /// </summary>
        /// <param name="configGuid">GUID der hinzuzufügenden Aktion.</param>
        void Add(Guid configGuid);
        /// <summary>
        ///     Löscht eine Aktion von der Liste der zur feügung stehenden, der aktuellen Berechtigung.
        /// </summary>
        /// <param name="configGuid">GUID der zu löschenden Aktion.</param>
        void Delete(Guid configGuid);

        /// <summary>
        ///     Fügt der Liste der verfügbaren Aktionen einer Berechtigung die durch den GUID des Konfiguation identifizierte hinzu.
        /// </summary>
        /// <param name="provider">Zuzufügende Aktion.</param>
        void Add(IProvider provider);

        /// <summary>
        ///     Löscht eine Aktion von der Liste der zur Verfügung stehenden, der aktuellen Berechtigung.
        /// </summary>
        /// <param name="provider">Zu löschender Aktion.</param>
        void Delete(IProvider provider);

        /// <summary>
        ///     Receives all allowed actions as memory block to be stored in database
        /// </summary>
        byte[] ToByteArray();
    }
}
