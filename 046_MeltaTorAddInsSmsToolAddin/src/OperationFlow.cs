/*
 * Extends the MSMQ flow with the data refresh: after the base handles enable and disable requests,
 * the refresh event measures the host name, runs DISM once per MSMQ feature, and records the
 * results in Storage.
 */
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SmsToolAddin
{
  using Shared.Interfaces;
  using Shared.Classes;
  using System.Runtime.InteropServices;
  using System.Text;
  using Microsoft.Win32;
  using System;
  using System.Net;

  public class OperationFlow : OperationFlowSMSBase
  {
    /// <summary>
    /// Unicode P/Invoke into msi.dll; the caller supplies a StringBuilder buffer and passes its
    /// capacity by reference.
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    public static extern uint MsiGetComponentPath(
      string szProduct, string szComponent, [Out] StringBuilder lpPathBuf,
      ref uint pcchBuf);

    public override void FlowImpl(Storage storage, IProgressObject progressObject)
    {
      // Runs first, so MSMQ enable and disable events are already handled when the switch below
      // sees them.
      base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

      LanguageHelper<OperationFlow> html = new LanguageHelper<OperationFlow>();
      string strPath;

      switch (storage.Event)
      {
        case Shared.Classes.EventsDictionary.REQUEST_REFRESHING_DATA:
        {
          TraceHelper.Information("REQUEST_REFRESHING_DATA");

          // Keeps only the first label of the DNS host name, e.g. "srv01.corp.local" becomes
          // "srv01".
          strPath = Dns.GetHostEntry("").HostName;
          if (strPath.IndexOf('.') >= 0)
            strPath = strPath.Substring(0, strPath.IndexOf('.'));

          // NetBIOS names are limited to 15 characters; "srv01" has length 5, so the flag is
          // false.
          storage.HostNameTooLong = (strPath.Length > 15);

          storage.RequiresMSMQServiceInstallation = !IsMSMQFeatureInstalled(storage.MSMQServerFeature);
          storage.RequiresMSMQHTTPInstallation = !IsMSMQFeatureInstalled(storage.MSMQHTTPFeature);
          storage.RequiresMSMQTriggersInstallation = !IsMSMQFeatureInstalled(storage.MSMQTriggersFeature);
          // Must come after the three assignments above, because MSMQFullyInstalled is derived
          // from those flags.
          storage.IsSendMessageInstalled = storage.MSMQFullyInstalled;
           if (!storage.RequiresMSMQServiceInstallation)
           {
             // The registry version is read only when the service feature is present.
             storage.VersionMSMQ = GetMSMQVersion();
           }
          storage.IsSMSConfiguredCorrectly = true;
          break;
        }

        default:
        {
          // Other events were handled by the base flow called at the start of this method.
          break;
        }
      }
    }

    private string GetMSMQVersion()
    {
      string strReg = @"SOFTWARE\Microsoft\MSMQ\Parameters";

      using(RegistryKey keySMSTool = Registry.LocalMachine.OpenSubKey(strReg))
      {
        // Returns the CurrentBuild value from the MSMQ Parameters key as text.
        return keySMSTool.GetValue("CurrentBuild").ToString();
      }
    }
  }
}
