/*
 * Declares the schedule store the scheduler reads from. It has lookups that take lists of running
 * schedule and suspended task ids, a processed flag cycle for continuous schedules, a
 * SqlConnection provider setter and purge.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using IwScheduler2Lib.Classes.Model;

namespace IwScheduler2Lib.Interfaces
{
    internal interface IScheduleCache
    {
        Schedule GetOldestStandardSchedule(List<int> runningScheduleIds, List<int> suspendedTaskIds);
        Schedule GetUnprocessedContinuousSchedule(List<int> runningScheduleIds);
        void MarkAllContinuousAsUnprocessed();
        void MarkContinuousAsProcessed(int scheduleId);
        Schedule GetScheduleById(int scheduleId);
        void SetConnectionProvider(Func<SqlConnection> provider);
        void Purge();
        List<Schedule> GetAllSchedules();
        /// <summary>
        /// The callback receives two ints and a DateTime and returns a bool; the method itself
        /// returns an int.
        /// </summary>
        int GetDelayedStandardSchedules(List<int> runningScheduleIds, int lateMin, Func<int, int, DateTime, bool> scheduleJob);

        /// <summary>
        /// Callers can check this before calling MarkAsRunning or MarkAsNotRunning.
        /// </summary>
        bool IsRunningMarkSupported();
        void MarkAsRunning(int scheduleId);
        void MarkAsNotRunning(int scheduleId);
    }
}
