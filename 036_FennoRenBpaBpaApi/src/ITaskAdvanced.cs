/*
 * Groups a task's advanced run settings: debug, a concurrency limit, automatic disabling after
 * consecutive failures, and a kill timeout.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskAdvanced
    {
        bool IsDebugEnabled { get; set; }

        MaximumConcurrentInstancesEnum ConcurrenceMode { get; set; }

        int MaximumConcurrentInstances { get; set; }

        bool IsAutomaticDisablingEnabled { get; set; }

        int AutomaticDisablingConsecutiveFailures { get; set; }

        bool IsKillTimeoutEnabled { get; set; }

        uint KillTimeout { get; }

        TimeoutUnitEnum KillTimeoutUnit { get; }

        /// <summary>
        /// The timeout and its unit are read separately but set only together here, so a value is
        /// never paired with an old unit.
        /// </summary>
        void SetKillTimeout(uint value, TimeoutUnitEnum unit);
    }
}
