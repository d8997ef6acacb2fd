/*
 * Turns UI requests into flow runs: each method writes one event name into the shared
 * Storage.Event and then asks the host to run the operation flow, which switches on that value.
 * Setting the event must precede the run, or the flow would handle the previous event again.
 * Update triggers the refresh branch in OperationFlow.
 */
namespace MeltaTor.AddIns.SmsToolAddin
{
  using Shared.Classes;
  using Shared.Interfaces;

  public abstract class SmsComponentBase<TOperationFlow> : ComponentBase<Storage, TOperationFlow>
    where TOperationFlow : IOperationFlow, new()
  {
    /// <summary>
    /// Passes the display name, id and order key straight to ComponentBase.
    /// </summary>
    public SmsComponentBase(string componentDisplayName, string id, double orderKey) : base(componentDisplayName, id, orderKey) { }

    public void Update()
    {
      // Picked up by the refresh case in OperationFlow, which runs DISM once for each of the three
      // features.
      _storage.Event = EventsDictionary.REQUEST_REFRESHING_DATA;
      _host.RunOperationFlow();
    }

    public void OnRequestEnableMSMQServiceFeature()
    {
      // The enable requests are handled in OperationFlowSMSBase, which reports progress and
      // queries DISM again afterwards.
      _storage.Event = EventsDictionary.REQUEST_ENABLE_MSMQ_SERVICE_FEATURE;
      _host.RunOperationFlow();
    }

    public void OnRequestEnableMSMQHTTPFeature()
    {
      _storage.Event = EventsDictionary.REQUEST_ENABLE_MSMQ_HTTP_FEATURE;
      _host.RunOperationFlow();
    }

    public void OnRequestEnableMSMQTriggersFeature()
    {
      _storage.Event = EventsDictionary.REQUEST_ENABLE_MSMQ_TRIGGERS_FEATURE;
      _host.RunOperationFlow();
    }

    public void OnRequestDisableMSMQServiceFeature()
    {
      // The disable requests set their Requires flag to true without querying DISM.
      _storage.Event = EventsDictionary.REQUEST_DISABLE_MSMQ_SERVICE_FEATURE;
      _host.RunOperationFlow();
    }

    public void OnRequestDisableMSMQHTTPFeature()
    {
      _storage.Event = EventsDictionary.REQUEST_DISABLE_MSMQ_HTTP_FEATURE;
      _host.RunOperationFlow();
    }

    public void OnRequestDisableMSMQTriggersFeature()
    {
      _storage.Event = EventsDictionary.REQUEST_DISABLE_MSMQ_TRIGGERS_FEATURE;
      _host.RunOperationFlow();
    }
  }
}
