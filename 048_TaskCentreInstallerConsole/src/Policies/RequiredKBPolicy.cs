/*
 * Passes when the OS does not need KB938397. Interactive runs show a dedicated dialog, and quiet
 * runs log an error.
 */
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.UI.Dialogs;

namespace TaskCentre_Installer_Console.Policies
{
    class RequiredKBPolicy : Policy
    {
        public RequiredKBPolicy(BootstrapperWrapperBase app) : base(app) { }

        public override bool IsStatisfied()
        {
            return !OSVersionValidator.RequiresKB938397();
        }

        /// <summary>
        /// The dialog is shown only outside quiet installations; quiet runs just log an error.
        /// </summary>
        public override void Notify()
        {
            if (!_app.IsQuietInstallation)
            {
                KB938397Dialog.Display();
            }
            else
            {
                Logger.LogError(Resources1.RequiresKB938397_1);
            }
        }
    }
}
