using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Dialog for displaying confirmation to replace object
    /// </summary>
    public partial class ConfirmObjectReplace : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes newly instantiated dialog
        /// </summary>
        public ConfirmObjectReplace()
        {
            // The XAML markup is loaded here, so nothing in the dialog is usable before this call
            // returns.
            InitializeComponent();
        }

        #endregion
    }
}
