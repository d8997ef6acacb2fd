using System;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// An implementation of the IEntryChunksSetWithId interface that contains an IEntryId instance and
    /// an IEntryChunksSet instance.
    /// </summary>
    internal class ChunksSetWithId : IEntryChunksSetWithId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChunksSetWithId"/> class using an existing
        /// tuple.
        /// </summary>
        /// <param name="pair">The tuple.</param>
        public ChunksSetWithId(Tuple<IEntryId, IEntryChunksSet> pair)
        {
            Id = pair.Item1;
            Data = pair.Item2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChunksSetWithId"/> class using an id and
        /// a chunks set.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="chunksSet">The chunks set.</param>
        public ChunksSetWithId(IEntryId id, IEntryChunksSet chunksSet)
        {
            Id = id;
            Data = chunksSet;
        }

        #region IEntryChunksSetWithId Members
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public IEntryId Id { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public IEntryChunksSet Data { get; }
        #endregion IEntryChunksSetWithId Members
    }
}
