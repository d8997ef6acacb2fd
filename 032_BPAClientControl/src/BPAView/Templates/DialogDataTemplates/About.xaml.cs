using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>The about box; its model is the services' AboutModel.</summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
