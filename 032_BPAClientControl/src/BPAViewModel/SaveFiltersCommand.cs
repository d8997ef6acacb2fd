/*
 * Command that marks the event log filters as saved, for the task log or the global log. The scope
 * depends on whether the model was opened from a task. Afterwards it asks the model to refresh
 * IsFilterSaved. It can run only when the stored filter configuration for that scope is non-empty.
 * CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF re-checks this whenever it
 * re-queries commands.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BPAClientControl.BPAViewModel
{
    public class SaveFiltersCommand : ICommand
    {
        public SaveFiltersCommand(EventLogModel model)
        {
            _model = model;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            // The configuration is loaded again on every CanExecute query.
            var filtersConfig = _filtersDataSource.Load(_model.IsOpenedFromTask);
            var result = !string.IsNullOrEmpty(filtersConfig);

            return result;
        }

        public void Execute(object parameter)
        {
            if (_model.IsOpenedFromTask)
            {
                _filtersDataSource.SetTaskLogPersisted();
            }
            else
            {
                _filtersDataSource.SetGlobalLogPersisted();
            }

            _model.RefreshProperty("IsFilterSaved");
        }

        #region private

        private EventLogModel _model;

        private FiltersDataSource _filtersDataSource = new FiltersDataSource();

        #endregion
    }
}
