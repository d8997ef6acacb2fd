/*
 * Uses a mutex handed in by the caller to allow one installer instance. Acquiring the mutex means
 * the check passes; failing to get it shows a warning or logs an error.
 */
using System.Threading;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Bootstrappers;

namespace TaskCentre_Installer_Console.Policies
{
    class SingleInstancePolicy : Policy
    {
        private Mutex _mutex;
        public SingleInstancePolicy(Mutex mutex, BootstrapperWrapperBase app) : base(app)
        {
            _mutex = mutex;
        }

        public override bool IsStatisfied()
        {
            // -1 waits without limit for the mutex in reset mode. 0 tests once and returns
            // immediately, so a second normal instance fails at once.
            int waitTime = _app.IsInResetMode ? -1 : 0;
            // On success this thread owns the mutex; this method does not release it.
            return _mutex.WaitOne(waitTime, false);
        }

        public override void Notify()
        {
            if (!_app.IsQuietInstallation)
            {
                MessageBox.Show(Resources1.InstallerAlreadyRunning, Resources1.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                Helpers.Logger.LogError(Resources1.InstallerAlreadyRunning);
            }
        }
    }
}
