using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Dialog for displaying completion of export
    /// </summary>
    public partial class ExportCompleted : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes newly instantiated dialog
        /// </summary>
        public ExportCompleted()
        {
            // InitializeComponent builds the XAML content; the window has no other setup.
            InitializeComponent();
        }

        #endregion
    }
}
