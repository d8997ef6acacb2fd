/*
 * Shows a WPF message box through an interface, with a given owner window.
 */
using System.Windows;

namespace BPAClientServices
{
    public interface IBpaMessageBoxWrapper
    {
        void Show(string title,
                  string message,
                  MessageBoxButton buttons,
                  MessageBoxImage icon,
                  Window owner);
    }
}
