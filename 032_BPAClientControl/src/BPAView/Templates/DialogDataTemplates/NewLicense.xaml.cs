using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>Entering a licence key; its model is NewLicenseModel.</summary>
    public partial class NewLicense : Window
    {
        public NewLicense()
        {
            InitializeComponent();
        }
    }
}
