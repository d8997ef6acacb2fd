using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Repräsentiert ein Protokolleintrag im server-individuellen Ereignis-Protokoll.
    ///     Ein Eintrag wird durch Typ,  System ID und den Zeitstempel identifiziert.
    /// </summary>
    public interface IEventLogEntry
    {
        
        /// <summary>
        ///   Der Überladung der 'Source' Eigenschaft repräsentiert die Komponente, die diese 
        ///   Ereignis erzeugt hat.
        /// </summary>
        /// <value>
        ///      A  <see cref="string"/> containing the text value of the source.
        ///     </value>
        /// <remarks>
        ///     Typischerweise der Wert für <see cref="IEventLogEntry.Source"/> gesetzt, 
        ///     wenn der Eintrag im Protokoll geschrieben wird.
        /// </remarks>
        string Source { get; }

        /// <summary>
        ///     Der Überladung der <see cref="Description"/>  Eigenschaft 
        ///     enthält die lesbare Form der Ereignisbeschreibung.
        /// </summary>
        /// <value>
        ///      A  <see cref="string"/> containing the readable text of the description,
        ///     or <see langword="null"/> if no text is set for <see cref="Description"/>.
        /// </value>
        string Description { get; }


        /// <summary>
        ///      <para>The overriden <see cref="IEventLogEntry.Type"/> 
        ///      property represents
        ///      the type information of this event log entry.</para>
        ///      <para>Gets the <see cref="IEventLogType"/> of this instance.</para>
        /// </summary>
        /// <value>
        ///      One of the <see cref="IEventLogType"/> values, default is 
        ///      <see cref="IEventLog.WellKnownEventLogTypes.Information"/>.
        /// </value>
        IEventLogType Type { get; }
        /// <summary>
        ///      <para>The overriden <see cref="IEventLogEntry.Category"/> property represents
        ///      the category information of this event log entry.</para>
        ///      <para>Gets the <see cref="IEventLogCategory"/> of this instance.</para>
        /// </summary>
        /// <value>
        ///      One of the <see cref="IEventLogCategory"/> values.
        /// </value>
        IEventLogCategory Category { get; }
        /// <summary>
        ///     The <see cref = "IEventLogEntry.HResult" /> property represents the result code of the event.
        /// </summary>
        long HResult { get; }
        /// <summary>
        ///     The explicit <see cref="EventId" /> property represents the
        ///     identifier for this event
        ///     log entry.
        /// </summary>
        long EventId { get; }
        /// <summary>
        ///     The identifier of the task that wrote the event.
        /// </summary>
        long TaskId { get; }
        /// <summary>
        ///     The identifier of the task instance that wrote the event.
        /// </summary>
        long TaskInstanceId { get; }
        /// <summary>
        ///     The <see cref="Time" /> property represents the time, on which the event log entry was
        ///     written.
        /// </summary>
        /// <value> Date and time, on that the event log entry is written.</value>
        DateTime Time { get; }
    }
}
