using System;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Creates instances of a tool's COM class by its class id.
    /// </summary>
    public class ToolClassActivator
    {
        public ToolClassActivator(Guid clsid)
        {
            CLSID = clsid;
        }

        public Guid CLSID { get; }

        public object CreateInstance()
        {
            var type = Type.GetTypeFromCLSID(CLSID, true);
            return Activator.CreateInstance(type);
        }
    }
}
