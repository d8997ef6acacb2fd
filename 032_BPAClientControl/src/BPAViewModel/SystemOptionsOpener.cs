/*
 * Opens the system options window over the session's options and gives its model one delegate for
 * each dialog or action it may need. Each delegate opens a modal child window owned by the options
 * window, or a file dialog, and turns the user's choice into a return value or null. The run-time
 * and maintenance grids are handed out as one flag per slot and written back as 0/1 arrays. Save
 * reports failures itself and returns false. After the window closes, its DataContext is cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using BPAClientControl.BPAView.Templates.DialogDataTemplates;
using BPAClientControl.Services;
using BPAClientServices;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Helpers;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using Forms = System.Windows.Forms;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// Opens the system options dialog over the server's options: its model gets the dialogs it
    /// asks for (SMTP server, national holiday add/edit/import, Windows user, script file), the
    /// run-time and maintenance grids (one value per half hour of the week), and saving through
    /// the server options.
    /// </summary>
    public static class SystemOptionsOpener
    {
        /// <summary>
        /// options and grids are read once and captured by the delegates, so every read and write
        /// during the dialog uses the same objects.
        /// </summary>
        public static void Show(IBpaSession session, Window owner, IWindowsUserOperations windowsUserOperations, IBpaMessageBoxWrapper messageBoxWrapper)
        {
            var options = session.Options;
            var window = new SystemOptions { Owner = owner, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            var grids = options.RunTimeAndMaintSettings;
            // The arguments are positional, so their order must match the model's constructor
            // parameters exactly.
            var model = new SystemOptionsModel(
                session,
                options,
                () => Save(options),
                () => window.Close(),
                smtp => ShowSmtp(smtp, window),
                (holiday, all) => EditHoliday(holiday, window),
                (holiday, all) => EditHoliday(holiday, window),
                () => ImportHolidays(window),
                ADSObjectPicker.GetWinUser,
                BrowseScript,
                () => Slots(grids.RuntimeData),
                () => Slots(grids.MaintenanceData),
                slots => grids.RuntimeData.RgbAllowedTimeSlice = ToSlice(slots),
                slots => grids.MaintenanceData.RgbAllowedTimeSlice = ToSlice(slots),
                () => BpaMessageBox.ShowQuestion(owner?.Title, "A national holiday already exists on this date. Do you want to replace it?", MessageBoxButton.YesNo, window) == MessageBoxResult.Yes,
                windowsUserOperations,
                messageBoxWrapper);
            window.DataContext = model;
            window.ShowDialog();
            // Cleared after the modal window returns, so the closed window no longer holds the
            // model.
            window.DataContext = null;
        }

        /// <summary>The grid as one flag per slot (a slot is allowed when its value is not 0).</summary>
        public static IEnumerable<bool> Slots(ITimeGrid grid)
        {
            // Any non-zero value counts as allowed, e.g. values 0, 1 and 255 give false, true and
            // true.
            return grid.RgbAllowedTimeSlice.Select(v => v != 0);
        }

        public static int[] ToSlice(IEnumerable<bool> slots)
        {
            // Allowed slots are written back as 1, so a slot read as 255 comes back as 1 when the
            // user saves.
            return slots.Select(s => s ? 1 : 0).ToArray();
        }

        /// <summary>
        /// Returns false after showing the warning, so the model can tell a failed save from a good
        /// one.
        /// </summary>
        private static bool Save(IServerOptions options)
        {
            try
            {
                options.Save();
                return true;
            }
            catch (Exception ex)
            {
                BpaMessageBox.ShowWarning(Application.Current?.MainWindow?.Title, (ex.InnerException ?? ex).Message);
                return false;
            }
        }

        private static bool ShowSmtp(SystemOptionsSmtpModel smtp, Window owner)
        {
            var window = new SmtpServerConfiguration { Owner = owner, DataContext = smtp, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            // Stays false unless OnOk runs before the window closes, so closing it any other way
            // counts as not accepted.
            bool accepted = false;
            smtp.OnOk = () => accepted = true;
            smtp.OnClose = () => window.Close();
            smtp.OnTestSuccess = () => BpaMessageBox.Show(owner.Title, "The test message was sent.");
            smtp.OnTestError = ex => BpaMessageBox.ShowWarning(owner.Title, (ex.InnerException ?? ex).Message);
            window.ShowDialog();
            return accepted;
        }

        private static bool EditHoliday(SystemNationalHoliday holiday, Window owner)
        {
            var window = new NationalHolidaysAdd { Owner = owner, DataContext = holiday, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            // ShowDialog returns bool?, and both null and false count as not saved.
            return window.ShowDialog() == true;
        }

        /// <summary>Reads a holidays file and lets the user pick its groups; null when cancelled.</summary>
        private static IEnumerable<SystemNationalHoliday> ImportHolidays(Window owner)
        {
            var dialog = new Forms.OpenFileDialog { Title = "Import", Filter = "Holiday Files (*.hol)|*.hol|All Files (*.*)|*.*" };
            if (dialog.ShowDialog() != Forms.DialogResult.OK)
                return null;
            List<SystemNationalHoliday> holidays;
            // The file is read fully by ToList inside the using block, so it is closed before the
            // import window opens.
            using (var reader = new StreamReader(dialog.FileName))
                holidays = new HolidaysReader().Read(reader).ToList();
            // Stays null unless ImportCallback is called; OnOk and OnClose only close the window.
            IEnumerable<SystemNationalHoliday> result = null;
            var window = new NationalHolidaysImport { Owner = owner, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            var model = new NationalHolidaysImportModel { Holidays = holidays };
            model.ImportCallback = selected => result = selected;
            model.OnClose = () => window.Close();
            model.OnOk = () => window.Close();
            window.DataContext = model;
            window.ShowDialog();
            return result;
        }

        private static string BrowseScript()
        {
            var dialog = new Forms.OpenFileDialog { Title = "Open", Filter = "All Files (*.*)|*.*" };
            // Null when the file dialog is cancelled.
            return dialog.ShowDialog() == Forms.DialogResult.OK ? dialog.FileName : null;
        }
    }
}
