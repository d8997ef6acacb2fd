/*
 * Exposes one import item's chosen action as three mutually exclusive boolean properties, reading
 * and writing the item's ImportAction directly. Setting any of them to true stores that action and
 * raises change notifications for all three.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices; using System.Windows.Controls;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    public class ObjectToReplace : INotifyPropertyChanged
    {
        /// <summary>
        /// The item is held by reference, so writes to ImportAction land on the caller's import
        /// header.
        /// </summary>
        private IImportItemHeader _importItem;

        public ObjectToReplace(IImportItemHeader importItem)
        {
            _importItem = importItem;
        }

        public string Name { get { return _importItem.Name; } }
        public ImportItemType ItemType { get { return _importItem.Type; } }
        public bool ForReplace
        { get { return _importItem.ImportAction == ImportItemUserSelection.isReplace; } 
          set
            {
                // False is ignored, so clearing an option never changes ImportAction; it changes
                // only when another option is set to true.
                if (value == false)
                    return;

                _importItem.ImportAction = ImportItemUserSelection.isReplace;

                // All three names are raised even when the action was already Replace, so bound
                // views also refresh the previously selected option.
                OnPropertyChanged(nameof(ForReplace));
                OnPropertyChanged(nameof(ForDoNothing));
                OnPropertyChanged(nameof(ForCreateNew));
            }
        }
        public bool ForDoNothing
        {
            get { return _importItem.ImportAction == ImportItemUserSelection.isDoNothing; }
            set
            {
                if (value == false)
                    return;

                _importItem.ImportAction = ImportItemUserSelection.isDoNothing;

                OnPropertyChanged(nameof(ForReplace));
                OnPropertyChanged(nameof(ForDoNothing));
                OnPropertyChanged(nameof(ForCreateNew));
            }
        }
        public bool ForCreateNew
        {
            get { return _importItem.ImportAction == ImportItemUserSelection.isCreateNew; }
            set
            {
                if (value == false)
                    return;

                _importItem.ImportAction = ImportItemUserSelection.isCreateNew;

                OnPropertyChanged(nameof(ForReplace));
                OnPropertyChanged(nameof(ForDoNothing));
                OnPropertyChanged(nameof(ForCreateNew));
            }
        }

        /// <summary>
        /// Defaults to an empty name, but every call in this class passes a name explicitly with
        /// nameof.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
