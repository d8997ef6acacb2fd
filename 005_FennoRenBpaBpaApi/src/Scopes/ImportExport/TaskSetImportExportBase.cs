/*
 * Lets derived import and export classes connect a parameter builder to the message box and
 * progress handlers supplied at construction.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure;

namespace FennoRen.Bpa.BpaApi.Scopes.ImportExport
{
    internal class TaskSetImportExportBase
    {
        private readonly IInternalTaskSetImportProgressHandlers _taskSetImportProgress;

        public TaskSetImportExportBase(IMessageBoxHandlers msgBoxHandlers,
            IInternalTaskSetImportProgressHandlers taskSetImportProgress)
        {
            MessageBoxHandlers = msgBoxHandlers;
            _taskSetImportProgress = taskSetImportProgress;
        }

        protected void Initialize(NativeTksBasedImportExportParamsBuilder parametersBuilder) {

            // Bridges the builder's integer-typed callback to the handler: the int type is cast to
            // MessageBoxType, and the handler's result is cast back to int.
            parametersBuilder.ShowMessageBoxCallback = (text, type) => (int)MessageBoxHandlers.OnMessageBoxHandler.Invoke(text, (MessageBoxType)type);
            parametersBuilder.ImportProgressHandlers = _taskSetImportProgress;
        }

        public IMessageBoxHandlers MessageBoxHandlers { get; }
    }
}
