using System.Collections.Generic;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.HostApp.Internals.Core
{
    /// <summary>
    /// What all component hosts share: the loaded components in load order and named values the
    /// host keeps for the run.
    /// </summary>
    public class GlobalStore
    {
        private readonly List<IConfigurationComponent> _components = new List<IConfigurationComponent>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public List<IConfigurationComponent> Components
        {
            get { return _components; }
        }

        public object this[string name]
        {
            get
            {
                object value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            set { _values[name] = value; }
        }
    }
}
