/*
 * Code-behind for a WPF window whose constructor only loads the content defined in its XAML.
 */
using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for SolutionProperties.xaml
    /// </summary>
    public partial class SolutionProperties : Window
    {
        public SolutionProperties()
        {
            InitializeComponent();
        }
    }
}
