/*
 * Runs a callback and returns default(T) in place of a SecurityException, so a reference type
 * gives null and a number gives zero. Other exceptions propagate unchanged.
 */
using System;
using System.Security;

namespace BPAClientServices
{
    public static class Try
    {
        public static T Access<T>(Func<T> cb)
        {
            try
            {
                return cb();
            }
            catch (SecurityException)
            {
            }

            return default;
        }
    }
}
