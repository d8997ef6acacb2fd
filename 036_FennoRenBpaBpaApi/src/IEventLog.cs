namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt die Operationen bereit, um ein angepasstes Ereignisprotokoll zu erhalten 
    ///     oder um eine Protokollabfrage durchzuführen.
    /// </summary>
    public interface IEventLog
    {
        /// <summary>
        ///     Creates a new event log view that can be used to filter logs
        /// </summary>
        /// <returns>
        ///     Returns an object for the protocol object.
        /// </returns>
        IEventLogView NewView();
        /// <summary>
        /// A query view takes explicit conditions. NewView uses the flag settings instead.
        /// </summary>
        IEventLogQueryView NewQueryView();

        /// <summary>
        /// The known types and categories, used to set filters on a view.
        /// </summary>
        IWellKnownEventLogTypes WellKnownEventLogTypes { get; }
        IWellKnownEventLogCategories WellKnownEventLogCategories { get; }
    }
}
