using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Equality for entry ids, so they can be used as keys in dictionaries and sets. It also checks
    /// whether an id is a root, folder or task entry.
    /// </summary>
    public interface IEntryIdComparer : IEqualityComparer<IEntryId>
    {
        /// <summary>
        ///     Gibt an, ob der übergebene <see cref="IEntryId"/> ein Stammverzeichnis ist. 
        /// </summary>
        /// <param name="entryId"> zu prüfende <see cref="IEntryId"/>. </param>
        /// <returns> Falls der <see cref="IEntryId.Scope"/> <see cref="EntryScopeEnum.ET_FOLDER"/>, gibt true zurück, ansonsten false. </returns>
        bool IsRootEntry(IEntryId entryId);

        /// <summary>
        ///     Compares if the scope is referenced in a folder.
        /// </summary>
        /// <param name="entryId"> The entry to check. </param>
        /// <returns> True if entry is a folder, false otherwise. </returns>
        bool IsFolderEntry(IEntryId entryId);

        /// <summary>
        ///     Compares if the scope is referenced in a task.
        /// </summary>
        /// <param name="entryId"> The entry to check. </param>
        /// <returns> True  the entry is a task, false otherwise. </returns>
        /// <remarks>Auf nichtvorhandene Id&#39;s wird mit einem false reagiert.</remarks>
        bool IsTaskEntry(IEntryId entryId);
    }
}
