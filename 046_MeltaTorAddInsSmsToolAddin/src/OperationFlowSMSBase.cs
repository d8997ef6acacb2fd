/*
 * Carries out MSMQ feature requests by running DISM: each enable or disable event builds "
 * /FeatureName:" arguments, runs dism.exe, and updates the matching Requires flags in Storage.
 * Enable paths run a DISM query afterwards, while disable paths set the flag to true without
 * checking. IsMSMQFeatureInstalled is shared with OperationFlow, which uses it for the refresh
 * event.
 */
namespace MeltaTor.AddIns.SmsToolAddin
{
  using AddIns.SmsToolAddin;
  using Shared.Attributes;
  using Shared.Classes;
  using Shared.Helpers;
  using Shared.Interfaces;
  using System;
  using System.Diagnostics;
  using System.Windows.Forms;

  public class OperationFlowSMSBase : OperationFlowBase<Storage>
  {
    /// <summary>
    /// Adds this level's flow to the base's count, e.g. a base count of 1 gives 2.
    /// </summary>
    public override uint FlowsCount(string functionName, string eventName)
    {
      uint nCount = 1 + base.FlowsCount(functionName, eventName);

      return nCount;
    }

    public override void FlowImpl(Storage storage, IProgressObject progressObject)
    {
      // The base flow runs before this switch, using a subflow progress object.
      base.FlowImpl(storage, progressObject.ProgressObjectForSubflow());

      LanguageHelper<OperationFlow> html = new LanguageHelper<OperationFlow>();
      // Starts empty on every call, so feature fragments never carry over between events.
      string strExec = string.Empty;

      switch (storage.Event)
      {
        case EventsDictionary.REQUEST_ENABLE_MSMQ_SERVICE_FEATURE:
        {
          // Progress moves from 20 to 60 to 90 percent across the enable, check and finish steps.
          progressObject.UpdateProgress("Enabling MSMQ Service feature", 20);
          EnableMSMQFeature(storage, " /FeatureName:" + storage.MSMQServerFeature);
          progressObject.UpdateProgress("Checking feature state", 60);
          // Feature state is queried again instead of assuming success; "Enable Pending" after a
          // 3010 exit still counts as installed.
          storage.RequiresMSMQServiceInstallation = !IsMSMQFeatureInstalled(storage.MSMQServerFeature);
          progressObject.UpdateProgress("Finished installation", 90);
          break;
        }
        case EventsDictionary.REQUEST_DISABLE_MSMQ_SERVICE_FEATURE:
        {
          DisableMSMQFeature(storage, " /FeatureName:" + storage.MSMQServerFeature);
          // Assumed removed without running a DISM query.
          storage.RequiresMSMQServiceInstallation = true;
          break;
        }

        case EventsDictionary.REQUEST_ENABLE_MSMQ_HTTP_FEATURE:
        {
          progressObject.UpdateProgress("Enabling MSMQ HTTP feature", 20);
          // On 2008 and 2008 R2 the prerequisite features are named explicitly; other versions get
          // /All in ProcessWindowsMSMQFeature instead. Example: HTTP on 2008 gives thirteen
          // prerequisite fragments followed by MSMQ-HTTP.
          if (storage.IsWindows2008R2Svr || storage.IsWindows2008Svr)
          {
            foreach (string feature in storage.MSMQHTTPFeaturePrerequisitesFor2k8)
            {
              strExec += " /FeatureName:" + feature;
            }
          }
          strExec += " /FeatureName:" + storage.MSMQHTTPFeature;
          EnableMSMQFeature(storage, strExec);
          progressObject.UpdateProgress("Checking feature state", 60);
          storage.RequiresMSMQHTTPInstallation = !IsMSMQFeatureInstalled(storage.MSMQHTTPFeature);
          // The service flag is queried too, because the prerequisites and /All can enable
          // MSMQ-Server as part of this request.
          storage.RequiresMSMQServiceInstallation = !IsMSMQFeatureInstalled(storage.MSMQServerFeature);
          progressObject.UpdateProgress("Finished installation", 90);
          break;
        }
        case EventsDictionary.REQUEST_DISABLE_MSMQ_HTTP_FEATURE:
        {
          DisableMSMQFeature(storage, " /FeatureName:" + storage.MSMQHTTPFeature);
          storage.RequiresMSMQHTTPInstallation = true;
          break;
        }

        case EventsDictionary.REQUEST_ENABLE_MSMQ_TRIGGERS_FEATURE:
        {
          progressObject.UpdateProgress("Enabling MSMQ Triggers Support feature", 20);
          // On 2008 and 2008 R2 the only prerequisite added for triggers is MSMQ-Server.
          if (storage.IsWindows2008R2Svr || storage.IsWindows2008Svr)
          {
            foreach (string feature in storage.MSMQTriggersFeaturePrerequisitesFor2k8)
            {
              strExec += " /FeatureName:" + feature;
            }
          }
          strExec += " /FeatureName:" + storage.MSMQTriggersFeature;
          EnableMSMQFeature(storage, strExec);
          progressObject.UpdateProgress("Checking feature state", 60);
          storage.RequiresMSMQTriggersInstallation = !IsMSMQFeatureInstalled(storage.MSMQTriggersFeature);
          // Service state is refreshed for the same reason as in the HTTP case.
          storage.RequiresMSMQServiceInstallation = !IsMSMQFeatureInstalled(storage.MSMQServerFeature);
          progressObject.UpdateProgress("Finished installation", 90);
          break;
        }
        case EventsDictionary.REQUEST_DISABLE_MSMQ_TRIGGERS_FEATURE:
        {
          DisableMSMQFeature(storage, " /FeatureName:" + storage.MSMQTriggersFeature);
          storage.RequiresMSMQTriggersInstallation = true;
          break;
        }
      }
    }

