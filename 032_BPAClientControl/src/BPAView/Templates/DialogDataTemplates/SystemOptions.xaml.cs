using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using BPAClientServices.Model;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SystemOptions.xaml
    /// </summary>
    public partial class SystemOptions : Window
    {
        public SystemOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle password changed on the impersonation password box to
        /// assing the value to ViewModel property
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void impersonationPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as SystemOptionsModel;
            if (model == null)
                return;

            // PasswordBox.Password cannot be data-bound, so each keystroke is copied into the
            // model by hand.
            model.ImpersonationPassword = impersonationPasswordBox.Password;
        }

        /// <summary>
        /// Handle password changed on the script password box to
        /// assing the value to ViewModel property
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void scriptPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as SystemOptionsModel;
            if (model == null)
                return;

            // The script password is copied by hand because PasswordBox.Password offers no
            // binding.
            model.UserDefinedScriptPassword = scriptPasswordBox.Password;
        }

        private void impersonationPasswordBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = this.DataContext as SystemOptionsModel;
            // A fresh model pushes its stored password into the box; with no model the box is
            // cleared. Setting Password raises PasswordChanged, which writes the same value back
            // to the model.
            impersonationPasswordBox.Password = model?.ImpersonationPassword;
        }

        private void scriptPasswordBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = this.DataContext as SystemOptionsModel;
            // The script password box is refilled from a new model or cleared when there is none;
            // setting Password here also raises PasswordChanged.
            scriptPasswordBox.Password = model?.UserDefinedScriptPassword;
        }

        /// <summary>
        /// Handle double click for the national holidays list
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void NationalHolidaysListView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as SystemOptionsModel;
            // Double-click runs the same edit command as the button and is ignored when the
            // command cannot run, for example with no holiday selected.
            if (model != null && model.CmdEditNationalHoliday.CanExecute(null))
                model.CmdEditNationalHoliday.Execute(null);
        }
    }
}
