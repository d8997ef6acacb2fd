/*
 * Gives a task's last run time, nullable and local, with its time-zone name.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskLastRun
    {
        DateTime? LastRunLocal { get; }

        string LocalizedTimeZoneName { get; }

        void ClearLastRunTime();
    }
}
