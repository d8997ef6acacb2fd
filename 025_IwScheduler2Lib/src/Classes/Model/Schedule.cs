namespace IwScheduler2Lib.Classes.Model
{
    /// <summary>
    /// A schedule as the schedule cache hands it out. The cache implementation that fills it is
    /// not in the sources and no caller reads a member of it, so it carries none.
    /// </summary>
    public class Schedule
    {
    }
}
