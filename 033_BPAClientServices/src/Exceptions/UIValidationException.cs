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

        public UIValidationException(string message, string title) : this(message, title, MessageBoxImage.Warning)
        {
        }

        public UIValidationException(string message, string title, MessageBoxImage iconType) : base(message)
        {
            Title = title;
            IconType = iconType;
        }

        public string Title { get; }

        public MessageBoxImage IconType { get; }
    }
}
