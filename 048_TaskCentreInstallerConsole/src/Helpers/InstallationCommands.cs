/*
 * Defines commands that return a CommandResult and parsers that turn such a result into an object.
 */
namespace TaskCentre_Installer_Console.Helpers
{
    public interface ICommandResultParser
    {
        object Parse(CommandResult result);
    }
    public interface ICommand
    {
        CommandResult Execute();
    }
}
