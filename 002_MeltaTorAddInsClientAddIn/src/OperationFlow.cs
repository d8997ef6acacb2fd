/*
 * Runs the add-in's installation flow. After the base processing, an UPGRADE event on an installed
 * client rewrites the iwntypen binding redirects, and any other event is only logged.
 */
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class OperationFlow : OperationFlowBase<Storage>
    {
        /// <summary>
        /// The provider reads the registry on every property access, so paths reflect the registry
        /// at the time of the call.
        /// </summary>
        private readonly InternalOperations intOps = new InternalOperations(new RegPathProvider());

        public override void FlowImpl(Storage storage, IProgressObject progressObject)
        {
            // Base processing runs first, before the event-specific step.
            base.FlowImpl(storage, progressObject);

            switch (storage.Event)
            {
                case "UPGRADE":
                    if (storage.IsInstalled)
                    {
                        TraceHelper.Debug("Updating iwntypen binding redirects (" + storage.Event + " event)");

                        // Any exception, including the combined one for both modules, propagates
                        // out of FlowImpl.
                        intOps.UpdateIwntypenRedirects();
                    }
                    break;

                default:
                    TraceHelper.Debug("Unhandled event: " + storage.Event);
                    break;
            }
        }
    }
}
