/*
 * Runs two optional callbacks in order when Wait is called, the run step and then the complete
 * step, skipping either one if it is null.
 */
using System;

namespace BPAClientServices
{
    public class CacheWarmup
    {
        private readonly Action _runCb;
        private readonly Action _completeCb;

        public CacheWarmup(Action runCb, Action completeCb)
        {
            _runCb = runCb;
            _completeCb = completeCb;
        }

        public void Wait()
        {
            _runCb?.Invoke();
            _completeCb?.Invoke();
        }
    }
}
