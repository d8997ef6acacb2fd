/*
 * Validates the two port fields of the advanced login dialog and closes it with DialogResult true
 * only when both are filled, parse as integers, are no greater than 65535 and differ from each
 * other; each failure shows a warning and leaves the dialog open.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using BPAClientServices.BpaMessageBoxControl;

namespace BPAClientHost.BPAView
{
  /// <summary>
  /// Interaction logic for AdvancedLoginDlg.xaml
  /// </summary>
  public partial class AdvancedLoginDlg
  {
    public AdvancedLoginDlg() => InitializeComponent();

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      if (string.IsNullOrWhiteSpace(txtCommandPort.Text) || string.IsNullOrWhiteSpace(txtCallbackPort.Text))
      {
        BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Warning", "Command and Callback Port numbers must be supplied.",
            MessageBoxButton.OK);
        return;
      }

      // Parse succeeds only on digit-only text; PreviewTextInput filters typed characters, but
      // pasted text is not filtered, so unparsable or out-of-range values are rejected here.
      if (!int.TryParse(txtCommandPort.Text, out var commandPortNum) || !int.TryParse(txtCallbackPort.Text, out var callbackPortNum))
      {
        BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Warning", "Invalid port number",
           MessageBoxButton.OK);
        return;
      }

      // For example, 70000 parses as an int but is rejected here, because ports stop at 65535.
      if (commandPortNum > 65535 || callbackPortNum > 65535)
      {
        BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Warning", "Invalid port number",
           MessageBoxButton.OK);
        return;
      }

      // For example, a command port and a callback port both set to 8000 are rejected.
      if (commandPortNum == callbackPortNum)
      {
        BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - Warning", "Command and Callback Ports must use different port numbers.",
            MessageBoxButton.OK);
        return;
      }

      // Setting DialogResult closes the dialog and makes ShowDialog return true.
      DialogResult = true;
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Matches any run of non-digits, so typing "7" passes while "a" or "7a" is swallowed by
      // setting Handled.
      Regex regex = new Regex("[^0-9]+");
      if (regex.IsMatch(e.Text))
      {
        // Only supporting numbers.
        e.Handled = true;
      }
    }
  }
}
