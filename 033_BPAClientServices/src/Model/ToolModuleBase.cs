using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;
using IWTYPESLib;
using RALVANO.StrongTypes;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Represents a tool module
    /// </summary>
    public abstract class ToolModuleBase : ISystemItem, ISystemIsBusy, IConfigurableItem, IConfigurationItem, INotifyPropertyChanged, ISimpleConfigurableItem, IToolModuleBase
    {
        private bool _isBusy;
        private string _busyStage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolModuleBase"/> class.
        /// </summary>
        protected ToolModuleBase()
        {
        }

        /// <summary>
        /// Gets or sets the display name of the tool.
        /// </summary>
        /// <value>The display name</value>
        public abstract string DisplayName { get; set; }

        /// <summary>
        /// Gets the icon associated with the tool
        /// </summary>
        /// <value>A visualisation brush.</value>
        public abstract object ToolIcon { get; }

        /// <summary>
        /// Gets the version of the tool.
        /// </summary>
        /// <value>The version</value>
        public abstract string Version { get; }

        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <value>The tool module name</value>
        public abstract string ModuleName { get; }

        /// <summary>
        /// Gets the collection of categories of the tool module.
        /// </summary>
        /// <value>The tool module categories</value>
        public abstract IList<ToolCategory> ToolCategories { get; }

        /// <summary>
        /// Gets the category icon.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns></returns>
        public abstract object GetCategoryIcon(string category);

        /// <summary>
        /// Method is used to verify that the user is allowed to create new actions
        /// </summary>
        /// <param name="cb">Verification callback</param>
        /// <returns>True of the action is allowed; else False</returns>
        public abstract bool CheckActionPermission(Func<Guid, bool> cb);

        /// <summary>
        /// Create a new action with the specified parent and callback
        /// </summary>
        /// <param name="parentTask">The parent container task</param>
        /// <param name="cb">Configuration callback</param>
        /// <returns></returns>
        public abstract IToolStepConfig CreateStep(IContainerTask parentTask, Action<IToolStepConfig> cb);

        /// <summary>
        /// Create a copy of this instance
        /// </summary>
        /// <returns>The cloned action</returns>
        public abstract ISystemItem Clone();

        /// <summary>
        /// Launches the builder config UI
        /// </summary>
        public abstract void Configure();

        /// <summary>
        /// Invoked when the configuration has been updated
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // The event is raised only on a real change, so binding the same value again does
                // not trigger a UI refresh.
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current busy stage.
        /// </summary>
        public string BusyStage
        {
            get
            {
                return _busyStage;
            }
            set
            {
                // String inequality compares by value, so assigning an equal string raises no
                // event. Changing to or from null does raise one.
                if (_busyStage != value)
                {
                    _busyStage = value;
                    OnPropertyChanged(nameof(BusyStage));
                }
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional operator reads the delegate once, so invoking it cannot throw
            // if the last handler unsubscribes between the check and the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Copies the specified item into this instance.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Copy(IConfigurableItem item)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has changed.
        /// </summary>
        public virtual bool HasChanged
        {
            get
            {
                // The base type always reports no change and discards any assignment; derived
                // types override it to track edits.
                return false;
            }
            set
            {
            }
        }
    }

    /// <summary>
    /// A tool modue descriptor
    /// </summary>
    [DebuggerDisplay("ToolModuleDescriptor {SystemItemDisplayName}")]
    public class ToolModuleDescriptor : ToolModuleDescriptorBase
    {
        private readonly ProviderRegistryData _providerRegistryData;
        private readonly ToolModuleFactory _toolModuleFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolModuleDescriptor"/> class.
        /// </summary>
        /// <remarks>
        /// Constructor is intended to be used from the provider catalog when scanning the machine for providers
        /// </remarks>
        public ToolModuleDescriptor(ProviderRegistryData providerRegistryData, ToolModuleFactory toolModuleFactory) : base(providerRegistryData.DisplayName)
        {
            // The base constructor call has already read providerRegistryData.DisplayName, so a
            // null argument throws before this point.
            _providerRegistryData = providerRegistryData;
            _toolModuleFactory = toolModuleFactory;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Hashcode reference to the tool module</returns>
        public override int GetHashCode()
        {
            // The hash is taken from the config CLSID alone, which Equals always requires to match.
            return _providerRegistryData.ProviderConfigCLSID.GetHashCode();
        }

        /// <summary>
        /// Creates a tool module based on this module descriptor
        /// </summary>
        /// <returns></returns>
        public override ToolModuleBase CreateToolModule()
        {
            // The factory receives the CLSIDs positionally in the order global, config, user,
            // runtime. Each call builds a new module.
            return _toolModuleFactory( DisplayName, _providerRegistryData.ProviderGlobalCLSID, _providerRegistryData.ProviderConfigCLSID, _providerRegistryData.ProviderUserCLSID, _providerRegistryData.ProviderRuntimeCLSID);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="value">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// Returns <c>True</c> if the specified value is equal to this instance; otherwise, <c>False</c>.
        /// </returns>
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (ReferenceEquals(this, value))
            {
                return true;
            }
            // Instances of a derived type never compare equal to a plain ToolModuleDescriptor, so
            // equality stays symmetric across the type hierarchy.
            if (value.GetType() != GetType())
            {
                return false;
            }
            var other = (ToolModuleDescriptor)value;
            // Two descriptors count as equal only when both the global and the config CLSID match.
            // For example, descriptors with the same global CLSID but different config CLSIDs are
            // not equal.
            return _providerRegistryData.ProviderGlobalCLSID == other._providerRegistryData.ProviderGlobalCLSID &&
                _providerRegistryData.ProviderConfigCLSID == other._providerRegistryData.ProviderConfigCLSID;
        }

        /// <summary>
        /// Implements the == operator extended to null checking
        /// </summary>
        /// <param name="a">Left hand side.</param>
        /// <param name="b">Right hand side.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(ToolModuleDescriptor a, ToolModuleDescriptor b)
        {
            // Return true if both are the same instance or both are null
            if (ReferenceEquals(a, b))
            {
                // This also covers both sides being null. The check below uses "is null" rather
                // than "== null", so it does not re-enter this operator and recurse.
                return true;
            }
            // If one is null, but not both, return false
            return !(a is null) && !(b is null) && a.Equals(b);
        }

        /// <summary>
        /// Implements the != operator extended to null checking
        /// </summary>
        /// <param name="a">Left hand side.</param>
        /// <param name="b">Right hand side.</param>
        /// <returns>
        /// Negation result of the operator.
        /// </returns>
        public static bool operator !=(ToolModuleDescriptor a, ToolModuleDescriptor b)
        {
            // Defined as the negation of == so that the two operators can never disagree.
            return !(a == b);
        }
    }

    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class ToolProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether this instance has user.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance has user; otherwise, <c>False</c>.
        /// </value>
        public bool HasUser
        {
            get
            {
                // The first read may invoke the hasUserConfig callback. Every later read returns
                // the cached value.
                return hasUser.Value;
            }
        }

        private readonly Lazy<bool> hasUser;

        private readonly Func<bool> getIsChecked;

        private readonly Action<bool> setIsChecked;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the config.
        /// </summary>
        public Guid Config { get; }

        /// <summary>
        /// Gets the user.
        /// </summary>
        public Guid User { get; }

        /// <summary>
        /// Gets the global.
        /// </summary>
        public Guid Global { get; }

        /// <summary>
        /// Gets or sets the ia p user configuration2.
        /// </summary>
        public IAPUserConfig2 IAPUserConfig2 { get; set; }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is checked.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is checked; otherwise, <c>False</c>.
        /// </value>
        public bool IsChecked
        {
            get
            {
                return getIsChecked();
            }
            set
            {
                // The comparison is made against the getter rather than a stored field, so the
                // external state stays the only source. When the value is unchanged, nothing is
                // written and no event fires.
                if (value == getIsChecked())
                {
                    return;
                }

                setIsChecked(value);
                // The event is raised only after setIsChecked returns, so handlers that read
                // IsChecked see the new value.
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolProvider"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="global">The global identifier.</param>
        /// <param name="config">The configuration identifier.</param>
        /// <param name="user">The user identifier.</param>
        /// <param name="getIsChecked">The get is checked.</param>
        /// <param name="setIsChecked">The set is checked.</param>
        /// <param name="hasUserConfig">The has user configuration.</param>
        public ToolProvider(string name, Guid @global, Guid config, Guid user, Func<bool> getIsChecked, Action<bool> setIsChecked, Func<Guid, bool> hasUserConfig)
        {
            Name = name;
            Config = config;
            User = user;
            Global = @global;
            // The user-configuration check runs at most once, on the first read of HasUser, and
            // its result is cached for the life of this instance. Later changes to the
            // configuration are not seen. A null hasUserConfig gives false. The lambda reads User
            // when it runs, and User is already assigned above.
            hasUser = new Lazy<bool>(() => hasUserConfig?.Invoke(User) ?? false);
            this.getIsChecked = getIsChecked;
            this.setIsChecked = setIsChecked;
        }
    }
}
