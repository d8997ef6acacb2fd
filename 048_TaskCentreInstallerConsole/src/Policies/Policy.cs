/*
 * Base type for validator checks. IsStatisfied passes by default, and Notify reports a failure.
 */
using TaskCentre_Installer_Console.Bootstrappers;

namespace TaskCentre_Installer_Console.Policies
{
    abstract class Policy
    {
        protected BootstrapperWrapperBase _app;
        public abstract void Notify();

        /// <summary>
        /// Leaves _app null, so subclasses built this way must not read it in Notify.
        /// </summary>
        public Policy() { }

        public Policy(BootstrapperWrapperBase app)
        {
            _app = app;
        }
        public virtual bool IsStatisfied()
        {
            return true;
        }
    }
}
