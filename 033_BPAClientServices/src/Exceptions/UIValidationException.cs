using System;
using System.Windows;

namespace BPAClientServices.Exceptions
{
    /// <summary>
    /// A check of user input failed; the message is shown to the user as it stands.
    /// </summary>
    public class UIValidationException : Exception
    {
        public UIValidationException(string message) : this(message, null)
        {
        }

        public UIValidationException(string message, string caption) : this(message, caption, MessageBoxImage.Warning)
        {
        }

        public UIValidationException(string message, string caption, MessageBoxImage iconType) : base(message)
        {
            Caption = caption;
            IconType = iconType;
        }

        public string Caption { get; }

        public MessageBoxImage IconType { get; }
    }
}
