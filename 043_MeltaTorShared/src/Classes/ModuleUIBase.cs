using System.Windows.Forms;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.Shared.Classes
{
    /// <summary>
    /// Page of a module. bindingSource is bound to the module's storage (seen through the
    /// interface TStorageInterface), so designer bindings show the storage's values; RefreshData
    /// re-reads them after a flow ran.
    /// </summary>
    public class ModuleUIBase<TComponent, TStorageInterface> : UserControl, IModuleUI
        where TComponent : IConfigurationComponent
    {
        protected TComponent _component;
        protected TStorageInterface _storage;
        protected BindingSource bindingSource;
        private object _dataSource;

        public ModuleUIBase()
        {
            bindingSource = new BindingSource();
            BackColor = System.Drawing.Color.White;
        }

        public TComponent ModuleComponent
        {
            get { return _component; }
        }

        public virtual void Initialize(IConfigurationComponent component, object storage)
        {
            _component = (TComponent)component;
            _dataSource = storage ?? component.Storage;
            _storage = (TStorageInterface)_dataSource;
            bindingSource.DataSource = _dataSource;
        }

        /// <summary>Pushes the storage's current values to the bound controls.</summary>
        public virtual void RefreshData()
        {
            if (_component == null)
            {
                return;
            }
            // Re-setting the source raises CurrentChanged, on which pages rebuild their texts.
            bindingSource.DataSource = null;
            bindingSource.DataSource = _dataSource;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && bindingSource != null)
            {
                bindingSource.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Prerequisites page: holds the preRequisites container the derived designer fills with rows.
    /// </summary>
    public class BasePreRequisitesModuleUI<TComponent, TStorageInterface> : ModuleUIBase<TComponent, TStorageInterface>
        where TComponent : IConfigurationComponent
    {
        protected PreRequisites preRequisites;

        public BasePreRequisitesModuleUI()
        {
            preRequisites = new PreRequisites();
            preRequisites.Dock = DockStyle.Fill;
            preRequisites.Name = "preRequisites";
            Controls.Add(preRequisites);
        }
    }
}
