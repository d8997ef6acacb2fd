/*
 * Summary page listing the add-in's product with its install state, plus a warning when
 * prerequisites are unmet. A change of the binding source's current item reruns UpdateUI, which
 * rebuilds all three labels from the bound storage.
 */
using System.Windows.Forms;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.AddIns.SmsToolAddin.Modules.SmsToolStructure
{
  /// <summary>
  /// Summary page of the add-in: the products it installs and whether they are installed.
  /// </summary>
  public class SmsToolStructureUI : SmsToolStructureUIBase
  {
    private readonly Label _title = new Label();
    private readonly Label _product = new Label();
    private readonly Label _prerequisites = new Label();

    public SmsToolStructureUI()
    {
      _title.SetBounds(10, 10, 400, 20);
      _title.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
      _product.SetBounds(10, 40, 400, 20);
      _prerequisites.SetBounds(10, 64, 400, 20);
      Controls.AddRange(new Control[] { _title, _product, _prerequisites });
      bindingSource.CurrentChanged += (s, e) => UpdateUI();
    }

    public string ProductText
    {
      get { return _product.Text; }
    }

    protected virtual void UpdateUI()
    {
      if (_storage == null)
      {
        // With no storage bound yet, the labels keep whatever they showed before.
        return;
      }
      _title.Text = ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_PRODUCTS_INSTALLED, "<Products installed>");
      // The line reads product name, colon, state. With default resources it shows "<Send Text
      // Message>: <Installed>".
      _product.Text = ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_PRODUCT_NAME, "<Send Text Message>") + ": " +
        (_storage.IsInstalled
          ? ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_INSTALLED, "<Installed>")
          : ResourceAddInHelper.GetStringDefault(Constants.IDS_ADDIN_SMS_NOTINSTALLED, "<Not installed>"));
      // When the prerequisites are met the warning line is cleared, so no stale text stays behind.
      _prerequisites.Text = _storage.ArePreRequisitesMet ? string.Empty : ResourceSharedHelper.PreRequisitesAreNotMet;
    }
  }
}
