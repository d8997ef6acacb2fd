using System;
using BPAClientServices.Interfaces;

namespace BPAClientServices.Model
{
    /// <summary>
    /// View model wrapping one object of the BPA API (shortcut, branch, formula, ...). An item
    /// built without an API object is new until it is saved.
    /// </summary>
    public class SystemApiItem : SystemItem, IAPIItem, IWarningInformation
    {
        protected object ApiItem;
        private bool _hasErrors;

        public SystemApiItem(string displayName, object apiItem) : base(displayName)
        {
            ApiItem = apiItem;
            NewItem = apiItem == null;
        }

        /// <summary>
        /// True while the wrapped object has not been saved yet.
        /// </summary>
        public bool IsNew => NewItem;

        public virtual object APIItem
        {
            get => ApiItem;
            set
            {
                if (ApiItem == value)
                    return;
                ApiItem = value;
                OnPropertyChanged(nameof(APIItem));
            }
        }

        public virtual EntryID APIID => new EntryID((ApiItem as FennoRen.Bpa.BpaApi.IEntry)?.EntryId);

        public Exception Error { get; set; }

        public bool HasErrors
        {
            get => _hasErrors;
            set
            {
                if (_hasErrors == value)
                    return;
                _hasErrors = value;
                OnPropertyChanged(nameof(HasErrors));
                OnPropertyChanged(nameof(Error));
            }
        }
    }
}
