/*
 * Keeps an observable list of status entries and tracks one of them as the current task. The
 * current task follows the first item whenever it is unset or its own entry leaves the list. Each
 * overridden mutator calls the base implementation first, then UpdateCurrentItem reselects index
 * 0, so CurrentTask never keeps pointing at a removed or replaced entry.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using BPAClientServices.Model;

namespace BPAClientServices
{
    public class ActiveTasksList : ObservableCollection<IServerStatusMonitorStatusInfo>
    {
        private IServerStatusMonitorStatusInfo currentTask;
        public IServerStatusMonitorStatusInfo CurrentTask
        {
            get
            {
                return currentTask;
            }
            set
            {
                // Comparing by reference means PropertyChanged is raised only when a different
                // object, or null, becomes current.
                if (currentTask == value)
                {
                    return;
                }
                currentTask = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentTask)));
            }
        }

        protected override void InsertItem(int index, IServerStatusMonitorStatusInfo item)
        {
            base.InsertItem(index, item);
            if (CurrentTask == null)
            {
                UpdateCurrentItem();
            }
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, because afterwards the index refers to a
            // different entry or is out of range.
            var toRemove = this[index];
            base.RemoveItem(index);
            if (CurrentTask == null || toRemove == CurrentTask)
            {
                UpdateCurrentItem();
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            UpdateCurrentItem();
        }

        protected override void SetItem(int index, IServerStatusMonitorStatusInfo item)
        {
            var replaced = this[index];
            base.SetItem(index, item);
            if (CurrentTask == null || replaced == CurrentTask)
            {
                UpdateCurrentItem();
            }
        }

        private void UpdateCurrentItem()
        {
            // With [A, B] and A current, removing A makes B current; an empty list gives null.
            CurrentTask = Count > 0 ? this[0] : null;
        }
    }
}
