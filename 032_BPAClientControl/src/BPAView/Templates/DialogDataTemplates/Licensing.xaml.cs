/*
 * Code-behind for a licensing dialog whose DataContext is a LicensingModel. It opens license
 * details for a list entry, opens a new-license dialog that shares the model's LicenseKeys, and
 * imports keys from a .qsl file line by line. Each child dialog is modal and owned by this window,
 * so the handler waits until it closes and then clears its DataContext. After keys are added or
 * imported, the handlers call Refresh on the model and set LicenceUpdated on it.
 */
using BPAClientServices;
using BPAClientServices.Model;
using BPAClientServices.Model.BpaView.Licensing;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for Licensing.xaml
    /// </summary>
    public partial class Licensing : Window
    {
        public Licensing()
        {
            InitializeComponent();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        private void ToolBarImageButton_ShowDetails(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and ShowDetails then returns without
            // doing anything.
            ShowDetails(LicensesListView.SelectedItem as LicenseInfo);
        }

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The routed event's Source is the ListViewItem that was double-clicked, and its
            // DataContext is the bound LicenseInfo.
            ShowDetails((e.Source as ListViewItem).DataContext as LicenseInfo);
        }

        private void ShowDetails(LicenseInfo model)
        {
            if (model == null) return;
            if (!string.IsNullOrEmpty(model.LicenseDetails))
            {
                var detailsWindow = new LicenseDetails();
                // The Close delegate lets the bound LicenseInfo close its own details window
                // without holding a reference to the view.
                model.Close = () => { detailsWindow.Close(); };
                detailsWindow.DataContext = model;
                detailsWindow.Owner = this;
                detailsWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the details window closes, and the DataContext is
                // cleared afterwards to detach the model from the closed window.
                detailsWindow.ShowDialog();
                detailsWindow.DataContext = null;
            }
            else
            {
                (DataContext as LicensingModel).ShowMessage("No licensing information is available for that module", string.Empty, MessageBoxImage.Warning);
            }
        }
        private void ToolBarImageButton_EnterNew(object sender, RoutedEventArgs e)
        {
            var model = DataContext as LicensingModel;
            
            var newLicenseWindow = new NewLicense();
            // Passing the same LicenseKeys object means keys entered in the new-license dialog go
            // straight into this model's key set.
            var newLicenseModel = new NewLicenseModel(model.LicenseKeys);
            newLicenseModel.Close = () => { newLicenseWindow.Close(); };

            // The caption is built from the main window title, with " - caption" appended when a
            // caption is given. For example, a title "App" and a caption "Error" give "App -
            // Error".
            newLicenseModel.ShowMessage = (string text, string caption, MessageBoxImage image) =>
            {
                string finalCaption;
                if (!string.IsNullOrEmpty(caption))
                    finalCaption = System.Windows.Application.Current.MainWindow?.Title + " - " + caption ?? "";
                else
                    finalCaption = System.Windows.Application.Current.MainWindow?.Title ?? "";
                return BPAClientServices.BpaMessageBoxControl.BpaMessageBox.Show(finalCaption, text, MessageBoxButton.OK, image);
            };

            newLicenseWindow.DataContext = newLicenseModel;
            newLicenseWindow.Owner = this;
            newLicenseWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            newLicenseWindow.ShowDialog();
            newLicenseWindow.DataContext = null;

            // The list is refreshed and flagged as updated only when the new-license dialog
            // reports that it changed the licenses.
            if (newLicenseModel.LicensesUpdated)
            {
                model.Refresh();
                model.LicenceUpdated = true;
            }
        }

        private void ToolBarImageButton_Import(object sender, RoutedEventArgs e)
        {
            var model = DataContext as LicensingModel;
            Forms.OpenFileDialog openFileDialog = new Forms.OpenFileDialog();
            openFileDialog.Title = "Open";
            openFileDialog.Filter = "Licensing Information (*.qsl)|*.qsl";
            // If the user cancels, the handler returns without reading any file and without
            // calling Refresh.
            if (openFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                using (StreamReader sr = new StreamReader(openFileDialog.FileName))
                {
                    // Each non-empty line is treated as one key. A line that fails shows a
                    // warning, and reading goes on with the next line.
                    while (!sr.EndOfStream)
                    {
                        var text = sr.ReadLine();
                        if (!string.IsNullOrEmpty(text))
                        {
                            try
                            {
                                // LicenceUpdated is set only when AddProductKey returns without
                                // throwing.
                                model.LicenseKeys.AddProductKey(text);
                                model.LicenceUpdated = true;
                            }
                            catch (Exception ex) when (ex.InnerException != null)
                            {
                                // Wrapped failures are reported by their inner message. When the
                                // inner failure says the text is not a product key, the same line
                                // is retried as a main-key upgrade.
                                var innerException = ex.InnerException;
                                if (innerException is FennoRen.Bpa.BpaApi.LicnesingNotProductKeyException)
                                {
                                    try
                                    {
                                        model.LicenseKeys.UpgradeMainKey(text);
                                    }
                                    catch (Exception ex1)
                                    {
                                        // The warning below is shown after this attempt in every
                                        // case. A failed upgrade replaces the message with its own
                                        // inner exception, or with the exception itself when it
                                        // has no inner one.
                                        innerException = ex1.InnerException != null ? ex1.InnerException : ex1;
                                    }
                                }
                                BPAClientServices.BpaMessageBoxControl.BpaMessageBox.ShowWarning(System.Windows.Application.Current.MainWindow?.Title ?? "", innerException.Message, MessageBoxButton.OK);
                            }
                            catch (Exception ex2)
                            {
                                // Failures that have no inner exception are reported by their own
                                // message.
                                BPAClientServices.BpaMessageBoxControl.BpaMessageBox.ShowWarning(System.Windows.Application.Current.MainWindow?.Title ?? "", ex2.Message, MessageBoxButton.OK);
                            }
                        }
                    }
                }
                // Refresh runs once, after the whole file is read, even if every line failed.
                model.Refresh();
            }
        }
    }
}
