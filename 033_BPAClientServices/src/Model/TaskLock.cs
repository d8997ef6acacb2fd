using System;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Locks an entry for editing. When the lock is refused because another session holds it,
    /// the lock details are read and handed to the failure callback (which reports who holds it).
    /// </summary>
    public class TaskLock
    {
        private readonly Action _lock;
        private readonly Action _unlock;
        private readonly Func<FennoRen.Bpa.BpaApi.ILockInfo> _getLockInfo;
        private readonly Func<Exception, Exception> _innerException;
        private readonly Action<FennoRen.Bpa.BpaApi.ILockInfo, Exception> _onLocked;

        public TaskLock(Action @lock, Action unlock, Func<FennoRen.Bpa.BpaApi.ILockInfo> getLockInfo,
            Func<Exception, Exception> innerException, Action<FennoRen.Bpa.BpaApi.ILockInfo, Exception> onLocked)
        {
            _lock = @lock;
            _unlock = unlock;
            _getLockInfo = getLockInfo;
            _innerException = innerException;
            _onLocked = onLocked;
        }

        public void Lock()
        {
            try
            {
                _lock();
            }
            catch (Exception ex)
            {
                var info = _getLockInfo();
                if (info != null && info.IsLocked)
                    _onLocked(info, _innerException(ex) ?? ex);
                throw;
            }
        }

        public void Unlock()
        {
            _unlock();
        }
    }
}
