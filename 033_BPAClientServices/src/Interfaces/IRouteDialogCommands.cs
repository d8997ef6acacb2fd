namespace BPAClientServices.Interfaces
{
	using System.Windows;

	/// <summary>
	/// dialog OK and cancel click events.
	/// </summary>
	public interface IRouteDialogCommands
	{
		/// <summary>
		/// Raised when the dialog's OK or Cancel button is clicked.
		/// </summary>
		event RoutedEventHandler OKClick;
		event RoutedEventHandler CancelClick;
	}
}
