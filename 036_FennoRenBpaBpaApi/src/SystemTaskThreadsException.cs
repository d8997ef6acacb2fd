/*
 * An abstract exception whose parameterless constructor always sets a fixed message about an
 * invalid task-thread count.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class SystemTaskThreadsException : Exception
    {
        public SystemTaskThreadsException()
            : base("Specified number of task threads is invalid.")
        {
        }
    }
}