    /// <summary>
    /// Executes DISM.EXE tool to install or uninstall MSMQ component(s).
    /// </summary>
    /// <param name="storage">Storage object.</param>
    /// <param name="feature">MSMQ feature name to be installed.</param>
    /// <param name="bEnable">Enabling/disabling requested MSQM component?</param>
    private void ProcessWindowsMSMQFeature(Storage storage, string feature, bool bEnable)
    {
      // Builds one DISM command from fixed switches, an OS-dependent parent feature and the
      // caller's fragment string, runs it hidden and waits for it to finish. Exit 0 returns
      // silently, 3010 shows a restart notice, and any other exit code throws.
      using(Process extProcess = new Process())
      {
        string strWinDir = "dism.exe";
        string strArgs = "/Online /Quiet /NoRestart ";
        if (WindowsHelper.Is64BitOperatingSystem)
        {
          // The sysnative path lets a 32-bit process reach the 64-bit dism.exe instead of being
          // redirected by WOW64.
          strWinDir = Environment.GetEnvironmentVariable("windir") + @"\sysnative\dism.exe";
        }

        if (bEnable)
        {
          strArgs += " /Enable-Feature";
          // /All pulls in parent features automatically, except on 2008 and 2008 R2.
          if (!storage.IsWindows2008Svr && !storage.IsWindows2008R2Svr)
            strArgs += " /All";
        }
        else
        {
          strArgs += " /Disable-Feature ";
        }
        
        if (bEnable)
        {
          // Example for enabling the service on Windows 10: "/Online /Quiet /NoRestart
          // /Enable-Feature /All /FeatureName:MSMQ-Container /FeatureName:MSMQ-SERVER".
          if (storage.IsWindows7 || storage.IsWindows8 || storage.IsWindows81 || storage.IsWindows10)
            // Windows 7, 8, 8.1, 10
            strArgs += " /FeatureName:MSMQ-Container";
          else if (!storage.IsWindows2008Svr && !storage.IsWindows2008R2Svr)
            strArgs += " /FeatureName:MSMQ-Services";
        }

        // Each fragment begins with a space, so plain concatenation keeps the switches separate.
        strArgs += feature;
        if (!bEnable)
          strArgs += " /Remove";
        var startInfo = new ProcessStartInfo(strWinDir, strArgs);
        extProcess.StartInfo = startInfo;
        extProcess.StartInfo.CreateNoWindow = false;
        extProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        extProcess.Start();
        // Blocks the flow until DISM finishes, which can take minutes.
        extProcess.WaitForExit();
        // Any exit code other than 0 and 3010 (success, restart required) is an error.
        if (extProcess.ExitCode != 0 && extProcess.ExitCode != 3010)
        {
          // The exit code is shown in hex, e.g. 87 appears as "Error 57".
          throw new Exception(string.Format("Error {0:X} during installation", extProcess.ExitCode));
        }
        else if (extProcess.ExitCode == 3010)
        {
          // The restart notice is a modal dialog shown from inside the flow, so the flow pauses
          // until the user clicks OK.
          MessageBox.Show("Machine restart is required in order to complete the " +
             (bEnable ? "installation" : "uninstallation") +
             " process.", ResourceSharedHelper.Configurator, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
    }

    /// <summary>
    /// Install Microsoft Message Queuing on the local machine.
    /// </summary>
    private void EnableMSMQFeature(Storage storage, string feature)
    {
      ProcessWindowsMSMQFeature(storage, feature, true);
    }

    /// <summary>
    /// Uninstall Microsoft Message Queuing on the local machine.
    /// </summary>
    private void DisableMSMQFeature(Storage storage, string feature)
    {
      ProcessWindowsMSMQFeature(storage, feature, false);
    }

    /// <summary>
    /// Checks if Windows Message Queueing is installed on the machine.
    /// </summary>
    /// <returns>True when available, false otherwise.</returns>
    [DisplayDescriptionAttr(8006, "<Checking MSMQ availability>")]
    protected bool IsMSMQFeatureInstalled(string feature)
    {
      // Runs dism /get-featureinfo for one feature and looks for specific text in its standard
      // output.
      using (Process extProcess = new Process())
      {
        string extprocess = "dism.exe";
        string extargs = "" +
             "/Online /get-featureinfo";
        if (WindowsHelper.Is64BitOperatingSystem)
        {
          extprocess = Environment.GetEnvironmentVariable("windir") + @"\sysnative\dism.exe";
        }
        var startInfo = new ProcessStartInfo(extprocess, extargs + " /FeatureName:" + feature);
        extProcess.StartInfo = startInfo;
        extProcess.StartInfo.UseShellExecute = false;
        extProcess.StartInfo.RedirectStandardError = true;
        extProcess.StartInfo.CreateNoWindow = true;
        extProcess.StartInfo.RedirectStandardOutput = true;
        extProcess.StartInfo.RedirectStandardInput = true;
        extProcess.Start();
        // Output is read to the end before WaitForExit, so a full output pipe cannot block DISM
        // while this code waits.
        string strResult = extProcess.StandardOutput.ReadToEnd();
        extProcess.WaitForExit();
        // A nonzero exit, for example for an unknown feature name, throws instead of returning
        // false.
        if (extProcess.ExitCode != 0)
        {
          throw new Exception(string.Format("Error {0:X} during Windows Message Queueing check.", extProcess.ExitCode));
        }
        // Matches literal English text; "Enable Pending" counts as installed so that state after a
        // pending restart is not reported as missing.
        if (strResult.Contains("State : Enabled") || strResult.Contains("State : Enable Pending"))
        {
          return true;
        }
      }

      // Any other state, including Disabled and Disable Pending, returns false.
      return false;
    }
  }
}
