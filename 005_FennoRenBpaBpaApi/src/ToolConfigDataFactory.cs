/*
 * Declares a delegate building tool config data from task and step ids and step chunks.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal delegate IToolConfigData ToolConfigDataFactory(IEntryId taskId, IEntryId stepId, IEntryChunksSet stepData);
}
