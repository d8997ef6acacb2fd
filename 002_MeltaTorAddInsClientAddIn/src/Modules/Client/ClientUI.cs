/*
 * Empty user control for the client module.
 */
namespace MeltaTor.AddIns.ClientAddIn.Modules.Client
{
    public partial class ClientUI : ClientUIBase
    {
        public ClientUI()
        {
            InitializeComponent();
        }
    }
}
