/*
 * Interface setting a tool configuration's name and description.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal interface IStepNameService
    {
        void SetName(IToolConfigData configData, string name);

        void SetDescription(IToolConfigData configData, string description);
    }
}
