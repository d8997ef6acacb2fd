/*
 * Reports whether a store maintenance run is in progress by reading the MaintenanceInProgress
 * registry value under the product key. The command turns the value into an exit code and text,
 * the parser turns that into a bool, and MaintenaceStatusProvider chains the two.
 */
using Microsoft.Win32;

namespace TaskCentre_Installer_Console.Helpers
{
    public class CommandResult
    {
        public int ExitCode { get; set; }
        public string Output { get; set; }
    }

    /// <summary>
    /// A store maintenance run by the server marks itself under the product key while it runs.
    /// </summary>
    public class CheckMaintenanceCommand : ICommand
    {
        private const string TC_REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre";

        public CommandResult Execute()
        {
            var value = Registry.GetValue(TC_REGISTRY_PATH, "MaintenanceInProgress", null);
            // A missing value or key gives exit code 1 and empty output, which the parser reads as
            // false.
            return new CommandResult { ExitCode = value == null ? 1 : 0, Output = value?.ToString() ?? string.Empty };
        }
    }

    public class MaitenanceCommandResultParser : ICommandResultParser
    {
        public object Parse(CommandResult result)
        {
            if (result == null || result.ExitCode != 0)
                return false;
            var output = result.Output.Trim();
            // Output " True " trims to true; "0", "yes" or an empty string give false.
            return output == "1" || output.Equals("true", System.StringComparison.OrdinalIgnoreCase);
        }
    }

    public class MaintenaceStatusProvider : IMaintenanceStatusProvider
    {
        private readonly ICommand _command;
        private readonly ICommandResultParser _parser;

        public MaintenaceStatusProvider(ICommand command, ICommandResultParser parser)
        {
            _command = command;
            _parser = parser;
        }

        /// <summary>
        /// Each read queries the registry afresh, and the cast relies on the parser returning a
        /// bool.
        /// </summary>
        public bool InProgress => (bool)_parser.Parse(_command.Execute());
    }
}
