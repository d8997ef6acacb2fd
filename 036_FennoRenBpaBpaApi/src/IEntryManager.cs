#region Using Directs

using System;

#endregion

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Repräsentiert einen einzigen Eintrag und ermöglicht die 
    ///     Durchführung der CRUD-Operation.
    /// </summary>
    /// <remarks>
    ///     Weitere CRUD-Operationen werden auch auf Entry-Objekte bereit gestellt.
    /// </remarks>
    /// <exception cref="System.Security.SecurityException">
    ///     Workbench dot NET is only implemented for client-server mode.
    /// </exception>
    /// <exception cref="BacTracadaClientNotImplementedException">
    ///     Workbench NET ist nur für den Modus des Server-Client angelegt.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    ///     Der übergebene Überlanlauf <see cref="IEntryId"/> ist mit <c> null </c> gesetzt.
    /// </exception>
    /// <exception cref="DataException">
    ///     Der Eintrag <see cref="IEntryId"/> ist nicht vorhanden, 
    ///     so dass die Operation <see cref="Load"/> nicht ausgeführt werden kann.
    /// </exception>
    public interface IEntryManager
    {
        /// <summary>
        /// Alle Änderungen an dem Eintrag schreiben
        /// </summary>
        void Save();
        /// <summary>
        /// Den aktuellen Eintrag erneut aus der
        /// Datenbank auslesen
        /// </summary>
        void Load();
        /// <summary>
        /// Removes the entry from the store.
        /// </summary>
        void Delete();
    }
}
