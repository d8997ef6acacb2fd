using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt Verzeichnis-Methoden für den Auftraggeber bereit.
    /// </summary>
    public interface IFolderFolders : IEnumerable<IFolder>
    {
        /// <summary>
        ///     Gibt den Unterordner mit dem angegebenen Namen zurück.
        /// </summary>
        IFolder this[string name] { get; }
    }
}
