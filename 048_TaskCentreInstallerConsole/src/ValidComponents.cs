using System.Collections.Generic;
using System.Linq;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// The components this operating system can take: server-only components are kept only on a
    /// server edition of Windows.
    /// </summary>
    public class ValidComponents
    {
        private readonly IEnumerable<InstallationComponent> _components;

        public ValidComponents(IEnumerable<InstallationComponent> components)
        {
            _components = components;
        }

        public List<InstallationComponent> Components
        {
            get
            {
                bool isServer = OS.IsWindowsServer();
                return _components.Where(c => !c.IsServerOnly || isServer).ToList();
            }
        }
    }
}
