/*
 * Pairs a task id and step id with that step's settable chunk data.
 */
namespace FennoRen.Bpa.BpaApi
{
    public interface IToolConfigData
    {
        IEntryId TaskId { get; }

        IEntryId StepId { get; }

        IEntryChunksSet StepData { get; set; }
    }
}
