using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Erlaubt den Zugriff basis Strukturdaten einer Werkzeug-Bibliothek.
    /// </summary>
    public interface IBasicToolConfig
    {
        /// <summary>
        /// Sets the tool library name. The matching description setter follows.
        /// </summary>
        void SetName(string name);
        /// <summary>
        /// Stellt die Beschreibung der Werkzeug-Bibliothek bereit.
        /// </summary>
        void SetDescription(string description);

        /// <summary>
        /// Runtime inputs are resolved against the steps passed in, so the result depends on which
        /// steps are available to the caller.
        /// </summary>
        IEnumerable<IStepParameterMapping> GetInputRuntimeParameters(IEnumerable<IStepEditor> availableSteps);
        /// <summary>
        /// Gibt an, ob die Werkzeug-Bibliothek eine Ausgabe bereitstellt.
        /// </summary>
        bool HasOutput();
        /// <summary>
        ///     Gibt alle <see cref="IToolConnectionHeader"/>, deren <see cref="IToolConnectionHeader.Type"/>
        ///     "Memory" ist, zurück.
        /// </summary>
        IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders();
        /// <summary>
        ///     Stellt eine neue <see cref="IToolConnectionHeader"/> ein. Die vorhandene <see cref="IToolConnectionHeader"/> wird ersetzt,
         ///    wenn der <see cref="IToolConnectionHeader.Name"/> übereinstimmt, ansonsten wird keine Änderung vorgenommen.
        /// </summary>
        /// <param name="targetConnectionName"> die als targetConnectionName übergebene Zeichenkette muss exakt dem <see cref="IToolConnectionHeader.Name"/> entsprechen.</param>
        /// <param name="newConnectionHeader">Neu einzusetzende Verbindungsheader</param>
        /// <returns>True, wenn Änderung vorgenommen wurden (Fehler)</returns>
        bool ReplaceMemoryConnectionHeader(string targetConnectionName, IToolConnectionHeader newConnectionHeader);
        /// <summary>
        ///     Diese Methode gibt alle <see cref = "IToolConnectionHeader" /> zurück.
        /// </summary>
        /// <returns>
        ///     Verbindungsheader für die entsprechende Werkzeug-Bibliothek.
        /// </returns>
        IEnumerable<IToolConnectionHeader> GetConnectionHeaders();
        /// <summary>
        ///      Stellt alle <see cref="IToolConnectionHeader"/> ein.
        /// </summary>
        /// <param name="connectionHeaders">
        ///      Alle Verbindungsheader für die entsprechende Werkzeug-Bibliothek.
        /// </param>
        void SetConnectionHeaders(IEnumerable<IToolConnectionHeader> connectionHeaders);
    }
}
