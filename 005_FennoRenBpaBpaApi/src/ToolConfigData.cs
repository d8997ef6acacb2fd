/*
 * Carries the task id, the step id and the step's data; only StepData can be replaced after
 * construction.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class ToolConfigData : IToolConfigData
    {
        public ToolConfigData(IEntryId taskId, IEntryId stepId, IEntryChunksSet stepData)
        {
            TaskId = taskId;
            StepId = stepId;
            StepData = stepData;
        }

        public IEntryId TaskId { get; }
        public IEntryId StepId { get; }
        public IEntryChunksSet StepData { get; set; }
    }
}
