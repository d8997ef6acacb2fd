/*
 * Builds commands for view models: typed relay commands and plain ICommands that pair an execute
 * action with a can-execute check, plus variants tied to a container, a modal flag, or a title and
 * content text for yes/no, OK/cancel and confirmation choices.
 */
namespace BPAClientServices.Interfaces
{
	using System;
	using System.Windows.Input;

	using FennoRen.Bpa.BpaApi;
	using FennoRen.Bpa.BpaApi.CoreInfrastructure;
	using BPAClientServices.Model;
	using BPAClientServices.ViewModelBase.Commands;
	using System.Windows;
  using System.Security;

	/// <summary>
	/// command factory
	/// </summary>
	public interface IRelayCommandFactory
	{
		RelayCommand<T> CreateCommand<T>(Action<T> execute, Predicate<T> canExec, ISystemContainerItem container);
		ICommand CreateCommand(Action execute, Func<bool> canExec, ISystemItem itemCtx);
		RelayCommand<T> CreateConfigurationCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal, ISystemContainerItem container);
		RelayCommand<T> CreateDisplayWindowCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal, ISystemContainerItem container);
		/// <summary>
		/// content is a function of the command parameter, so the text can differ for each
		/// invocation.
		/// </summary>
		ICommand CreateYesNoCommand<T>(Action<T> yesAction, Action<T> noAction, Predicate<T> canExec, string title, Func<T, string> content);
		ICommand CreateOkCancelCommand<T>(Action<T> yesAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content);
		ICommand CreateYesNoCancelCommand<T>(Action<T> yesAction, Action<T> noAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content);
    ICommand CreateConfirmationCommand<T>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, bool yesNo);
    /// <summary>
    /// canExec2 maps the first parameter to a T2 value, and content2 builds the second text from
    /// that value under title2.
    /// </summary>
    ICommand CreateConfirmationCommand<T, T2>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, Func<T, T2> canExec2, string title2, Func<T2, string> content2);
	}
}
