/*
 * Wraps MessageBox calls under one shared caption and returns the user's answer for the caller to
 * act on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElvoRia
{
    /// <summary>
    /// The designer's questions and error reports.
    /// </summary>
    public static class MessageDialogs
    {
        private const string Caption = "HTML Document Formatter";

        public static DialogResult RemoveNodeConfirmation()
        {
            return MessageBox.Show("Remove the selected node and its children?", Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult OverwriteConfirmation()
        {
            return MessageBox.Show("The template has changes. Replace it with the file?", Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>True unless the user answers No: closing the question leaves as well.</summary>
        public static bool ConfirmCancel()
        {
            return MessageBox.Show("Close without saving the changes?", Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No;
        }

        /// <summary>
        /// Lists the errors; Yes goes on regardless, No goes back.
        /// </summary>
        public static DialogResult ReportErrorsWithIgnore(string title, string message, params string[] errors)
        {
            // The cast picks the IEnumerable overload; passing the array uncast would call this
            // overload again.
            return ReportErrorsWithIgnore(title, message, (IEnumerable<string>)errors);
        }

        public static DialogResult ReportErrorsWithIgnore(string title, string message, IEnumerable<string> errors)
        {
            // The message comes first, then each error on its own line; null or empty entries are
            // dropped, and a null list adds nothing. Example: message Bad with errors "" and X
            // gives Bad, a line break, then X.
            var text = string.Join("\r\n", new[] { message }.Concat(errors ?? Enumerable.Empty<string>()).Where(e => !string.IsNullOrEmpty(e)));
            return MessageBox.Show(text + "\r\n\r\nContinue anyway?", title ?? Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }
    }
}
