/*
 * Store summary page: the type and location labels bind to the storage. UpdateUI runs whenever the
 * binding's current item changes; it fills the services label and shows the resync button only
 * when IsResyncAvailable holds. Clicking the button hands the resync to the component.
 */
using System;
using System.Windows.Forms;

namespace MeltaTor.AddIns.ServerAddIn.Modules.Store
{
    /// <summary>
    /// The current store and services; a slave of a resilience pair can resync its store from the
    /// master here.
    /// </summary>
    public class StoreUI : StoreUIBase
    {
        private TableLayoutPanel layout;
        private Label lblStoreTypeCaption;
        private Label lblStoreType;
        private Label lblLocationCaption;
        private Label lblLocation;
        private Label lblServicesCaption;
        private Label lblServices;
        private Button btnResync;

        public StoreUI()
        {
            InitializeComponent();
        }

        private void UpdateUI()
        {
            // Skips the refresh until a component is attached.
            if (_component == null)
            {
                return;
            }
            Storage storage = _component.Storage as Storage;
            // Services that exist and are started show "Running", services that exist only show
            // "Stopped", and no services show "Not created".
            lblServices.Text = storage.ServicesExistAndStarted
                ? "Running"
                : storage.ServicesExist ? "Stopped" : "Not created";
            btnResync.Visible = storage.IsResyncAvailable;
        }

        private void bindingSource_CurrentChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void btnResync_Click(object sender, EventArgs e)
        {
            _component.OnSyncStores();
        }

        private void InitializeComponent()
        {
            layout = new TableLayoutPanel();
            lblStoreTypeCaption = new Label();
            lblStoreType = new Label();
            lblLocationCaption = new Label();
            lblLocation = new Label();
            lblServicesCaption = new Label();
            lblServices = new Label();
            btnResync = new Button();
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
            SuspendLayout();

            lblStoreTypeCaption.AutoSize = true;
            lblStoreTypeCaption.Text = "Store:";
            lblStoreType.AutoSize = true;
            lblStoreType.Name = "lblStoreType";
            lblStoreType.DataBindings.Add(new Binding("Text", bindingSource, "StoreTypeDescription", true));
            lblLocationCaption.AutoSize = true;
            lblLocationCaption.Text = "Location:";
            lblLocation.AutoSize = true;
            lblLocation.Name = "lblLocation";
            lblLocation.DataBindings.Add(new Binding("Text", bindingSource, "StoreLocationDescription", true));
            lblServicesCaption.AutoSize = true;
            lblServicesCaption.Text = "Services:";
            lblServices.AutoSize = true;
            lblServices.Name = "lblServices";
            btnResync.AutoSize = true;
            btnResync.Name = "btnResync";
            btnResync.Text = "Resynchronise with the master server";
            btnResync.Visible = false;
            btnResync.Click += btnResync_Click;

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            layout.Controls.Add(lblStoreTypeCaption, 0, 0);
            layout.Controls.Add(lblStoreType, 1, 0);
            layout.Controls.Add(lblLocationCaption, 0, 1);
            layout.Controls.Add(lblLocation, 1, 1);
            layout.Controls.Add(lblServicesCaption, 0, 2);
            layout.Controls.Add(lblServices, 1, 2);
            layout.Controls.Add(btnResync, 1, 3);

            bindingSource.CurrentChanged += bindingSource_CurrentChanged;
            Controls.Add(layout);
            Name = "StoreUI";
            Size = new System.Drawing.Size(420, 160);
            ((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
            ResumeLayout(false);
        }
    }
}
