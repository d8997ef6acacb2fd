// Stand-in for the Syncfusion WPF window and docking types the admin client uses, and for the
// licence registration call: a window with the title-bar button visibilities, the dock states,
// and a registration that only keeps the key it is given (it unlocks nothing).
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Diagram")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Edit")]

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// A window whose minimise and maximise buttons can be hidden.
    /// </summary>
    public class ChromelessWindow : Window
    {
        /// <summary>Closes the window it is executed on.</summary>
        public static readonly RoutedCommand CloseWindow = new RoutedCommand("CloseWindow", typeof(ChromelessWindow));

        static ChromelessWindow()
        {
            CommandManager.RegisterClassCommandBinding(typeof(ChromelessWindow),
                new CommandBinding(CloseWindow, (s, e) => ((Window)s).Close()));
        }

        public static readonly DependencyProperty MaximizeBoxVisibilityProperty =
            DependencyProperty.Register(nameof(MaximizeBoxVisibility), typeof(Visibility), typeof(ChromelessWindow), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty MinimizeBoxVisibilityProperty =
            DependencyProperty.Register(nameof(MinimizeBoxVisibility), typeof(Visibility), typeof(ChromelessWindow), new PropertyMetadata(Visibility.Visible));

        public Visibility MaximizeBoxVisibility
        {
            get => (Visibility)GetValue(MaximizeBoxVisibilityProperty);
            set => SetValue(MaximizeBoxVisibilityProperty, value);
        }

        public Visibility MinimizeBoxVisibility
        {
            get => (Visibility)GetValue(MinimizeBoxVisibilityProperty);
            set => SetValue(MinimizeBoxVisibilityProperty, value);
        }
    }
}

namespace Syncfusion.Windows.Tools.Controls
{
    public enum DockState
    {
        Dock,
        Float,
        Hidden,
        AutoHidden,
        Document,
    }
}

namespace Syncfusion.Licensing
{
    /// <summary>
    /// Keeps the licence key the program registers.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        public static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            RegisteredKey = licenseKey;
        }
    }
}
