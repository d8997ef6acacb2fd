/*
 * Event argument types that carry a selection range or a dropped text value.
 */
using System;

namespace ElvoRia
{
    public class HtmlSelectionChangedEventArgs : EventArgs
    {
        public readonly int SelectionStart;
        public readonly int SelectionLength;

        public HtmlSelectionChangedEventArgs( int start, int length )
        {
            SelectionStart = start;
            SelectionLength = length;
        }
    }

    public class TextDropEventArgs : EventArgs
    {
        public string Value;
        /// <summary>
        /// Starts false, and a handler can set it to true.
        /// </summary>
        public bool Cancel;
        public TextDropEventArgs( string value )
        {
            Value = value;
        }
    }
}
