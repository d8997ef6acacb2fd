using System.Windows;
using System.Windows.Controls;
using BPAClientServices.Model;

namespace BPAClientControl.Services
{
    /// <summary>
    /// Picks a Windows user (for run-as and user accounts): asks for "DOMAIN\name" and returns
    /// it, or null when cancelled or left empty.
    /// </summary>
    public static class ADSObjectPicker
    {
        public static WindowsUser GetWinUser()
        {
            var input = new TextBox { MinWidth = 250, Margin = new Thickness(0, 4, 0, 8) };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 75 };
            var window = new Window
            {
                Title = "Select User",
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow,
                Content = new StackPanel
                {
                    Margin = new Thickness(12),
                    Children = { new TextBlock { Text = "User name (DOMAIN\\name):" }, input, ok }
                }
            };
            ok.Click += (s, e) => window.DialogResult = true;
            if (window.ShowDialog() != true)
                return null;
            return Parse(input.Text);
        }

        /// <summary>"DOMAIN\name" gives domain and name; a plain name has no domain.</summary>
        public static WindowsUser Parse(string text)
        {
            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
                return null;
            int slash = text.IndexOf('\\');
            return slash < 0 ? new WindowsUser(string.Empty, text) : new WindowsUser(text.Substring(0, slash), text.Substring(slash + 1));
        }
    }
}
