/*
 * Wraps the standard open and save dialogs for HTML, image and resource files and hands the chosen
 * paths or contents to callbacks. Read and write failures are caught and reported through
 * MessageDialogs, and nothing is passed on when that happens. If a dialog is cancelled, its
 * callback is never called.
 */
using DrasaFen;
using MinoFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElvoRia
{
	public static class FileDialogs
	{
		public static void OpenHtml(Action<HtmlFile> cb)
		{
			using (var ofd = new OpenFileDialog())
			{
				ofd.Title = "Open HTML File";
				ofd.Filter = "HTML files (*.html,*.htm)|*.html;*.htm";
				// The overwrite confirmation is asked only after a file has been picked; a No
				// answer ends the call without reading the file.
				if (ofd.ShowDialog() == DialogResult.OK
					&& MessageDialogs.OverwriteConfirmation() == DialogResult.Yes)
				{
					HtmlFile file;
					try
					{
						file = HtmlFile.Read(ofd.FileName);
					}
					catch (Exception ex)
					{
						MessageDialogs.ReportErrorsWithIgnore("Failed to open", null, ex.Message);
						return;
					}
					// The callback runs outside the try, so exceptions it throws are not reported
					// here.
					cb(file);
				}
			}
		}
		internal static void OpenImage(Action<string> cb)
		{
			using (var ofd = new OpenFileDialog())
			{
				ofd.Title = "Open Image File";
				ofd.Filter = "Image files (*.bmp,*.gif,*.png,*.jpg,*.jpeg,*.svg)|*.bmp;*.gif;*.png;*.jpg;*.jpeg;*.svg";
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					cb(ofd.FileName);
				}
			}
		}
		public static void SaveHtml(Func<string> cb)
		{
			using (var sfd = new SaveFileDialog())
			{
				sfd.Title = "Save HTML File";
				sfd.Filter = "HTML files (*.html,*.htm)|*.html;*.htm";
				if (sfd.ShowDialog() == DialogResult.OK)
				{
					try
					{
						// Calling cb inside the try means a failure while producing the content is
						// reported the same way as a write failure.
						HtmlFile.Write(sfd.FileName, cb());
					}
					catch (Exception ex)
					{
						MessageDialogs.ReportErrorsWithIgnore("Failed to save", null, ex.Message);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Built once when the class is first used.
		/// </summary>
		static readonly String ResourceFilter = BuildResourceFilter();
		static string BuildResourceFilter()
		{
			// With extensions ".a" and ".b", the filter becomes "Resource files
			// (*.a,*.b)|*.a;*.b".
			var globWildCards = FileExtension.AllowedAttachmentExtensions.Select(e => "*" + e).ToArray();
			return "Resource files (" + String.Join(",", globWildCards) + ")|" + String.Join(";", globWildCards);
		}

		internal static void OpenResources(Action<IEnumerable<string>> cb)
		{
			using (var ofd = new OpenFileDialog())
			{
				ofd.Title = "Open Resource Files";
				ofd.Filter = ResourceFilter;
				ofd.Multiselect = true;
				if (ofd.ShowDialog() != DialogResult.OK)
					return;
				// The dialog is still shown when cb is null; only the hand-off is skipped.
				if (cb == null)
					return;
				cb(ofd.FileNames);
			}
		}
	}
}
