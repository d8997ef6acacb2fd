/*
 * Writes HTML to a fixed-name preview file in the given directory, then opens it with the system
 * handler for that file type.
 */
using MelvitoData;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ElvoRia
{
    public static class Commands
    {
        public static void LaunchHtml(string html, string dir)
        {
            var path = Path.Combine(dir, "_lanvitor_fah_preview.html");
            MinoFen.HtmlFile.Write(path, html);

            // Shell execution is needed to open a document path rather than an executable.
            var inf = new ProcessStartInfo(path) { UseShellExecute = true };
            try
            {
                Process.Start(inf);
            }
            catch (Exception ex)
            {
                // A launch failure is shown in a dialog instead of being thrown.
                MessageDialogs.ReportErrorsWithIgnore("Failed to open", null, new[] { ex.Message });
            }
        }
    }
}
