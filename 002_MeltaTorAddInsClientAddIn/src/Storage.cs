/*
 * Shared state for the flow and both modules, implementing the storage interface each module's UI
 * is bound to.
 */
using MeltaTor.Shared.Storages;

using MeltaTor.AddIns.ClientAddIn.Modules.Client;
using MeltaTor.AddIns.ClientAddIn.Modules.PreRequisites;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class Storage : BaseInfoStorage, IClientStorage, IPreRequisitesStorage
    {
        /// <summary>
        /// Windows 8 gives (false || true) &amp;&amp; true, so it is invalid; Windows 8.1 x64 is
        /// never invalid; any other 6.2+ kernel is valid.
        /// </summary>
        public bool IsInvalidOperatingSystemInstalled => (!IsWinKernel62OrGreater || IsWindows8) && !IsWindows81x64;

        public override string IndicatorFile => "iwtskcntr.exe";

        /// <summary>
        /// Prerequisites pass exactly when the operating system check does.
        /// </summary>
        public override bool ArePreRequisitesMet => !IsInvalidOperatingSystemInstalled;
    }
}
