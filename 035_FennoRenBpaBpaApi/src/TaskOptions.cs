/*
 * Groups a task's option areas; each is built once by its factory and given a delegate rather than
 * a chunk set, so every area reads the current chunk set at each access.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskOptions : ITaskOptions
    {
        public TaskOptions(Func<ITaskChunksSet> getTaskChunksSet, TaskAdvancedFactory advancedFactory,
                           ExcludedNationalHolidaysFactory excludedNationalHolidaysFactory,
                           TaskImpersonationSettingsFactory taskImpersonationSettingsFactory,
                           TaskRunTimeAndMaintSettingsFactory taskRunTimeFactory)
        {
            Advanced = advancedFactory(getTaskChunksSet);
            ExcludedNationalHolidays = excludedNationalHolidaysFactory(getTaskChunksSet);
            // Impersonation settings work on the inner chunk set, not on the task chunk set
            // itself.
            ImpersonationSettings = taskImpersonationSettingsFactory(() => getTaskChunksSet().InnerChunksSet);
            RunTimeSettings = taskRunTimeFactory(getTaskChunksSet);
        }

        public ITaskRunTimeSettings RunTimeSettings { get; }

        public IExcludedNationalHolidays ExcludedNationalHolidays { get; }

        public ITaskImpersonationSettings ImpersonationSettings { get; }

        public ITaskAdvanced Advanced { get; }
    }
}
