/*
 * Model for a password change window: a name, secure password, close command and Close action,
 * plus OnSaved and PropertyChanged events.
 */
namespace BPAClientServices.Model
{
	using System;
	using System.ComponentModel;
	using System.Windows.Input;
	using System.Security;

	public interface IChangePasswordModel
	{
		ICommand CmdClose { get; }
		string Title { get; }
		object Icon { get; }
		SecureString Password { get; set; }
		string Name { get; set; }
		Action Close { get; set; }

		event EventHandler OnSaved;
		event PropertyChangedEventHandler PropertyChanged;
	}
}
