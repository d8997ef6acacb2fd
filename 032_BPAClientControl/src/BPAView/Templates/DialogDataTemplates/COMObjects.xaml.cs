using System.Windows;

namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    /// <summary>The script objects a user may create; its model is SystemUserCOMObjects.</summary>
    public partial class COMObjects : Window
    {
        public COMObjects()
        {
            InitializeComponent();
        }
    }
}
