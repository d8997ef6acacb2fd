/*
 * Code-behind for a WPF window whose constructor only loads its XAML-defined content; it adds no
 * logic of its own.
 */
using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>
    /// Interaction logic for SolutionParameters.xaml
    /// </summary>
    public partial class SolutionParameters : Window
    {
        public SolutionParameters()
        {
            InitializeComponent();
        }
    }
}
