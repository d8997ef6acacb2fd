/*
 * Code-behind for a WPF window whose layout and behaviour come entirely from its paired XAML
 * markup.
 */
namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows;    
    /// <summary>
    /// Interaction logic for ImportCompleted.xaml
    /// </summary>
    public partial class ImportCompleted:Window
    {        
        public ImportCompleted()
        {
            InitializeComponent();
        }       
    }
}
