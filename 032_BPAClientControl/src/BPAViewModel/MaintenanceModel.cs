/*
 * Runs the server's maintenance on a thread-pool task and reports progress through IsBusy and
 * Status, which the dialog binds to. CmdClose is disabled while IsBusy is true, so the dialog
 * cannot be closed mid-run. Status ends as either a completion message or the failure's message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The maintenance dialog's model: lists the server's maintenance steps and runs the
    /// maintenance when the dialog is shown; the dialog can be closed once it has finished.
    /// </summary>
    public class MaintenanceModel : INotifyPropertyChanged
    {
        private readonly IMaintenance _maintenance;
        private bool _isBusy;
        private string _status;

        public MaintenanceModel(IMaintenance maintenance)
        {
            _maintenance = maintenance;
            // Close stays disabled while IsBusy is true.
            CmdClose = new RelayCommand<object>(_ => Close?.Invoke(), _ => !IsBusy);
        }

        public Action Close { get; set; }

        public ICommand CmdClose { get; }

        public string DisplayName => "Maintenance";

        public IEnumerable<string> MaintenanceSteps => _maintenance.MaintenanceSteps;

        public bool IsBusy
        {
            get => _isBusy;
            private set { _isBusy = value; OnPropertyChanged(); }
        }

        public string Status
        {
            get => _status;
            private set { _status = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// async void: callers cannot await this. Every exception from the maintenance becomes
        /// Status text, and IsBusy is cleared in finally on both paths.
        /// </summary>
        public async void DoMaintenance()
        {
            IsBusy = true;
            Status = "Running maintenance...";
            try
            {
                // Run off the UI thread. The code after the await resumes on the caller's context,
                // so the property changes are raised where the view expects them.
                await System.Threading.Tasks.Task.Run(() => _maintenance.DoMaintenance());
                Status = "Maintenance completed.";
            }
            catch (Exception ex)
            {
                // The inner exception's message is shown when there is one.
                Status = (ex.InnerException ?? ex).Message;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
