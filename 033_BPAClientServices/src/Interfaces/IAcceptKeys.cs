/*
 * Lets an object receive WPF key events through OnKeyPress.
 */
namespace BPAClientServices.Interfaces
{
	using System.Windows.Input;
	using System.Windows;

	public interface IAcceptKeys
	{
		void OnKeyPress(System.Windows.Input.KeyEventArgs args);
	}
}
