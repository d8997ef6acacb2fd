/*
 * Units for a task timeout, from Seconds (0) through Days (3).
 */
namespace BPAClientServices.Model
{
    public enum TaskTimeoutUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days
    }
}
