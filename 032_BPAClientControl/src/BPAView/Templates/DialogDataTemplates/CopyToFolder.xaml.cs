using BPAClientServices.Model;
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Dialog of copying to folder
    /// </summary>
    public partial class CopyToFolder : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes newly instantiated dialog
        /// </summary>
        public CopyToFolder()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tree view selected Item changed
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="e">
        /// The e
        /// </param>

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The cast throws if DataContext holds any other type, so this window expects only a
            // CopyToFolder model from the services assembly.
            var copyToFolder = (BPAClientServices.Model.CopyToFolder)DataContext;
            // DataContext may still be null while the tree is first filled, so the selection is
            // dropped then; NewValue must be a CopyToFolderItemWrapper or the cast throws.
            if (copyToFolder != null)
                copyToFolder.SelectedFolder = (CopyToFolderItemWrapper)e.NewValue;
        }

        #endregion
    }
}
