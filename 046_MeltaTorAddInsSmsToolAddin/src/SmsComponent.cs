/*
 * Concrete component that runs OperationFlow, supplies its three modules and adds agent
 * registration requests to the base's MSMQ requests.
 */
using MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites;
using MeltaTor.AddIns.SmsToolAddin.Modules.SmsTool;
using MeltaTor.AddIns.SmsToolAddin.Modules.SmsToolStructure;

namespace MeltaTor.AddIns.SmsToolAddin
{
  using Shared.Classes;
  using System.Collections.Generic;
  using Shared.Interfaces;

  public class SmsComponent : SmsComponentBase<OperationFlow>
  {
    public SmsComponent() : base("Send Text Message", "SMSTOOL", 25)
    { }

    public override bool IsInstalled
    {
      get
      {
        // Both the base check and the storage check, which needs the indicator file and
        // iwtsksvr.exe, must pass.
        return base.IsInstalled && _storage.IsInstalled;
      }
    }

    protected override void BuildModulesList(List<IModule> modules)
    {
      // Modules are added in this order: structure, tool, then prerequisites.
      modules.Add(new SmsToolStructure());
      modules.Add(new SmsTool());
      modules.Add(new PreRequisites());
    }

    public void OnRequestRegisterAgent()
    {
      // Event is set before the run because the flow reads it from the shared storage.
      _storage.Event = EventsDictionary.REQUEST_AGENT_REGISTER;
      _host.RunOperationFlow();
    }

    public void OnRequestUnregisterAgent()
    {
      _storage.Event = EventsDictionary.REQUEST_AGENT_UNREGISTER;
      _host.RunOperationFlow();
    }

    public override List<double> ServiceOrderKeys
    {
      get
      {
        // Builds a new single-entry list, holding 9, on each read.
        return new List<double>() { 9 };
      }
    }
  }
}
