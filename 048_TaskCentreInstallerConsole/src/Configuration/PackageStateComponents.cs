using System.Collections.Generic;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console.Configuration
{
    /// <summary>
    /// Copies the detected state and installed version of each component's package onto the
    /// component; a package the engine did not report counts as absent.
    /// </summary>
    public class PackageStateComponents
    {
        private readonly IEnumerable<InstallationComponent> _components;
        private readonly IEnumerable<PackageInfo> _packages;

        public PackageStateComponents(IEnumerable<InstallationComponent> components, IEnumerable<PackageInfo> packages)
        {
            _components = components;
            _packages = packages;
        }

        public List<InstallationComponent> Components
        {
            get
            {
                foreach (var component in _components)
                {
                    var package = _packages.FirstOrDefault(p => p.PackageId == component.PackageId);
                    component.PackageState = package != null ? package.PackageState : PackageState.Absent;
                    component.ComponentInstalledVersion = package?.InstalledVersion;
                }
                return _components.ToList();
            }
        }
    }
}
