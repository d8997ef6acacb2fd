/*
 * Configurable item that also exposes save and close commands.
 */
namespace BPAClientServices.Interfaces
{
	using System.Windows.Input;

	public interface IConfigurableItemCommands : IConfigurableItem
	{
		ICommand CmdSave { get; }
		ICommand CmdClose { get; }
	}

}
