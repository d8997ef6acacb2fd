/*
 * Describes one step type, identified by a Guid and backed by a step-type info provider. The two
 * public constructors find that provider either from a display-name pattern or from a known Guid.
 * Every class id, flag and the display name are fetched lazily from the provider on first access
 * and then cached.
 */
using FennoRen.Bpa.BpaApi.Scopes.Steps.Abstract;
using System;
using System.Text.RegularExpressions;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps
{
    internal class StepType : IToolStepType
    {
        private readonly Lazy<string> _displayNameLazy;
        private readonly Lazy<Guid> _runtimeClsIdLazy;
        private readonly Lazy<Guid> _configClsIdLazy;
        private readonly Lazy<Guid> _globalClsIdLazy;
        private readonly Lazy<Guid> _redirectedClsIdLazy;
        private readonly Lazy<Guid> _userClsIdLazy;
        private readonly Lazy<bool> _isManaged;
        private readonly Lazy<bool> _isItsdk;
        private readonly IStepTypeInfoProvider _stepInfoProvider;

        /// <summary>
        /// The lazies read Type and the provider only when first evaluated. That is after the
        /// public constructor has set both, even though this constructor runs first.
        /// </summary>
        private StepType()
        {
            _runtimeClsIdLazy = new Lazy<Guid>(() => _stepInfoProvider.GetRuntimeClsId(Type));
            _globalClsIdLazy = new Lazy<Guid>(() => _stepInfoProvider.GetGlobalClsId(Type));
            _configClsIdLazy = new Lazy<Guid>(() => _stepInfoProvider.GetConfigClsId(Type));
            _redirectedClsIdLazy = new Lazy<Guid>(() => _stepInfoProvider.GetRedirectedClsId(Type));
            _userClsIdLazy = new Lazy<Guid>(() => _stepInfoProvider.GetUserClsId(Type));
            _isItsdk = new Lazy<bool>(() => _stepInfoProvider.IsItsdk(Type));
            _isManaged = new Lazy<bool>(() => _stepInfoProvider.IsManaged(Type));
            _displayNameLazy = new Lazy<string>(() =>
            {
                try
                {
                    var name = _stepInfoProvider.GetDisplayName(Type);
                    return name;
                }
                catch (Exception e)
                {
                    // A failing provider lookup gives the exception message as the display name
                    // instead of throwing. A failure shows up as text and is cached like a real
                    // name.
                    return e.Message;
                }
            });
        }

        public StepType(Regex typeDisplayNamePattern, IStepTypeInfoProviderLocator providerLocator) : this()
        {
            (this._stepInfoProvider, Type) = providerLocator.LocateProviderWithType(typeDisplayNamePattern);
        }

        public StepType(Guid type, IStepTypeInfoProviderLocator providerLocator) : this()
        {
            Type = type;
            var stepInfoProvider = providerLocator.LocateProvider(type);
            this._stepInfoProvider = stepInfoProvider;
        }

        public Guid RuntimeClsId => _runtimeClsIdLazy.Value;
        public Guid GlobalClsId => _globalClsIdLazy.Value;
        public Guid ConfigClsId => _configClsIdLazy.Value;
        public Guid RedirectedClsId => _redirectedClsIdLazy.Value;
        public Guid UserClsId => _userClsIdLazy.Value;
        public Guid Type { get; }
        public bool IsItsdk => _isItsdk.Value;
        public bool IsManaged => _isManaged.Value;

        /// <summary>
        /// Not cached: every read asks the provider again.
        /// </summary>
        public EntryScopeEnum Scope => _stepInfoProvider.ProviderScope;

        public string DisplayName => _displayNameLazy.Value;

        public override string ToString()
        {
            // Formats as the Guid, then "/", then the display name, and so triggers the
            // display-name lookup.
            return string.Format("{0}/{1}", this.Type, this.DisplayName);
        }
    }
}
