namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Stellt eine Event Ansicht bereit.
    /// </summary>
    public interface IEventLogView : IEventLogViewSettings
    {
        /// <summary>
        ///     Erhält die Liste der Ereignisprotokoll Einträge im Server-Ereignis Protokoll mit den
        ///     Parametern aus <see cref="IEventLogViewSettings"/>
        ///     
        /// </summary>
        /// <returns>
        ///     Alle Einträge für das entsprechende Protokoll.
        /// </returns>
        IEventEntriesCollection GetEntries();
    }
}
