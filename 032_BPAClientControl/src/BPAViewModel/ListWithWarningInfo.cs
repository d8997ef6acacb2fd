/*
 * A generic list that also carries an error state and raises change notifications for HasErrors
 * and Error when the error flag changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BPAClientServices.Interfaces;

namespace BPAClientControl.BPAViewModel
{
    public class ListWithWarningInfo<T> :List<T>, INotifyPropertyChanged, IWarningInformation
    {
        public ListWithWarningInfo()
        {
        }
        private bool _isFaulted;

        public Exception Error { get; set; }

        public bool HasErrors
        {
            get => _isFaulted;
            set
            {
                // Notifies only on a real change. Setting Error alone raises nothing, so assign
                // Error before HasErrors if listeners should see the new exception.
                if (_isFaulted != value)
                {
                    _isFaulted = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasErrors)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Error)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
