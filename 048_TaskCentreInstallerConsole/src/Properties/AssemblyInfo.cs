using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console;

// The Burn engine's managed host looks this attribute up to create the bootstrapper application.
[assembly: BootstrapperApplication(typeof(TaskCentreBootstrapperApplication))]
[assembly: AssemblyTitle("TaskCentre Installer Console")]
[assembly: AssemblyVersion("10.0.6500.0")]
[assembly: AssemblyFileVersion("10.0.6500.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("InstallerConsole.Tests")]
