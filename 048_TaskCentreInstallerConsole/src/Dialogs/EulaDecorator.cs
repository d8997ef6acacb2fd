using System.Net;
using System.Text.RegularExpressions;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Turns the licensing service's EULA answer into display text: tags are stripped, entities
    /// decoded and the branding placeholder replaced.
    /// </summary>
    public class EulaDecorator
    {
        private readonly string _eula;

        public EulaDecorator(string eula)
        {
            _eula = eula ?? string.Empty;
        }

        public override string ToString()
        {
            var text = Regex.Replace(_eula, @"<\s*(br|/p|/div|/li)\s*/?>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            return Dialogs.MessageDialog.Brand(text).Trim();
        }
    }
}
