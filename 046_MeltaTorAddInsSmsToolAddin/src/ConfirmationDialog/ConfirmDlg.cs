/*
 * Builds a fixed-size modal confirmation form, with a message label above OK and Cancel buttons;
 * the caption and message text can be replaced through two properties that write straight into the
 * form and the label.
 */
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Controls;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SmsServiceAddin.ConfirmationDialog
{
  /// <summary>
  /// Asks before the MSMQ HTTP feature is enabled, which also switches on the IIS web server
  /// features it depends on. OK confirms.
  /// </summary>
  public class ConfirmDlg : TCForm
  {
    private readonly Label _message = new Label();
    private readonly Button _ok = new Button();
    private readonly Button _cancel = new Button();

    public ConfirmDlg()
    {
      ClientSize = new Size(400, 130);
      _message.SetBounds(12, 12, 376, 70);
      _message.Text = "Enabling the Microsoft Message Queuing HTTP feature also enables the Internet Information Services (IIS) features it depends on. Do you want to continue?";
      _ok.Text = ResourceSharedHelper.OK;
      // A button with a DialogResult closes a modally shown form with that result when clicked, so
      // no click handler is needed.
      _ok.DialogResult = DialogResult.OK;
      _ok.SetBounds(232, 92, 75, 26);
      _cancel.Text = ResourceSharedHelper.Cancel;
      _cancel.DialogResult = DialogResult.Cancel;
      _cancel.SetBounds(313, 92, 75, 26);
      Controls.AddRange(new Control[] { _message, _ok, _cancel });
      // Enter triggers OK and Escape triggers Cancel.
      AcceptButton = _ok;
      CancelButton = _cancel;
    }

    public string DialogCaption
    {
      get { return Text; }
      set { Text = value; }
    }

    public string Message
    {
      get { return _message.Text; }
      set { _message.Text = value; }
    }
  }
}
