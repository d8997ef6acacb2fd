/*
 * Summary page showing, from the IMSRSStorage data, whether each runtime is installed and the SQL
 * CLR Types version when it is known. The labels are rebuilt whenever the binding source's current
 * item changes.
 */
using System.Drawing;
using System.Windows.Forms;
using MeltaTor.Shared.Classes;

namespace MSRSAddIn.Modules.MSRS
{
    /// <summary>Summary page: which of the runtimes are installed.</summary>
    public class MSRSUI : ModuleUIBase<MSRSComponent, IMSRSStorage>
    {
        private readonly Label lblTitle = new Label();
        private readonly Label lblReportViewer = new Label();
        private readonly Label lblSqlClrTypes = new Label();

        public MSRSUI()
        {
            lblTitle.SetBounds(10, 10, 420, 20);
            lblTitle.Font = new Font(Font, FontStyle.Bold);
            lblReportViewer.SetBounds(10, 40, 420, 20);
            lblReportViewer.Name = "lblReportViewer";
            lblSqlClrTypes.SetBounds(10, 64, 420, 20);
            lblSqlClrTypes.Name = "lblSqlClrTypes";
            Controls.AddRange(new Control[] { lblTitle, lblReportViewer, lblSqlClrTypes });
            // UpdateUI runs on every CurrentChanged, so the labels follow new storage data without
            // separate refresh calls.
            bindingSource.CurrentChanged += (s, e) => UpdateUI();
        }

        protected virtual void UpdateUI()
        {
            // Guards against a change event raised before the page has storage; in that case the
            // labels keep their previous text.
            if (_storage == null)
            {
                return;
            }
            lblTitle.Text = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_PRODUCTS_INSTALLED);
            lblReportViewer.Text = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_REPORTVIEWER) + ": " + state(_storage.IsReportViewerInstalled);
            // The version is added in parentheses only when it is not empty, for example "...:
            // Installed (version)"; otherwise only the state word follows the name.
            lblSqlClrTypes.Text = LanguageManager.Text(LanguageConstants.IDS_ADDIN_MSRS_SQLCLR_PRESQLCLR) + ": " + state(_storage.IsSqlClrTypesInstalled)
                + (string.IsNullOrEmpty(_storage.SqlClrTypesVersion) ? string.Empty : " (" + _storage.SqlClrTypesVersion + ")");
        }

        private static string state(bool installed)
        {
            return LanguageManager.Text(installed ? LanguageConstants.IDS_ADDIN_MSRS_INSTALLED : LanguageConstants.IDS_ADDIN_MSRS_NOTINSTALLED);
        }
    }
}
