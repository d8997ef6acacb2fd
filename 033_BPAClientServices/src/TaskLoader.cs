/*
 * Runs a lock callback and then a load callback, turning any failure into the exception built by
 * the supplied factory.
 */
using System;

namespace BPAClientServices
{
    public class TaskLoader
    {
        private readonly Action _lockCb;
        private readonly Action _unlockCb;
        private readonly Action _loadCb;
        private readonly Func<Exception, Exception> _exceptionFactory;

        public TaskLoader(Action lockCb, Action unlockCb, Action loadCb, Func<Exception, Exception> exceptionFactory)
        {
            _lockCb = lockCb;
            _unlockCb = unlockCb;
            _loadCb = loadCb;
            _exceptionFactory = exceptionFactory;
        }

        /// <summary>
        /// If locking fails, no unlock runs, because no lock was taken. If loading fails, the
        /// unlock callback runs before the wrapped exception is thrown. On success no unlock runs
        /// here, so the lock stays held after Load returns. An exception thrown by the unlock
        /// callback itself replaces the wrapped one.
        /// </summary>
        public void Load()
        {
            try
            {
                _lockCb();
            }
            catch (Exception e)
            {
                throw _exceptionFactory(e);
            }

            try
            {
                _loadCb();
            }
            catch (Exception e)
            {
                _unlockCb();

                throw _exceptionFactory(e);
            }
        }
    }
}
