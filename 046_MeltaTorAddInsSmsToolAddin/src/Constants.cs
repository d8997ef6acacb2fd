/*
 * Holds the SMS agent's service name, its executable path relative to an install folder, and
 * consecutive integer identifiers from 8000 upward; 8006 is the same number passed to
 * DisplayDescriptionAttr on the MSMQ availability check in OperationFlowSMSBase.
 */
namespace MeltaTor.AddIns.SmsToolAddin
{
  public class Constants
  {
    public const string SMSServiceName = "SMSIntegrationService";

    /// <summary>
    /// Relative path containing spaces, so it needs quoting wherever it is placed on a command
    /// line.
    /// </summary>
    public const string SMSServicePath = @"CLRAgents\SMS Integration Agent\SmsIntegrationService.exe";
    /// <summary>
    /// Identifiers run from 8000 through 8014 in declaration order.
    /// </summary>
    public const int IDS_ADDIN_SMS_DISPLAYNAME = 8000;
    public const int IDS_ADDIN_SMS_TITLE = 8001;
    public const int IDS_ADDIN_SMS_PRODUCTS_INSTALLED = 8002;
    public const int IDS_ADDIN_SMS_PRODUCT_NAME = 8003;
    public const int IDS_ADDIN_SMS_INSTALLED = 8004;
    public const int IDS_ADDIN_SMS_NOTINSTALLED = 8005;
    public const int IDS_ADDIN_SMS_CHECKINGMSMQAVAILABILITY = 8006;
    public const int IDS_ADDIN_SMS_PREREQENV = 8007;
    public const int IDS_ADDIN_SMS_SMSSERVICE = 8008;
    public const int IDS_ADDIN_SMS_PREREQENVDESC = 8009;
    public const int IDS_ADDIN_SMS_SMSSERVICEDESC = 8010;
    public const int IDS_ADDIN_SMS_AGENTREG = 8011;
    public const int IDS_ADDIN_SMS_AGENTUNREG = 8012;
    public const int IDS_ADDIN_SMS_MSMQINSTALL = 8013;
    public const int IDS_ADDIN_SMS_MSMQUNINSTALL = 8014;
    public const int test8 = 8013;

  }
}
