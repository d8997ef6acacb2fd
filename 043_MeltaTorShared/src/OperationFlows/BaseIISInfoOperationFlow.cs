/*
 * Sets the IIS5, IIS6 or IIS7 installed flag in the storage for the REQUEST_REFRESHING_DATA event,
 * choosing the check from OS flags. The generic flow first runs the base flow chain on a subflow
 * progress object unless FlowImplStackLimit stops it, and the extended IIS flow builds on this
 * generic flow. BaseIISOperationFlow runs the same checks on extended storage without calling any
 * base flow, and its IIS5 branch covers Windows 2000 server only.
 */
using System.Reflection;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Operations;

namespace MeltaTor.Shared.OperationFlows
{
    public class BaseIISInfoOperationFlow<TStorage> : OperationFlowBase<TStorage> where TStorage : IBaseIISInfoStorage
    {
        public override void FlowImpl(TStorage storage, IProgressObject progressObject)
        {
            var currentType = typeof(BaseIISInfoOperationFlow<TStorage>);

            // This uses the same stop rule as the extended flow: the base chain runs only when
            // FlowImplStackLimit is neither this closed type nor derived from it.
            if (!FlowImplStackLimit.IsSubclassOf(currentType) && currentType != FlowImplStackLimit)
            {
                base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());
            }
            IISOperations iisOperations = new IISOperations(storage);
            // Progress text is looked up by the name of the method that runs next, given through
            // nameof so that the lookup follows a rename.
            LanguageHelper<IISOperations> lh = new LanguageHelper<IISOperations>();
            switch (storage.Event)
            {
                case "REQUEST_REFRESHING_DATA":
                    // Refresh the required detailed check status
                    if (storage.IsWindows2000Svr || storage.IsWindowsXP)
                    {
                        // Only the first matching OS branch runs, so each refresh writes at most
                        // one installed flag. An OS that matches none, such as a kernel 6+ client
                        // edition, runs no check.
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS5Installed)), 20);
                        iisOperations.CheckIfIIS5Installed();
                    }
                    else if (storage.IsWindows2003Svr)
                    {
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS6Installed)), 20);
                        iisOperations.CheckIfIIS6Installed();
                    }
                    else if (storage.IsWinKernel60OrGreater && storage.IsWindowsServer)
                    {
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS7Installed)), 20);
                        iisOperations.CheckIfIIS7Installed();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs OperationFlowBase's FlowImpl unless the runtime type's direct base class is the
        /// stack limit. Unlike FlowImpl, it tests GetType().BaseType, so the result depends on
        /// which subclass is running.
        /// </summary>
        protected void baseFlowImpl(TStorage storage, IProgressObject progressObject)
        {
            if (GetType().BaseType != FlowImplStackLimit)
            {
                base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());
            }
        }
    }

    public class BaseIISInfoOperationFlow : BaseIISInfoOperationFlow<IBaseIISInfoStorage>
    {
    }

    /// <summary>
    /// Derives straight from OperationFlowBase and never calls base.FlowImpl, so no earlier steps
    /// run. Unlike the generic flow, Windows XP gets no IIS5 check here.
    /// </summary>
    public class BaseIISOperationFlow : OperationFlowBase<IBaseExtendedIISInfoStorage>
    {
        public override void FlowImpl(IBaseExtendedIISInfoStorage storage, IProgressObject progressObject)
        {
            IISOperations iisOperations = new IISOperations(storage);
            LanguageHelper<IBaseExtendedIISInfoStorage> lh = new LanguageHelper<IBaseExtendedIISInfoStorage>();
            switch (storage.Event)
            {
                case "REQUEST_REFRESHING_DATA":
                    // Refresh the required detailed check status
                    if (storage.IsWindows2000Svr)
                    {
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS5Installed)), 20);
                        iisOperations.CheckIfIIS5Installed();
                    }
                    else if (storage.IsWindows2003Svr)
                    {
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS6Installed)), 20);
                        iisOperations.CheckIfIIS6Installed();
                    }
                    else if (storage.IsWinKernel60OrGreater && storage.IsWindowsServer)
                    {
                        progressObject.UpdateProgress(lh.GetDisplayDescription(nameof(IISOperations.CheckIfIIS7Installed)), 20);
                        iisOperations.CheckIfIIS7Installed();
                    }
                    break;
            }
        }
    }
}
