using System;

namespace BPAClientServices.Model
{
    /// <summary>
    /// An in-place rename: the text entered, and Cancel to keep the old text.
    /// </summary>
    public class TextChangeEventArgs : EventArgs
    {
        public TextChangeEventArgs(string oldValue, string newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; }

        public string NewValue { get; }

        public bool Cancel { get; set; }
    }
}
