using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Dialog for displaying confirmation of moving workpiece to a folder
    /// </summary>
    public partial class ConfirmMoveToFolder : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes newly instantiated dialog
        /// </summary>
        public ConfirmMoveToFolder()
        {
            // InitializeComponent loads the XAML markup and connects its named elements and
            // handlers; without it the window opens empty.
            InitializeComponent();
        }

        #endregion
    }
}
