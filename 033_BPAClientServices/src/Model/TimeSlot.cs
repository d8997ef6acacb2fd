using System.ComponentModel;

namespace BPAClientServices.Model
{
    /// <summary>
    /// One half-hour of the week in the server's time grid: whether tasks may run then
    /// (Selected) and whether it is a maintenance period.
    /// </summary>
    public class TimeSlot : INotifyPropertyChanged
    {
        private bool _selected;
        private bool _maintenance;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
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
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Maintenance)));
            }
        }
    }
}
