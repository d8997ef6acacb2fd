/*
 * Wraps an object as a dynamic object. The constructor builds a name-to-property map once, and
 * dynamic gets and sets go through that map by reflection. A real change raises PropertyChanged
 * for that name and sets ChangesDetected, which raises its own notice only when its value flips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using BPAClientServices.Interfaces;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Bindable view of an API object: its public properties (of the object's interface type and
    /// the interfaces it extends) read and write through to the object, and any write marks
    /// <see cref="ChangesDetected"/>. The command factory and the context item are kept for the
    /// commands built over it.
    /// </summary>
    public class ShadowReflectViewModelCmd<T> : DynamicObject, INotifyPropertyChanged where T : class
    {
        private readonly T _target;
        private readonly Dictionary<string, PropertyInfo> _properties;
        private bool _changesDetected;

        public ShadowReflectViewModelCmd(T target, IRelayCommandFactory commandFactory, ISystemItem context)
        {
            _target = target;
            CommandFactory = commandFactory;
            Context = context;
            // Order matters here: T comes first, then its interfaces, then the runtime type. The
            // first property seen for a name wins, so T's own declaration shadows same-named
            // properties later in the list.
            var types = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces());
            if (target != null)
                types = types.Concat(new[] { target.GetType() });
            _properties = new Dictionary<string, PropertyInfo>();
            foreach (var property in types.SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)))
            {
                // Indexers are skipped because they cannot be read as a plain member.
                if (property.GetIndexParameters().Length == 0 && !_properties.ContainsKey(property.Name))
                    _properties[property.Name] = property;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Target => _target;

        public IRelayCommandFactory CommandFactory { get; }

        public ISystemItem Context { get; }

        public bool ChangesDetected
        {
            get => _changesDetected;
            set
            {
                if (_changesDetected == value)
                    return;
                _changesDetected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ChangesDetected)));
            }
        }

        public override IEnumerable<string> GetDynamicMemberNames() => _properties.Keys;

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A null target, an unknown name or a write-only property returns false, which makes
            // the dynamic access fail.
            if (_target != null && _properties.TryGetValue(binder.Name, out var property) && property.CanRead)
            {
                result = property.GetValue(_target);
                return true;
            }
            result = null;
            return false;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (_target == null || !_properties.TryGetValue(binder.Name, out var property) || !property.CanWrite)
                return false;
            var current = property.GetValue(_target);
            // Writing an equal value succeeds without touching the target or flagging a change.
            // Equals here is object.Equals, so boxed values compare by value.
            if (Equals(current, value))
                return true;
            property.SetValue(_target, value);
            // ChangesDetected is raised before the member's own notice, and it stays true until a
            // caller resets it.
            ChangesDetected = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(binder.Name));
            return true;
        }
    }
}
