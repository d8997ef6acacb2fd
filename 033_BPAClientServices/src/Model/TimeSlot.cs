using System.ComponentModel;

namespace BPAClientServices.Model
{
    /// <summary>
    /// One half-hour of the week in the server's time grid: whether tasks may run then
    /// (Selected) and whether it is a maintenance period. The grid's bricks bind
    /// <see cref="Runtime"/>, the flag of the grid mode the options currently show.
    /// </summary>
    public class TimeSlot : INotifyPropertyChanged
    {
        private readonly SystemOptionsModel _owner;
        private bool _selected;
        private bool _maintenance;

        public TimeSlot(SystemOptionsModel owner)
        {
            _owner = owner;
            // A mode switch changes which flag the brick shows.
            _owner.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SystemOptionsModel.Mode))
                    OnPropertyChanged(nameof(Runtime));
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                OnPropertyChanged(nameof(Selected));
                OnPropertyChanged(nameof(Runtime));
            }
        }

        public bool Maintenance
        {
            get => _maintenance;
            set
            {
                if (_maintenance == value)
                    return;
                _maintenance = value;
                OnPropertyChanged(nameof(Maintenance));
                OnPropertyChanged(nameof(Runtime));
            }
        }

        /// <summary>The run-time flag in run-time mode, the maintenance flag in maintenance mode.</summary>
        public bool Runtime
        {
            get => _owner.Mode == TimeGridMode.Maintenance ? Maintenance : Selected;
            set
            {
                if (_owner.Mode == TimeGridMode.Maintenance)
                    Maintenance = value;
                else
                    Selected = value;
            }
        }
    }
}
