/*
 * Descriptors that hand out tool modules. The plain descriptor yields no module. The Decision
 * descriptor builds one module from the factory in its constructor and returns that same instance
 * on every CreateToolModule call.
 */
namespace BPAClientServices.Model
{
    public class BPAToolModuleDescriptor : ToolModuleDescriptorBase
    {
        public BPAToolModuleDescriptor(string name) : base(name)
        {

        }

        public override ToolModuleBase CreateToolModule()
        {
            return null;
        }
    }
    public class BPAToolModuleDescriptorDecision : ToolModuleDescriptorBase
    {
        readonly BpaToolModuleGlobal _mod;

        public override ToolModuleBase CreateToolModule()
        {
            return _mod;
        }

        public BPAToolModuleDescriptorDecision(BpaToolModuleGlobalFactory toolModuleGlobalFactory) : base("Decision")
        {
            // Would be better if IOC was handled when creating module 
            _mod = toolModuleGlobalFactory();
        }
    }

}
