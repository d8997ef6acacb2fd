/*
 * Summary page that shows a bold title, the install state and the MSMQ version from its storage.
 * Each change of the binding source's current item reruns UpdateUI, which fills the three labels
 * from resource strings that have bracketed fallbacks.
 */
using System;
using System.Windows.Forms;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsTool
{
  /// <summary>
  /// Summary page of the Send Text Message tool: whether the messaging features are installed,
  /// the MSMQ version and whether the tool is configured correctly.
  /// </summary>
  public class SmsToolUI : ModuleUIBase<SmsComponent, ISmsToolStorage>
  {
    private readonly Label _title = new Label();
    private readonly Label _state = new Label();
    private readonly Label _version = new Label();

    public SmsToolUI()
    {
      _title.SetBounds(10, 10, 400, 20);
      _title.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
      _state.SetBounds(10, 40, 400, 20);
      _version.SetBounds(10, 64, 400, 20);
      Controls.AddRange(new Control[] { _title, _state, _version });
      // Refreshes the labels whenever a different storage becomes current.
      bindingSource.CurrentChanged += (s, e) => UpdateUI();
    }

    public string StateText
    {
      get { return _state.Text; }
    }

    protected virtual void UpdateUI()
    {
      // Until a storage is bound there is nothing to show, so the labels keep their previous text.
      if (_storage == null)
      {
        return;
      }
      _title.Text = ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_TITLE, "<Send Text Message>");
      _state.Text = _storage.IsSendMessageInstalled
        ? ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_INSTALLED, "<Installed>")
        : ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_NOTINSTALLED, "<Not installed>");
      // An empty or null version blanks the line instead of showing a bare "MSMQ ". For example,
      // version 10.0 shows as "MSMQ 10.0".
      _version.Text = string.IsNullOrEmpty(_storage.VersionMSMQ) ? string.Empty : "MSMQ " + _storage.VersionMSMQ;
    }
  }
}
