using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BPAClientServices.Model;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SystemOptionsSmtp.xaml
    /// </summary>
    public partial class SmtpServerConfiguration : Window
    {
        public SmtpServerConfiguration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle password changed on the SMTP password box to
        /// assing the value to ViewModel property
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SmtpPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var model = DataContext as SystemOptionsSmtpModel;
            if (model == null)
                return;

            // PasswordBox.Password cannot be bound, so the SMTP password is copied into the model
            // on every change.
            model.Password = SmtpPasswordBox.Password;
        }

        private void SmtpPasswordBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = DataContext as SystemOptionsSmtpModel;
            // Unlike the system options boxes, a missing model leaves the current SMTP password in
            // the box rather than clearing it.
            if (model != null)
                SmtpPasswordBox.Password = model.Password;
        }
    }
}
