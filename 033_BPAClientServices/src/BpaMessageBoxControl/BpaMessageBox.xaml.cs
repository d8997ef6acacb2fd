/*
 * Shows a custom modal message box whose title, message, description, icon and buttons live in a
 * BpaMessageBoxModel that serves as the window's data context. All of the static Show,
 * ShowInformation, ShowQuestion, ShowWarning and ShowError overloads fix an icon and some defaults
 * and then call ShowWindow. ShowWindow builds the dialog, gives the model a close callback,
 * records the default result, optionally sets the owner and blocks in ShowDialog. On load the
 * window centers itself on the primary screen when it has no owner and focuses the button that
 * matches DefaultResult. The answer is read from the model after the window has closed.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BPAClientServices.BpaMessageBoxControl
{
    public partial class BpaMessageBox
    {
        public BpaMessageBox()
        {
            // Builds an empty model and binds it, so Model and Result are never null on an
            // instance made this way.
            _dataContext = new BpaMessageBoxModel();
            DataContext = _dataContext;
        }

        /// <summary>
        /// Puts every display value into one model before it becomes the DataContext, so bindings
        /// see the complete state on their first evaluation.
        /// </summary>
        public BpaMessageBox(string title, string message, string description, MessageBoxImage icon, MessageBoxButton buttons)
        {
            InitializeComponent();

            _dataContext = new BpaMessageBoxModel
            {
                WindowTitle = title,
                Message = message,
                Description = description,
                Icon = icon,
                Buttons = buttons
            };

            DataContext = _dataContext;
        }

        /// <summary>
        /// Holding the model in a field keeps Model and Result usable after Window_Closed has
        /// cleared DataContext.
        /// </summary>
        private readonly BpaMessageBoxModel _dataContext;

        public BpaMessageBoxModel Model
        {
            get { return _dataContext; }
        }

        /// <summary>
        /// Forwards to the model, so whatever sets Model.Result decides the value ShowWindow
        /// returns.
        /// </summary>
        public MessageBoxResult Result
        {
            get { return Model.Result; }
            set { Model.Result = value; }
        }

        /// <summary>
        /// Only ShowWindow sets this, before ShowDialog, so the value is in place when
        /// Window_Loaded reads it.
        /// </summary>
        public MessageBoxResult DefaultResult { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Owner == null)     //Zentriert das fenster nur, wenn es keinen Owner hat
            {
                double fWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
                double fHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
                // ActualWidth and ActualHeight are only measured once the window has loaded, which
                // is why centering happens here. Example: a 1920x1080 screen and a 400x200 window
                // give Left = 960 - 200 = 760 and Top = 540 - 100 = 440.
                Left = fWidth / 2 - ActualWidth / 2;
                Top = fHeight / 2 - ActualHeight / 2;
            }

            // OK and Yes map to ConfirmButton, No to DeclineButton and Cancel to CancelButton.
            // None, or any other value, also falls back to ConfirmButton.
            switch (DefaultResult)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    Keyboard.Focus(ConfirmButton);
                    break;
                case MessageBoxResult.No:
                    Keyboard.Focus(DeclineButton);
                    break;
                case MessageBoxResult.Cancel:
                    Keyboard.Focus(CancelButton);
                    break;
                default:
                    Keyboard.Focus(ConfirmButton);
                    break;
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held down, so checking ChangedButton first
            // keeps other buttons from starting a drag. Clicks outside Titlebar do nothing here.
            if (Titlebar.IsMouseOver && e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// The description can only be set through this method, because every convenience overload
        /// passes string.Empty.
        /// </summary>
        public static MessageBoxResult ShowWindow(string title, string message, string description, MessageBoxButton buttons, MessageBoxImage icon, MessageBoxResult defaultResult, Action<Window> setOwnerCb = null)
        {
            var dialog = new BpaMessageBox(title, message, description, icon, buttons);
            // Gives the model a way to close the window without holding a reference to it.
            dialog.Model.Close = () => dialog.Close();
            dialog.DefaultResult = defaultResult;

            // Must run before ShowDialog, because that call blocks until the window closes. When
            // it is null, Owner stays null and Window_Loaded centers on the primary screen.
            setOwnerCb?.Invoke(dialog);

            // CenterOwner has no effect without an owner, which is why Window_Loaded also centers
            // the window by hand.
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
            
            // Valid after Window_Closed has cleared DataContext, because Result reads the model
            // through the field.
            return dialog.Result;
        }

        public static MessageBoxResult Show(string title, string message, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.OK, Window owner = null)
        {
            // The lambda assigns owner even when it is null, which leaves the window unowned.
            return ShowWindow(title, message, string.Empty, buttons, icon, defaultResult, w => w.Owner = owner);
        }

        public static MessageBoxResult Show(string title, string message, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, icon, MessageBoxResult.OK, w => w.Owner = owner);
        }

        public static MessageBoxResult Show(string title, string message, MessageBoxButton buttons, MessageBoxImage icon)
        {
            return ShowWindow(title, message, string.Empty, buttons, icon, MessageBoxResult.OK);
        }

        public static MessageBoxResult Show(string title, string message, MessageBoxButton buttons)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.None, MessageBoxResult.OK);
        }

        /// <summary>
        /// Two-argument calls bind here, because C# prefers an overload that needs no default
        /// parameter values.
        /// </summary>
        public static MessageBoxResult Show(string title, string message)
        {
            return ShowWindow(title, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
        }

        public static MessageBoxResult ShowInformation(string title, string message, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.OK,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Information, defaultResult, w => w.Owner = owner);
        }

        /// <summary>
        /// Same as the overload above but with defaultResult fixed to OK, so calls that pass an
        /// owner without a default result land here.
        /// </summary>
        public static MessageBoxResult ShowInformation(string title, string message, MessageBoxButton buttons,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Information, MessageBoxResult.OK, w => w.Owner = owner);
        }

        public static MessageBoxResult ShowInformation(string title, string message)
        {
            return ShowWindow(title, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
        }

        public static MessageBoxResult ShowQuestion(string title, string message, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.OK,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Question, defaultResult, w => w.Owner = owner);
        }

        /// <summary>
        /// Calls that pass exactly three arguments bind to the overload below, because it needs no
        /// defaults, so this one applies only when an owner is given or buttons are omitted.
        /// </summary>
        public static MessageBoxResult ShowQuestion(string title, string message, MessageBoxButton buttons = MessageBoxButton.OK,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Question, MessageBoxResult.OK, w => w.Owner = owner);
        }

        public static MessageBoxResult ShowQuestion(string title, string message, MessageBoxButton buttons)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Question, MessageBoxResult.OK);
        }

        public static MessageBoxResult ShowWarning(string title, string message, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.OK,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Warning, defaultResult, w => w.Owner = owner);
        }

        /// <summary>
        /// Like the other owner overloads, this fixes OK as the default result, so keyboard focus
        /// starts on ConfirmButton.
        /// </summary>
        public static MessageBoxResult ShowWarning(string title, string message, MessageBoxButton buttons,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Warning, MessageBoxResult.OK, w => w.Owner = owner);
        }

        public static MessageBoxResult ShowWarning(string title, string message, MessageBoxButton buttons)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Warning, MessageBoxResult.OK);
        }

        public static MessageBoxResult ShowWarning(string title, string message)
        {
            return ShowWindow(title, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
        }

        /// <summary>
        /// Error variant, with defaultResult choosing which button Window_Loaded focuses.
        /// </summary>
        public static MessageBoxResult ShowError(string title, string message, MessageBoxButton buttons, MessageBoxResult defaultResult = MessageBoxResult.OK,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Error, defaultResult, w => w.Owner = owner);
        }

        public static MessageBoxResult ShowError(string title, string message, MessageBoxButton buttons,
            Window owner = null)
        {
            return ShowWindow(title, message, string.Empty, buttons, MessageBoxImage.Error, MessageBoxResult.OK, w => w.Owner = owner);
        }

        public static MessageBoxResult ShowError(string title, string message)
        {
            return ShowWindow(title, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
        }

        /// <summary>
        /// Clearing the DataContext detaches the bindings from the model after closing, while the
        /// field still holds the model for ShowWindow to read.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            DataContext = null;
        }
    }
}
