using System.Windows;
using BPAClientServices.BpaMessageBoxControl;
using FennoRen.Bpa.BpaApi.Interfaces.Ui;

namespace BPAClientServices {
    public class BpaMessageBoxWrapper: IBpaMessageBoxWrapper
    {
		public void Show(string title, string message, MessageBoxButton buttons, MessageBoxImage icon, Window owner)
		{
			BpaMessageBox.Show(title, message, buttons, icon, owner);
		}
	}
}
