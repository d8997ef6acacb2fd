using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Helpers.Help;
using TaskCentre_Installer_Console.Installer;

namespace TaskCentre_Installer_Console.UI.Providers
{
    /// <summary>
    /// Builds the EULA step; the text comes from the licensing service, with the OEM licence file
    /// as the fallback when the service cannot be reached.
    /// </summary>
    public static class EulaDialogProvider
    {
        public static InstallationDialogWizardBase GetEulaDialog(DialogData data)
        {
            return GetEulaDialog(data, false);
        }

        public static InstallationDialogWizardBase GetEulaDialog(DialogData data, bool standalone)
        {
            return new EulaDialog(data, standalone);
        }
    }

    /// <summary>
    /// Accept goes on; Decline (the cancel button) stops the installation.
    /// </summary>
    public class EulaDialog : InstallationDialogWizardBase
    {
        internal readonly TextBox EulaText;

        public EulaDialog(DialogData data, bool standalone) : base(data)
        {
            Text = Resources1.ShowEULA_Title;
            btnNext.Text = Resources1.Accept;
            EulaText = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
            var footer = new LinkLabel { Dock = DockStyle.Bottom, Height = 56 };
            // The footer marks its link as <font color="...">text</font>: shown as that text, a link
            // in that colour to the EULA of the licensing service.
            string text = MessageDialog.Brand(standalone ? Resources1.ShowEULA_FooterStandalone : Resources1.ShowEULA_Footer);
            var link = Regex.Match(text, "<font color=\"(\\w+)\">(.*?)</font>", RegexOptions.IgnoreCase);
            footer.Text = link.Success ? text.Remove(link.Index, link.Length).Insert(link.Index, link.Groups[2].Value) : text;
            footer.LinkArea = link.Success ? new LinkArea(link.Index, link.Groups[2].Length) : new LinkArea(0, 0);
            footer.LinkColor = link.Success ? Color.FromName(link.Groups[1].Value) : footer.LinkColor;
            footer.LinkClicked += (s, e) => TCHelpProvider.OpenHelp(string.Format(EULAProvider.EulaURL, OemData.Instance.ProductCode, OemData.Instance.VendorCode, OemData.Instance.Lang));
            ContentPanel.Controls.Add(EulaText);
            ContentPanel.Controls.Add(footer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EulaText.Text = LoadEula();
        }

        private static string LoadEula()
        {
            try
            {
                return EULAProvider.GetEULA(OemData.Instance.ProductCode, OemData.Instance.VendorCode, OemData.Instance.Lang);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            try
            {
                return OemData.Instance.LicenseText;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return Resources1.FailedEULAWebServiceCall;
            }
        }
    }
}
