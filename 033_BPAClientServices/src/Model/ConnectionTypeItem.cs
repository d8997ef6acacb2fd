/*
 * An exported connection type with its two class IDs and an icon.
 */
using System;
using System.Drawing;

namespace BPAClientServices.Model
{
    public class ConnectionTypeItem : ExportedItem
    {
        private object _icon;
        public ConnectionTypeItem(ExportContext context) : base(context)
        {
        }

        public Guid GlobalCLSID { get; set; }

        public Guid ConfigCLSID { get; set; }

        public object Icon
        {
            get => _icon;
            // A System.Drawing.Icon is stored as the result of ToImageSource instead. Any other
            // value is kept as given, and IconPresent only checks it for null.
            set
            {
                _icon = value;
                if (_icon is Icon icon)
                {
                    _icon = icon.ToImageSource();
                }
            }
        }

        public bool IconPresent => Icon != null;
    }
}
