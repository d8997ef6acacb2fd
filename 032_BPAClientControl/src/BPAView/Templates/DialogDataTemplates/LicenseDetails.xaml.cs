namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System.Windows;
    /// <summary>
    /// Interaction logic for LicenseDetails.xaml
    /// </summary>
    public partial class LicenseDetails : Window
    {        
        public LicenseDetails()
        {
            // Loads the markup, which sets this window's named elements and layout.
            InitializeComponent();
        }
        #region Overriden Methods
        /// <summary>
        /// On Template Apply Method 
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Calls the base so WPF still applies the window template; nothing else is added.
            base.OnApplyTemplate();            
        }
        #endregion
    }
}
