/*
 * Holds the process-wide bootstrapper wrapper, which other installer code reads through Current.
 */
using TaskCentre_Installer_Console.Bootstrappers;

namespace TaskCentre_Installer_Console
{
    internal class Bootstrapper
    {
        public static BootstrapperWrapperBase Current { get; set; }
    }
}
