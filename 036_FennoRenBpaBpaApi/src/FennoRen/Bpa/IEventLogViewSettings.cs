using System;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa
{
    /// <summary>
    ///     Enthält Funktionen um gezielt Einträge aus dem<see cref="IEventLogView.GetEntries"/> zu erhalten.
    /// </summary>
    /// <remarks>
    ///     Der Filter kann auch auf die Typen und Kategorien angewendet werden. Soll der Typ 
    ///     <see cref="IEventLog.WellKnownEventLogTypes.Warning"/> und die Kategorie 
    ///     <see cref="IEventLog.WellKnownEventLogCategories.System"/> angezeigt werden soll die Folgende 
    ///     Code-Sequenz angewendet werden.
    /// </remarks>
    /// <example>
    ///         <code lang="cs">
    ///         eventLog.WellKnownEventLogTypes.Warning.SetFilter(true, view);
    ///          eventLog.WellKnownEventLogCategories.System.SetFilter(true, view);
    ///           if (view.IsInformation == false)
    ///                  view.IsInformation = false;
    ///            if (view.IsError == false)
    ///                  view.IsError = false;
    ///            if (view.IsTask == false)
    ///                  view.IsTask = false;
    ///            if (view.IsStep == false)
    ///                   view.IsStep = false;
    ///            if (view.IsSecurity == false)
    ///                   view.IsSecurity = false;
    ///            if (view.IsAudit == false)
    ///                   view.IsAudit = false;
    ///            if (view.IsEvent == false)
    ///                   view.IsEvent = false;
    ///            Console.WriteLine($"Number of events: {view.GetEntries().Count}");
    ///        </code>
    /// </example>
    public interface IEventLogViewSettings
    {
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogTypes.Information"/> 
        ///     Ereignisse.
        /// </summary>
        /// <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, 
        ///         ist diese Eigenschaft defacto nur für ein explizites Nicht-Einbeziehen der
        ///         <see cref="IEventLog.WellKnownEventLogTypes.Information"/> sinnvoll.
        ///         Durch den Filter auf Kategorie werden implizit auch  Informations-Ereignisse eingefiltert, 
        ///         da sie als Default auch in der-sem Kategorie protokolliert werden.
        /// </remarks>
        bool IsInformation { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogTypes.Warning"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, 
        ///     ist diese Eigenschaft defacto nur für ein explizites Nicht-Einbeziehen der
        ///     <see cref="IEventLog.WellKnownEventLogTypes.Warning"/> sinnvoll.
        /// </remarks>
        bool IsWarning { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogTypes.Error"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, 
        ///     ist diese Eigenschaft defacto nur für ein explizites Nicht-Einbeziehen der
        ///     <see cref="IEventLog.WellKnownEventLogTypes.Error"/> sinnvoll.
        /// </remarks>
        bool IsError { get; set; }

        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.System"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.System"/> sinnvoll.
        /// </remarks>
        bool IsSystem { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.Task"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.Task"/> sinnvoll.
        /// </remarks>
        bool IsTask { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.Step"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.Step"/> sinnvoll.
        /// </remarks>
        bool IsStep { get; set; }

        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.Security"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.Security"/> sinnvoll.
        /// </remarks>
        bool IsSecurity { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.Audit"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.Audit"/> sinnvoll.
        /// </remarks>
        bool IsAudit { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung des unteren Zeitlimit der Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Wird true für <see cref="IsTimedMinUsed"/> gesetzt, wird der 
        ///     Zeit stempel auf <see cref="TimedMin"/>beschränkt.
        /// </remarks>
        bool IsTimedMinUsed { get; set; }
        /// <summary>
        ///     Setzt das untere Zeitlimit der Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Wird true für <see cref="IsTimedMinUsed"/> gesetzt, wird der 
        ///     Zeit stempel auf <see cref="TimedMin"/>beschränkt.
        /// </remarks>
        DateTime TimedMin { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung des oberen Zeitlimit der Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Wird true für <see cref="IsTimedMaxUsed"/> gesetzt, wird der 
        ///     Zeit stempel auf <see cref="TimedMax"/>beschränkt.
        /// </remarks>
        bool IsTimedMaxUsed { get; set; }
        /// <summary>
        ///     Setzt das obere Zeitlimit der Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Wird true für <see cref="IsTimedMaxUsed"/> gesetzt, wird der 
        ///     Zeit stempel auf <see cref="TimedMax"/>beschränkt.
        /// </remarks>
        DateTime TimedMax { get; set; }
        /// <summary>
        ///     Konfiguriert  den Filter auf ein bestimmte Aufgabe.
        /// </summary>
        bool IsFilterOnTask { get; set; }
        /// <summary>
        ///     Konfiguriert den Filter auf ein bestimmte Aufgabe.
        /// </summary>
        Guid TaskGUID { get; set; }
        /// <summary>
        ///     Konfiguriert  die Einbeziehung der <see cref="IEventLog.WellKnownEventLogCategories.Event"/>
        ///     Ereignisse.
        /// </summary>
        ///  <remarks>
        ///     Da primär nach Kategorien und Typen gefiltert wird, ist diese Eigenschaft defacto nur für ein 
        ///     explizites Nicht-Einbeziehen der<see cref="IEventLog.WellKnownEventLogCategories.Event"/> sinnvoll.
        /// </remarks>
        bool IsEvent { get; set; }

        /// <summary>
        ///     Konfiguriert  den Filter auf ein bestimmte Instanz einer <see cref="ITask"/>.
        ///     Bezeichnend ist hier, dass jeder Ausfürung einer Aufgabe/Automation, eine Instanz zugeordnet wird.
        /// </summary>
        Guid RunInstanceID { get; set; }


        /// <summary>
        ///     Setzt die Filter auf verschiedene Kategorien.
        /// </summary>
        void SetFilter(bool isSet, params IEventLogCategory[] categories);
        /// <summary>
        ///     Setzt die Filter auf verschiedene Typen.
        /// </summary>
        void SetFilter(bool isSet, params IEventLogType[] categories);
    }
}
