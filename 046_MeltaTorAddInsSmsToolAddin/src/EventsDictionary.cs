/*
 * Event names for the MSMQ feature requests and agent registration; each constant's value is
 * identical to its name. SmsComponentBase and SmsComponent write these into Storage.Event before
 * running the flow, and OperationFlowSMSBase switches on the MSMQ ones.
 */
namespace MeltaTor.AddIns.SmsToolAddin
{
  using Shared.Classes;

  public class EventsDictionary : EventsDictionaryBase
  {
    public const string REQUEST_ENABLE_MSMQ_SERVICE_FEATURE = "REQUEST_ENABLE_MSMQ_SERVICE_FEATURE";
    public const string REQUEST_ENABLE_MSMQ_HTTP_FEATURE = "REQUEST_ENABLE_MSMQ_HTTP_FEATURE";
    public const string REQUEST_ENABLE_MSMQ_TRIGGERS_FEATURE = "REQUEST_ENABLE_MSMQ_TRIGGERS_FEATURE";
    public const string REQUEST_DISABLE_MSMQ_SERVICE_FEATURE = "REQUEST_DISABLE_MSMQ_SERVICE_FEATURE";
    public const string REQUEST_DISABLE_MSMQ_HTTP_FEATURE = "REQUEST_DISABLE_MSMQ_HTTP_FEATURE";
    public const string REQUEST_DISABLE_MSMQ_TRIGGERS_FEATURE = "REQUEST_DISABLE_MSMQ_TRIGGERS_FEATURE";
    public const string REQUEST_AGENT_REGISTER = "REQUEST_AGENT_REGISTER";
    public const string REQUEST_AGENT_UNREGISTER = "REQUEST_AGENT_UNREGISTER";
  }
}
