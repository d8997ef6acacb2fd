/*
 * A progress window built entirely in code: a header line over an indeterminate bar, with no
 * chrome, closed by the caller through Done.
 */
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates
{
    /// <summary>A small borderless window showing what is being done until Done is called.</summary>
    public class Loading : Window
    {
        public Loading(string header)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            // Centring only takes effect when the caller sets Owner before showing the window.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new StackPanel
            {
                Margin = new Thickness(20),
                Children =
                {
                    new TextBlock { Text = header, Margin = new Thickness(0, 0, 0, 8) },
                    new ProgressBar { IsIndeterminate = true, Width = 200, Height = 14 }
                }
            };
        }

        public void Done()
        {
            // A closed WPF window cannot be shown again, so each use needs a new Loading.
            Close();
        }
    }
}
