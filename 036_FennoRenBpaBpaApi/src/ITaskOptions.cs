/*
 * Groups a task's option sets: run time, excluded national holidays, impersonation and advanced
 * settings.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface ITaskOptions
    {
        ITaskRunTimeSettings RunTimeSettings { get; }

        IExcludedNationalHolidays ExcludedNationalHolidays { get; }

        ITaskImpersonationSettings ImpersonationSettings { get; }

        ITaskAdvanced Advanced { get; }
    }
}
