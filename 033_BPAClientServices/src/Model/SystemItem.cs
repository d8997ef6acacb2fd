/*
 * Holds the name, busy and changed flags shared by client view models, and announces each change
 * through the property-change events so bound views refresh. The setters of DisplayName, IsBusy
 * and HasChanged return early when the value is unchanged. DisplayName also raises a changing
 * notice first and afterwards a change for TitleDisplayName, which is computed from it. The
 * window-setting properties are fixed defaults that derived classes may override.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model
{
    /// <summary>
    /// Base of every client view model: a display name, change notification, busy state and the
    /// window settings the dialog template reads when it shows the item.
    /// </summary>
    public class SystemItem : ISystemItem, INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Backing field of DisplayName; SystemItemDisplayName still returns it when a derived
        /// class overrides DisplayName.
        /// </summary>
        private string _displayName;
        private bool _isBusy;
        private string _busyStage;
        private bool _hasChanged;

        public SystemItem(string displayName)
        {
            _displayName = displayName;
        }

        /// <summary>
        /// Leaves the name null, so ToString falls back to the type name until DisplayName is set.
        /// </summary>
        public SystemItem() : this(null)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no name is passed; the
        /// null-conditional call does nothing when no handler is subscribed.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        public virtual string DisplayName
        {
            get => _displayName;
            set
            {
                // An equal value returns before any event, so assigning the same name again raises
                // nothing.
                if (_displayName == value)
                    return;
                OnPropertyChanging(nameof(DisplayName));
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
                // TitleDisplayName has no setter and is read from DisplayName, so its change is
                // announced here for the bound title.
                OnPropertyChanged(nameof(TitleDisplayName));
            }
        }

        /// <summary>
        /// True while the item has not been saved to the server yet.
        /// </summary>
        public bool NewItem { get; set; }

        public virtual bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public virtual string BusyStage
        {
            get => _busyStage;
            set
            {
                // There is no equality check, so every assignment raises BusyStage, even with the
                // same text.
                _busyStage = value;
                OnPropertyChanged(nameof(BusyStage));
            }
        }

        public virtual bool HasChanged
        {
            get => _hasChanged;
            set
            {
                if (_hasChanged == value)
                    return;
                _hasChanged = value;
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        /// <summary>
        /// The name this item was given, whatever a derived class shows as DisplayName.
        /// </summary>
        protected string SystemItemDisplayName => _displayName;

        public virtual string TitleDisplayName => DisplayName;

        public virtual HorizontalAlignment TitleAlignment => HorizontalAlignment.Left;

        public virtual SizeToContent SizeToContent => SizeToContent.WidthAndHeight;

        public virtual WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

        public virtual ResizeMode ResizeMode => ResizeMode.NoResize;

        public override string ToString()
        {
            // When DisplayName is null this gives the type's full name from object.ToString.
            return DisplayName ?? base.ToString();
        }
    }
}
