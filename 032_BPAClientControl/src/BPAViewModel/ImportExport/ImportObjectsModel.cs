/*
 * Imports an export file and shows the extractor's progress in windows that bind to this model's
 * Minimum, Maximum and Position. Import(path) attaches local handlers to the extractor's events
 * for range, step, hide, replace confirmation and completion. It then opens a non-modal progress
 * window and calls the extractor. The finally block removes every handler on both success and
 * failure, so each import leaves the extractor as it found it. A failure closes the progress
 * window and shows the innermost useful message instead of the completion dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using BPAClientControl.BPAView.Templates.DialogDataTemplates;
using BPAClientServices.BpaMessageBoxControl;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;
using Forms = System.Windows.Forms;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    /// <summary>
    /// Import of an export file into a folder (or of global objects when there is no folder):
    /// asks for the file, shows the progress window while the extractor imports, asks which
    /// existing objects to replace, and tells when it has finished.
    /// </summary>
    public class ImportObjectsModel : INotifyPropertyChanged
    {
        private readonly IImportedItemsValueExtractor _extractor;
        private readonly IRegularFolder _folder;
        private int _minimum;
        /// <summary>
        /// The bar starts at 0..100 until the extractor reports its own range.
        /// </summary>
        private int _maximum = 100;
        private int _position;

        public ImportObjectsModel(IImportedItemsValueExtractor extractor, IRegularFolder folder)
        {
            _extractor = extractor;
            _folder = folder;
        }

        public event EventHandler ImportFinished;

        public string DisplayName => "Import";

        public int Minimum { get => _minimum; private set { _minimum = value; OnPropertyChanged(); } }
        public int Maximum { get => _maximum; private set { _maximum = value; OnPropertyChanged(); } }
        public int Position { get => _position; private set { _position = value; OnPropertyChanged(); } }

        /// <summary>The file dialog's filter for the kind of file asked for.</summary>
        public static string GetFilter(ImportFileFilters filter)
        {
            // ExportFiles, which the parameterless Import asks for, has no case of its own and so
            // gets the default filter, as does any other unlisted value.
            switch (filter)
            {
                case ImportFileFilters.TaskExportFiles:
                    return "Task Export Files (*.tks)|*.tks";
                case ImportFileFilters.ConnectionFiles:
                    return "Connection Files (*.xml)|*.xml";
                case ImportFileFilters.AllFiles:
                    return "All Files (*.*)|*.*";
                default:
                    return "Export Files (*.tks, *.tkss)|*.tks;*.tkss|All Files (*.*)|*.*";
            }
        }

        public void Import()
        {
            var dialog = new Forms.OpenFileDialog { Title = "Import", Filter = GetFilter(ImportFileFilters.ExportFiles) };
            // A cancelled file dialog ends the import without touching the extractor.
            if (dialog.ShowDialog() != Forms.DialogResult.OK)
                return;
            Import(dialog.FileName);
        }

        public void Import(string path)
        {
            // Owner is null when there is no running Application, and the window is then shown
            // unowned.
            var progress = new ImportProgressDialog { DataContext = this, Owner = Application.Current?.MainWindow };
            // Setting a range also moves Position back to its minimum, e.g. a range of (0, 250)
            // leaves the bar empty on a scale of 250.
            BPAClientServices.ViewModelBase.Services.SetRangeHandler setRange = (min, max) => { Minimum = min; Maximum = max; Position = min; };
            // Each step is added to the current position, e.g. 40 plus a step of 10 gives 50.
            BPAClientServices.ViewModelBase.Services.StepItHandler stepIt = step => Position += step;
            Action hide = () => progress.Hide();
            ConfirmObjectReplaceHandler confirm = ConfirmReplace;
            // The extractor's completion is raised again with this model as sender, so listeners
            // need not know the extractor.
            EventHandler finished = (s, e) => ImportFinished?.Invoke(this, e);
            _extractor.OnSetRange += setRange;
            _extractor.OnStepIt += stepIt;
            _extractor.OnHide += hide;
            _extractor.OnItemMappingHandler += confirm;
            _extractor.ImportFinished += finished;
            try
            {
                // Show is non-modal, so execution goes on to the extractor call while the window
                // stays visible.
                progress.Show();
                _extractor.Import(path, _folder);
                // The completion dialog is reached only when the extractor call returned without
                // throwing.
                progress.Close();
                var completed = new ImportCompleted { DataContext = this, Owner = Application.Current?.MainWindow };
                completed.ShowDialog();
            }
            catch (Exception ex)
            {
                progress.Close();
                // The inner exception's message is preferred, and the title falls back to an empty
                // string when there is no main window.
                BpaMessageBox.ShowWarning(Application.Current?.MainWindow?.Title ?? "", (ex.InnerException ?? ex).Message, MessageBoxButton.OK);
            }
            finally
            {
                // Removed in finally so a later import on the same extractor does not run these
                // handlers a second time against closed windows.
                _extractor.OnSetRange -= setRange;
                _extractor.OnStepIt -= stepIt;
                _extractor.OnHide -= hide;
                _extractor.OnItemMappingHandler -= confirm;
                _extractor.ImportFinished -= finished;
            }
        }

        /// <summary>
        /// The extractor calls this through the ref flag, which tells it whether to stop. ok stays
        /// false unless the model's Close reports acceptance, so closing the window any other way
        /// cancels the import.
        /// </summary>
        private static void ConfirmReplace(string folder, IEnumerable<ObjectToReplace> entries, ref bool cancelImport)
        {
            var window = new BPAView.Templates.DialogDataTemplates.ConfirmObjectReplace { Owner = Application.Current?.MainWindow };
            bool ok = false;
            var model = new BPAClientServices.Model.ConfirmObjectReplace(entries, folder);
            // The choice is recorded before the window closes, because ShowDialog only returns
            // after the close.
            model.Close = accepted => { ok = accepted; window.Close(); };
            window.DataContext = model;
            window.ShowDialog();
            cancelImport = !ok;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
