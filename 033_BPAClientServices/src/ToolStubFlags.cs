/*
 * Sets two switches under fixed names. One is a named data slot that affects only the calling
 * thread. The other is an AppContext switch that applies to the whole process.
 */
using System;
using System.Threading;

namespace BPAClientServices
{
    public static class ToolStubFlags
    {
        public static void SetToolStubDirectCallsForCurrentThread()
        {
            Thread.SetData(Thread.GetNamedDataSlot("ToolStubDirectCallRequired"), true);
        }

        public static void SetToolStubUseExternalAssemblyResolver()
        {
            AppContext.SetSwitch("ToolStub.UseExternalAssemblyResolver", true);
        }
    }
}
