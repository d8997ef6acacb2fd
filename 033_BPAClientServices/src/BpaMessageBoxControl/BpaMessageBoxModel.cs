/*
 * Backs a custom message box. Callers set the title, texts, icon, button set and a Close callback,
 * then bind the four commands to the dialog's buttons. Each command writes a MessageBoxResult into
 * Result and invokes Close, so the host reads Result once the dialog is dismissed. The No and
 * Cancel button visibilities are recomputed from Buttons on every read.
 */
using BPAClientServices.ViewModelBase.Commands;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace BPAClientServices.BpaMessageBoxControl
{
	public class BpaMessageBoxModel
	{
		public BpaMessageBoxModel()
		{
			CmdCloseButtonAction	= CreateCommand(CommandClose);
			CmdConfirmButtonAction	= CreateCommand(CommandConfirm);
			CmdNoButtonAction		= CreateCommand(CommandNo);
			CmdCancelButtonAction	= CreateCommand(CommandCancel);
		}

		public string WindowTitle { get; set; }
		public string Message { get; set; }
		public string Description { get; set; }
		public MessageBoxImage Icon { get; set; }
		public MessageBoxButton Buttons { get; set; }

		public MessageBoxResult Result { get; set; }
		/// <summary>
		/// Supplied by the host to dismiss the dialog; when it is null, the commands only set
		/// Result.
		/// </summary>
		public Action Close { get; set; }

		/// <summary>
		/// For example, YesNoCancel shows both the No and Cancel buttons, while OK collapses both
		/// and leaves only the confirm button.
		/// </summary>
		public Visibility NoButtonVisibility
		{
			get
			{
				switch (Buttons)
				{
					case MessageBoxButton.YesNo:
					case MessageBoxButton.YesNoCancel:
						return Visibility.Visible;

					default:
						return Visibility.Collapsed;
				}
			}
		}

		public Visibility CancelButtonVisibility
		{
			get
			{
				switch (Buttons)
				{
					case MessageBoxButton.OKCancel:
					case MessageBoxButton.YesNoCancel:
						return Visibility.Visible;

					default:
						return Visibility.Collapsed;
				}
			}
		}



		public event PropertyChangedEventHandler PropertyChanged;

		public ICommand CmdCloseButtonAction { get; }
		public ICommand CmdConfirmButtonAction { get; set; }
		public ICommand CmdNoButtonAction { get; set; }
		public ICommand CmdCancelButtonAction { get; set; }

		/// <summary>
		/// The close button maps to the least committal answer for each button set: OK for an
		/// OK-only box, Cancel where a Cancel option exists, and No for YesNo.
		/// </summary>
		private void CommandClose()
		{
			//Note that the close button sometimes acts as Cancel. (MessageBox.Show can be closed by clicking the x in most situations and will return the cancel result)
			switch (Buttons)
			{
				case MessageBoxButton.OK:
					Result = MessageBoxResult.OK;
					break;

				case MessageBoxButton.OKCancel:
				case MessageBoxButton.YesNoCancel:
					Result = MessageBoxResult.Cancel;
					break;

				case MessageBoxButton.YesNo:
					Result = MessageBoxResult.No;
					break;
			}
			Close?.Invoke();
		}

		private void CommandConfirm()
		{
			Close?.Invoke();

			//Set Result
			switch (Buttons)
			{
				case MessageBoxButton.OK:
				case MessageBoxButton.OKCancel:
					Result = MessageBoxResult.OK;
					break;

				case MessageBoxButton.YesNo:
				case MessageBoxButton.YesNoCancel:
					Result = MessageBoxResult.Yes;
					break;
			}
		}

		/// <summary>
		/// Sets No regardless of Buttons; NoButtonVisibility shows this button only for the YesNo
		/// and YesNoCancel sets.
		/// </summary>
		private void CommandNo()
		{
			Result = MessageBoxResult.No;

			Close?.Invoke();
		}

		private void CommandCancel()
		{
			Result = MessageBoxResult.Cancel;

			Close?.Invoke();
		}

		/// <summary>
		/// The overloads layer down to RelayCommand&lt;object&gt;. A parameterless Action is
		/// wrapped to ignore the command parameter, and commands without a predicate can always
		/// execute.
		/// </summary>
		private static ICommand CreateCommand<T>(Action<T> cb, Predicate<T> canExecute) => new RelayCommand<T>(cb, canExecute);

		private static ICommand CreateCommand<T>(Action<T> cb) => new RelayCommand<T>(cb, _ => true);

		private static ICommand CreateCommand(Action cb, Func<bool> canExecute) => CreateCommand<object>(_ => cb(), _ => canExecute());

		private static ICommand CreateCommand(Action cb) => CreateCommand(cb, () => true);

		private void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
