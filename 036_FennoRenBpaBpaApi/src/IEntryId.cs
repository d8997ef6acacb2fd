#region Using Directs

using System;

#endregion

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Describes an entry. 
    ///     Entries are used to store information of the dataset.
    /// </summary>
    public interface IEntryId
    {
        /// <summary>
        ///     Gibt den Identifikator der eindeutige Eintrag im Speicher.
        /// </summary>
        EntryScopeEnum Scope { get; }

        /// <summary>
        ///     Represents the internal id of the entry in the storage.
        /// </summary>
        /// <remarks>
        ///     Stellt die interne ID des Eintrags im Speicher.
        /// </remarks>
        uint Id { get; }
        /// <summary>
        ///     Representing the type of the entry. If type is known the id is also known.
        /// </summary>
        /// <remarks>
        ///     Repräsentiert den Typ des Eintrags.
        ///     Wenn der Typ bekannt ist, dann ist auch die ID bekannt.
        /// </remarks>
        Guid Type { get; }
    }
}
