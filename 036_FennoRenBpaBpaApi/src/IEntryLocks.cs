#region Using Directs


#endregion

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Stellt Testfunktionen und Operationen für das Locking von Ereignissen bereit.
    /// </summary>
    public interface IEntryLocks
    {
        /// <summary>
        /// Returns the lock state of an entry. It can be checked before Lock to avoid the
        /// already-locked exception.
        /// </summary>
        ILockInfo GetLockInfo(IEntryId entryId);

        /// <summary>
        ///     Locks the specified entry id.
        /// </summary>
        /// <param name="entryId"> The entry id to lock. </param>
        /// <remarks>
        ///     This method can return a <see cref = "DataAccessLockedException" />
        ///     if the entry is already locked. The name property of the exception
        ///     is the
        ///     user that holds the lock.
        /// </remarks>
        void Lock(IEntryId entryId);

        /// <summary>
        ///     Unlocks the specified entry id.
        /// </summary>
        /// <param name="entryId"> The entry id unlock. </param>
        /// <remarks>This method unlocks the specified entry.</remarks>
        void Unlock(IEntryId entryId);
    }
}
