/*
 * Shows event log entries in a paged grid, either for the whole system or for one task. Grid
 * filters go to the shared entries object through SetFilter, which reloads at once. Load sets the
 * task restriction, calls Init and binds Items to the entries' incremental source. Picking a row
 * enables a modal details dialog, whose model copies either the selected text or the whole
 * description to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using BPAClientControl.BPAView.Templates;
using BPAClientControl.BPAViewModel.Components;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;

namespace BPAClientControl.BPAViewModel
{
    /// <summary>
    /// The event log window's model (global, or one task's log when opened from a task). The
    /// grid's filters go to the shared entries object, which builds the query; Load runs it and
    /// hands the paged rows to the grid.
    /// </summary>
    public class EventLogModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared across every load: it keeps the filters from SetFilter and the task restriction,
        /// and each Load re-initialises it rather than creating a new one.
        /// </summary>
        private readonly IEventLogEntries _entries;
        private readonly ITask _task;
        private readonly FiltersDataSource _filtersDataSource = new FiltersDataSource();
        private EventLogEntry _selectedItem;
        private IncrementalList<EventLogEntry> _items;

        public EventLogModel(IEventLogEntries entries, ITask task)
        {
            _entries = entries;
            _task = task;
            CmdLoad = new RelayCommand<object>(_ => Load());
            // Enabled only while a row is selected; the dialog is built from whatever SelectedItem
            // holds when the command runs.
            CmdOpenEventLog = new RelayCommand<object>(_ => OpenSelectedEntry(), _ => SelectedItem != null);
            CmdSaveFilters = new SaveFiltersCommand(this);
        }

        public Window Window { get; set; }

        public string DisplayName => IsOpenedFromTask ? "Event Log - " + _task.Name : "Event Log";

        /// <summary>True when the log shows one task's entries only.</summary>
        public bool IsOpenedFromTask => _task != null;

        /// <summary>
        /// Reads no field of its own, so the view only sees a new value when something calls
        /// RefreshProperty with this name.
        /// </summary>
        public bool IsFilterSaved => IsOpenedFromTask ? _filtersDataSource.IsTaskPersisted() : _filtersDataSource.IsGlobalPersisted();

        public IncrementalList<EventLogEntry> Items
        {
            get => _items;
            private set { _items = value; OnPropertyChanged(); }
        }

        public EventLogEntry SelectedItem
        {
            get => _selectedItem;
            set { _selectedItem = value; OnPropertyChanged(); }
        }

        public ICommand CmdLoad { get; }
        public ICommand CmdOpenEventLog { get; }
        public ICommand CmdSaveFilters { get; }

        /// <summary>
        /// The filters are handed on first and the reload comes second, so the grid at once shows
        /// rows for the new filters.
        /// </summary>
        public void SetFilter(Dictionary<string, List<FilterPredicate>> filters)
        {
            _entries.SetFilter(filters);
            Load();
        }

        /// <summary>Runs the query (limited to the task's entries when opened from a task).</summary>
        public void Load()
        {
            // Assigned on every load: a global log writes null here, so no task guid left over
            // from an earlier load stays set.
            _entries.TaskLoggingGuid = IsOpenedFromTask ? _entries.GuidConverter(_task.EntryId.Id) : (Guid?)null;
            _entries.Init();
            // Going through the setter raises PropertyChanged, so the grid rebinds to the source
            // produced by Init.
            Items = _entries.IncrementalItemsSource;
        }

        private void OpenSelectedEntry()
        {
            var dialog = new DialogTemplate(true)
            {
                DataContext = new EventLogEntryModel(SelectedItem),
                Owner = Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Lets outside code report a change to a property without a setter, such as IsFilterSaved
        /// after filters were saved.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace BPAClientControl.BPAViewModel.Components
{
    /// <summary>One event log entry shown in its details dialog.</summary>
    public class EventLogEntryModel
    {
        public EventLogEntryModel(EventLogEntry entry)
        {
            Entry = entry;
        }

        public EventLogEntry Entry { get; }
        public string DisplayName => "Event Details";
        public string SelectedText { get; set; }

        /// <summary>
        /// A new command is built each time the property is read. Selected text wins; with nothing
        /// selected the full description is copied, and an empty string is used when the
        /// description is null.
        /// </summary>
        public ICommand CmdCopy => new RelayCommand<object>(_ => Clipboard.SetText(string.IsNullOrEmpty(SelectedText) ? Entry.Description ?? "" : SelectedText));
    }
}
