/*
 * Refreshes web-module and ASP.NET status for IIS in the shared storage, on top of the
 * IIS-installed checks of the base flow. FlowImpl first runs the base chain on a subflow progress
 * object, or marks the base's steps as skipped, so the FlowsCount total (base count plus one) is
 * consumed either way. Then, for REQUEST_REFRESHING_DATA only, it clears its flags and checks the
 * web module. If the module is present, it runs the .NET checks for the IIS generation that the OS
 * flags select.
 */
using System.Reflection;
using MeltaTor.Shared.Attributes;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using MeltaTor.Shared.Operations;

namespace MeltaTor.Shared.OperationFlows
{
    public class BaseExtendedIISInfoOperationFlow<TStorage> : BaseIISInfoOperationFlow<TStorage> where TStorage : IBaseExtendedIISInfoStorage
    {
        public override uint FlowsCount(string functionName, string eventName)
        {
            return 1 + base.FlowsCount(functionName, eventName);
        }

        public override void FlowImpl(TStorage storage, IProgressObject progressObject)
        {
            var currentType = typeof(BaseExtendedIISInfoOperationFlow<TStorage>);

            // currentType is this class, not GetType(), so the base chain stops here when
            // FlowImplStackLimit is this closed type or any subclass of it, whichever subclass is
            // running.
            if (!FlowImplStackLimit.IsSubclassOf(currentType) && currentType != FlowImplStackLimit)
            {
                base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());
            }
            else
            {
                // Marks the base's steps as skipped so that the progress total still adds up when
                // the base chain does not run.
                progressObject.SkipSubflow(base.FlowsCount(FNC_RUN, storage.Event));
            }

            ExtendedIISOperations extendedIISOperations = new ExtendedIISOperations(storage);

            switch (storage.Event)
            {
                case "REQUEST_REFRESHING_DATA":
                    // Reset info in the storage
                    storage.IsWebServerInstalled = false;
                    // These flags are cleared first so that a branch not taken, or a missing web
                    // server, leaves false instead of a result from an earlier refresh.
                    storage.IsIIS5NETAccessible = false;
                    storage.IsIIS6NETAccessible = false;
                    storage.IsIIS7NETAccessible = false;
                    storage.AreIIS6NETPermissionsSet = false;
                    storage.AreIIS7NETPermissionsSet = false;

                    // Refresh the required detailed check status
                    progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIfWebModuleInstalled)), 50);
                    extendedIISOperations.CheckIfWebModuleInstalled();
                    if (storage.IsWebServerInstalled)
                    {
                        // Windows 2000 and XP get only the IIS5 accessibility check, while 2003
                        // and kernel 6.0+ servers also get a permissions check. Kernel 6.0+ client
                        // editions match no branch and keep the cleared flags.
                        if (storage.IsWindows2000Svr || storage.IsWindowsXP)
                        {
                            progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIIS5NETAcccessibility)), 80);
                            extendedIISOperations.CheckIIS5NETAcccessibility();
                        }
                        else if (storage.IsWindows2003Svr)
                        {
                            progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIIS6NETAcccessibility)), 80);
                            extendedIISOperations.CheckIIS6NETAcccessibility();

                            progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIIS6NETPermissions)), 90);
                            extendedIISOperations.CheckIIS6NETPermissions();
                        }
                        else if (storage.IsWinKernel60OrGreater && storage.IsWindowsServer)
                        {
                            progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIIS7NETAcccessibility)), 80);
                            extendedIISOperations.CheckIIS7NETAcccessibility();

                            progressObject.UpdateProgress(extendedIISOperations.GetDisplayDescription(nameof(ExtendedIISOperations.CheckIIS7NETPermissions)), 90);
                            extendedIISOperations.CheckIIS7NETPermissions();
                        }
                    }
                    break;
            }

        }
    }

    public class BaseExtendedIISInfoOperationFlow : BaseExtendedIISInfoOperationFlow<IBaseExtendedIISInfoStorage>
    {
    }
}
