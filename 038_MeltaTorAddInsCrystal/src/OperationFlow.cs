/*
 * Runs the add-in's operation for the event that CrystalComponent puts in Storage.Event, then
 * refreshes what Storage reports about installed runtimes and binding redirects.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.Crystal
{
    /// <summary>
    /// The Crystal add-in's flow: refresh the runtime detection, or install or remove the built-in
    /// runtime and refresh afterwards.
    /// </summary>
    public class OperationFlow : OperationFlowBase<Storage>
    {
        public const string INSTALL_BUILTIN_RUNTIME = "INSTALL_BUILTIN_RUNTIME";
        public const string UNINSTALL_BUILTIN_RUNTIME = "UNINSTALL_BUILTIN_RUNTIME";

        public override uint FlowsCount(string functionName, string eventName)
        {
            // Adds this flow's own step to the count the base flow reports.
            return 1 + base.FlowsCount(functionName, eventName);
        }

        public override void FlowImpl(Storage storage, IProgressObject progressObject)
        {
            // The base flow runs first and reports through a subflow progress object.
            base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

            var operations = new InternalOperations(storage);
            switch (storage.Event)
            {
                case INSTALL_BUILTIN_RUNTIME:
                    progressObject.UpdateProgress(operations.GetDisplayDescription(nameof(InternalOperations.InstallBuiltinRuntime)), 30);
                    operations.InstallBuiltinRuntime();
                    break;
                case UNINSTALL_BUILTIN_RUNTIME:
                    progressObject.UpdateProgress(operations.GetDisplayDescription(nameof(InternalOperations.UninstallBuiltinRuntime)), 30);
                    operations.UninstallBuiltinRuntime();
                    break;
                // A plain refresh request has no action of its own but still reaches the refresh
                // below.
                case EventsDictionary.REQUEST_REFRESHING_DATA:
                    break;
                default:
                    TraceHelper.Debug("Crystal: unhandled event " + storage.Event);
                    // Any other event is only traced and returns without refreshing Storage.
                    return;
            }

            // Reached only after a successful action or a refresh request. An exception from
            // install or uninstall skips the refresh.
            progressObject.UpdateProgress(operations.GetDisplayDescription(nameof(InternalOperations.RefreshRuntimes)), 70);
            operations.RefreshRuntimes();
            operations.RefreshBindingRedirects();
            progressObject.UpdateProgress(string.Empty, 100);
        }
    }
}
