using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequisites;
using MeltaTor.AddIns.SQLTriggerAddIn.Modules.PreRequsitesInstance;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Interfaces;

namespace MeltaTor.AddIns.SQLTriggerAddIn
{
    /// <summary>
    /// The Microsoft SQL Server Trigger agent's add-in: its node, the global prerequisites page and
    /// one prerequisites page per SQL Server instance found, each showing its own instance.
    /// </summary>
    public class SQLTriggerComponent : ComponentBase<Storage, OperationFlow>, IModuleStorageProvider
    {
        private readonly Dictionary<IModule, Storage> _instanceStorages = new Dictionary<IModule, Storage>();

        public SQLTriggerComponent()
            : base("Microsoft SQL Server Trigger", "SQLTRIGGER", 23)
        {
        }

        protected override void BuildModulesList(List<IModule> modules)
        {
            modules.Add(new Modules.SQLTrigger());
            modules.Add(new PreRequisites());

            _instanceStorages.Clear();
            _storage.Instances = InternalOperations.EnumerateInstances();
            foreach (Storage instance in _storage.Instances)
            {
                var module = new PreRequsitesInstance(ModuleIdSuffix(instance.InstanceName), "SQLTRIGGER.ROOT");
                _instanceStorages[module] = instance;
                modules.Add(module);
            }
        }

        /// <summary>Suffix of an instance page's id: "_" and the instance name in letters and digits.</summary>
        public static string ModuleIdSuffix(string instanceName)
        {
            return "_" + Regex.Replace(instanceName ?? string.Empty, "[^A-Za-z0-9]", "_").ToUpperInvariant();
        }

        public object GetModuleStorage(IModule module)
        {
            Storage instance;
            return _instanceStorages.TryGetValue(module, out instance) ? instance : null;
        }
    }
}
