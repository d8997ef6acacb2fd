/*
 * Picks the bootstrapper wrapper by a quiet flag: true gives the silent wrapper and false the UI
 * wrapper. Both are created once in the constructor around the same application, and Get returns
 * those same instances.
 */
using System.Collections.Generic;

namespace TaskCentre_Installer_Console.Bootstrappers
{
    class BootstrapperWrapperFactory
    {
        private TaskCentreBootstrapperApplication _bootstrapper;
        private Dictionary<bool, BootstrapperWrapperBase> _bootstrappers = new Dictionary<bool, BootstrapperWrapperBase>();

        public BootstrapperWrapperFactory(TaskCentreBootstrapperApplication bootstrapper) {
            _bootstrapper = bootstrapper;
            RegisterBootstrappers();
        }

        /// <summary>
        /// Both bool values are registered, so every lookup finds a wrapper.
        /// </summary>
        public BootstrapperWrapperBase Get(bool parameter)
        {
            return _bootstrappers[parameter];
        }

        private void RegisterBootstrappers()
        {
            _bootstrappers.Add(true, new SilentBootstrapperWrapper(_bootstrapper));
            _bootstrappers.Add(false, new UIBootsrapperWrapper(_bootstrapper));
        }
    }
}
