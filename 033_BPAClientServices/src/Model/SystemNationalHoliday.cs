/*
 * Holds one holiday's date, name and description and raises PropertyChanged on each actual change,
 * so bound views refresh. Each setter returns early when the new value equals the current one, so
 * no notification is raised for unchanged values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BPAClientServices.Model
{
    public class SystemNationalHoliday : INotifyPropertyChanged
    {
        public DateTime Date
        {
            get { return _date; }
            set
            {
                if (_date == value)
                {
                    return;
                }

                _date = value;
                OnPropertyChanged(nameof(Date));
                // DisplayDate has no setter and is derived from Date, so its change must be raised
                // here as well.
                OnPropertyChanged(nameof(DisplayDate));
            }
        }

        public string DisplayDate
        {
            // The text uses the current culture's short date pattern, so it differs between
            // machines.
            get { return (Date.ToShortDateString()); }
        }


        /// <summary>
        /// A new holiday starts at the current local date and time, time of day included.
        /// </summary>
        private DateTime _date = DateTime.Now;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Name and Description start empty rather than null.
        /// </summary>
        private string _name = string.Empty;

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }

                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string _description = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass names explicitly, and a call without an argument would use the calling
        /// member's name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
