/*
 * Code-behind for a WPF window; its constructor only loads the XAML-defined content and adds no
 * logic.
 */
namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows;   
    /// <summary>
    /// Interaction logic for ImportProgressDialog.xaml
    /// </summary>
    public partial class ImportProgressDialog : Window
    {        
        public ImportProgressDialog()
        {
            InitializeComponent();
        }
    }
}
