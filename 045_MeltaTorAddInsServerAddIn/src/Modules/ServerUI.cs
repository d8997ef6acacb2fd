/*
 * Server summary page: a single label bound to the storage's StoreTypeDescription, so it shows the
 * store type or the not-configured text.
 */
using System.Windows.Forms;
using MeltaTor.AddIns.ServerAddIn.Modules.Store;
using MeltaTor.Shared.Classes;

namespace MeltaTor.AddIns.ServerAddIn.Modules
{
    /// <summary>
    /// The server summary page: which store the server uses.
    /// </summary>
    public class ServerUI : ModuleUIBase<ServerComponent, IStoreStorage>
    {
        private Label lblStoreType;

        public ServerUI()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblStoreType = new Label();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();
            lblStoreType.AutoSize = true;
            lblStoreType.Location = new System.Drawing.Point(3, 3);
            lblStoreType.Name = "lblStoreType";
            lblStoreType.DataBindings.Add(new Binding("Text", bindingSource, "StoreTypeDescription", true));
            Controls.Add(lblStoreType);
            Name = "ServerUI";
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
