using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt die Operationen an allen <see cref="ITask"/>  bereit.
    /// </summary>
    /// <remarks>
    ///     Kann eine Instanz der <see cref="IEntryId"/> nicht gefunden werden, 
    ///     kann das möglicherweise an der fehlenden Berechtigung des Nutzers liegen.
    /// </remarks>
    public interface IAllTasks : IEnumerable<ITask>
    {
        /// <summary>
        ///     Erhalten Sie die angegebene Aufgabe als <see cref="ITask"/>.
        /// </summary>
        /// <param name="taskId">Zu verwendende Aufgabe-ID.</param>
        /// <returns>
        ///     Bereitgestellte Aufgabe, als Ergebnis der Methode.
        /// </returns>
        /// <exception cref="System.Security.SecurityException">
        ///     Ausnahme ist in der Methode "OpenTask(IEntryId)" auf dem Objekt "Aufgaben" aufgetreten.
        /// </exception>
        /// <exception cref="BacTracadaClientNotImplementedException">
        ///  Wenn man in client-server-mode eine 'client only' wird diese Ausnahme ausgelöst.
        /// </exception>
        /// <exception cref="TaskSecurityDescriptorException">
        ///     Ausnahme ist in der Methode auf dem Objekt, "Aufgaben", wenn der Task-Sicherheitsdeskriptor ungültig ist, ein Repository fehlt oder ausgesetzt ist.
        /// </exception>
        /// <exception cref="UnauthorizedIdAccessException">
        ///     Wenn der übergebene <see cref="uint"/> Task-Id kleiner als 1 ist.
        /// </exception>
        /// <exception cref="System.Data.DataNotFoundException">
        ///     Wird ausgelöst, falls der Task nicht gefunden worden ist.
        ///     Ausnahme ist in der Methode "OpenTask(IEntryId)" auf dem Objekt "Aufgaben" aufgetreten.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        ///     Mögliche Parametername:
        ///     taskId.
        /// </exception>
        /// <exception cref="PlatformNotSupportedException"> Der Server kann unter dieser Version nicht ausgeführt werden.</exception>
        ITask OpenTask(IEntryId taskId);
        /// <summary>
        ///     Erhalten Sie die angegebene Aufgabe als <see cref="ITask"/>.
        /// </summary>
        /// <param name="taskId">Zu verwendende Aufgabe-ID.</param>
        /// <returns>
        ///     Bereitgestellte Aufgabe, als Ergebnis der Methode.
        /// </returns>
        /// <exception cref="System.Security.SecurityException">
        ///     Ausnahme ist in der Methode "OpenTask(IEntryId)" auf dem Objekt "Aufgaben" aufgetreten.
        /// </exception>
        /// <exception cref="BacTracadaClientNotImplementedException">
        ///  Wenn man in client-server-mode eine 'client only' wird diese Ausnahme ausgelöst.
        /// </exception>
        /// <exception cref="TaskSecurityDescriptorException">
        ///     Ausnahme ist in der Methode auf dem Objekt, "Aufgaben", wenn der Task-Sicherheitsdeskriptor ungültig ist, ein Repository fehlt oder ausgesetzt ist.
        /// </exception>
        /// <exception cref="UnauthorizedIdAccessException">
        ///     Wenn der übergebene <see cref="uint"/> Task-Id kleiner als 1 ist.
        /// </exception>
        /// <exception cref="System.Data.DataNotFoundException">
        ///     Wird ausgelöst, falls der Task nicht gefunden worden ist.
        ///     Ausnahme ist in der Methode "OpenTask(IEntryId)" auf dem Objekt "Aufgaben" aufgetreten.
        /// </exception>
        /// <exception cref="PlatformNotSupportedException"> Der Server kann unter dieser Version nicht ausgeführt werden.</exception>
        ITask OpenTask(uint taskId);
        /// <summary>
        ///     Beendet die Aufgabe mit der entsprechenden Instanz ID.
        /// </summary>
        /// <param name="guidTaskInstance">
        ///     Instanz ID der zu beendenden Aufgabe.
        /// </param>
        /// <exception cref="ArgumentNullException"> Mögliches Parametername: "guidTaskInstance".</exception>
        void TerminateTask(Guid guidTaskInstance);


    }
}
