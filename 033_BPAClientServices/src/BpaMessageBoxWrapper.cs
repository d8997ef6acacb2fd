/*
 * Forwards message box requests through an interface to the static BpaMessageBox.Show, passing
 * title, message, buttons, icon and owner straight through.
 */
using System.Windows;
using BPAClientServices.BpaMessageBoxControl;

namespace BPAClientServices {
    public class BpaMessageBoxWrapper: IBpaMessageBoxWrapper
    {
		public void Show(string title, string message, MessageBoxButton buttons, MessageBoxImage icon, Window owner)
		{
			BpaMessageBox.Show(title, message, buttons, icon, owner);
		}
	}
}
