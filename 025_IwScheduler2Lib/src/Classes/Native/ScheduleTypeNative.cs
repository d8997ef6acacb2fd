/*
 * Names the schedule recurrence kinds; each value is its position in the list, from SCT_ONCE_ONLY
 * = 0 to SCT_HIDDEN_ONE_OFF = 7.
 */
namespace IwScheduler2Lib.Classes.Native
{
    public enum ScheduleTypeNative
    {
        SCT_ONCE_ONLY,
        SCT_MINUTES,
        SCT_HOURS,
        SCT_DAYS,
        SCT_WEEKS,
        SCT_MONTHS,
        SCT_CONTINUOUS,
        SCT_HIDDEN_ONE_OFF
    }
}
