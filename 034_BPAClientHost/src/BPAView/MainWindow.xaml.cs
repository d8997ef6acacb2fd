/*
 * Hosts the BPAClient control in a chromeless window and keeps the window's layout in
 * ClientPreferences. On load it adds the client, restores the saved position, size and state, and
 * brings an off-screen or oversized layout back inside the virtual screen. After that, every size,
 * location or state change saves the layout again. On closing it asks for confirmation only while
 * a process designer is open. A close that goes ahead clears the filter data and shuts down the
 * whole application.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BPAClientControl;
using BPAClientControl.BPAView.Templates.DialogDataTemplates;
using BPAClientControl.BPAViewModel;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Services;
using BPAClientServices.ViewModelBase.Services;
using Syncfusion.Windows.Shared;
using Brushes = System.Windows.Media.Brushes;

namespace BPAClientHost.BPAView
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ChromelessWindow
    {
        private readonly BPAClient  _bpaClient;
        private bool _loaded;
        public MainWindow(BPAClient bpaClient, IOEMService oemService )
        {
            // The title comes from the OEM service, so it follows the client name that service
            // reports.
            Title = oemService.ClientName;
            _bpaClient = bpaClient;
            InitializeComponent();
        }
        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SaveWindowState();
        }
 
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {

           // The client is placed in row 0 of the grid when the window loads, not in the
           // constructor.
           MainWindowGrid.Children.Add(_bpaClient);
            Grid.SetRow(_bpaClient,0);  

            // From here on SaveWindowState no longer returns early, so the property assignments
            // below can save the layout again as they raise change events.
            _loaded = true;
            var windLayout = ClientPreferences.Get();
            if (windLayout != null)
            {
                var vsTop = SystemParameters.VirtualScreenTop;
                var vsLeft = SystemParameters.VirtualScreenLeft; var vsWidth = SystemParameters.VirtualScreenWidth;
                var vsHeight = SystemParameters.VirtualScreenHeight;var psWith = SystemParameters.PrimaryScreenWidth;
                var psHeight = SystemParameters.PrimaryScreenHeight;


                // The saved position is kept only when it is greater than the virtual screen
                // origin and less than its right or bottom edge; otherwise the window moves to the
                // origin.
                Left = windLayout.Left > vsLeft && windLayout.Left < vsLeft + vsWidth ? windLayout.Left : vsLeft;
                Top = windLayout.Top > vsTop && windLayout.Top < vsTop + vsHeight ? windLayout.Top : vsTop;
                // An oversized width falls back to half the primary screen. For example, with a
                // 3840 virtual width and a 1920 primary width, a saved 4000 becomes 960.
                Width = windLayout.Width < vsWidth ? windLayout.Width : psWith / 2;
                Height = windLayout.Height < vsHeight ? windLayout.Height : psHeight / 2;


                // The saved state is applied after the bounds, so a maximized window still keeps
                // the restored bounds underneath.
                WindowState = windLayout.State;
            }
        }
        void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            SaveWindowState();
        }

        void MainWindow_StateChanged(object sender, EventArgs e)
        {
            SaveWindowState();
        }
  
        void SaveWindowState()
        {
            // Change events raised before Loaded would otherwise overwrite the stored preferences
            // with the default layout before it could be restored.
            if (!_loaded) return;
            var layout = new WindowLayout
            {
                Left = Left,
                Top = Top,
                Height = Height,
                Width = Width,
                State = WindowState
            };
            ClientPreferences.Save(layout);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (IsAnyTaskOpened())
            {
                // Cancel is the default result, so dismissing the prompt keeps the window open.
                var result = BpaMessageBox.Show("Close Client?", "Closing the client will lose all unsaved changes. Do you want to continue?", MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.Cancel);

                if (result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                // Every window other than the main one is hidden so it disappears before the
                // shutdown.
                for (int i = 0; i < Application.Current.Windows.Count; i++)
                {
                    if (Application.Current.Windows[i] != Application.Current.MainWindow)
                    {
                        Application.Current.Windows[i].Visibility = Visibility.Hidden;
                    }
                }
            }

            // This runs on every close that is not cancelled, whether or not a designer was open.
            CleanupSettings();

            base.OnClosing(e);
            // Shutdown ends the application even if other windows are still open.
            Application.Current.Shutdown();
        }

        private bool IsAnyTaskOpened()
        {
            // The result is true as soon as one ProcessEditor has a ProcessDesignerModel as its
            // DataContext. Editors with any other DataContext are not counted.
            var editors = Application.Current.Windows.OfType<ProcessEditor>();
            foreach (var editor in editors)
            {
                if (editor.DataContext is ProcessDesignerModel)
                {
                    return true;
                }
            }

            return false;
        }

        private void CleanupSettings()
        {
            var filtersDataSource = new FiltersDataSource();
            filtersDataSource.Clear();
           }
    }
}
