/*
 * Start-up policy set for the installation console. Validate checks single instance, OS version,
 * the required update, insdef.dat, the .NET version and the OEM key, in that order.
 */
using System.Threading;
using System.Collections.Generic;
using TaskCentre_Installer_Console.Bootstrappers;

namespace TaskCentre_Installer_Console.Policies
{
    class InstallationConsolePolicyValidator : PolicyValidator
    {
        public InstallationConsolePolicyValidator(Mutex mutex, BootstrapperWrapperBase app)
        {
            // Order matters: validation stops at the first failing policy, so only that policy's
            // Notify runs.
            _policies.AddRange(new Policy[] { new SingleInstancePolicy(mutex, app), new OSVerssionPolicy(app), new RequiredKBPolicy(app), new InsdefPresentPolicy(app) , new DotNetPolicy(app) ,new InvalidOEMPolicy(app) });
        }
    }
}
