/*
 * Builds the relay command objects used across the client and passes each one the same
 * ITaskProcessor injected at construction. In this host that processor is the TaskProc over App's
 * shared queue. App installs a container-resolved instance as RelayCmdFactory.ExtFactory. Each
 * method only chooses the command class and forwards its arguments, so behaviour lives in those
 * classes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BPAClientControl.BPAView.Templates;
using BPAClientControl.Services.Commands;
using BPAClientServices.Interfaces;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientHost.Services.Commands
{
  public class RelayCmdFactory : IRelayCommandFactory
  {
    private readonly ITaskProcessor _apiBus;

    public RelayCmdFactory(ITaskProcessor bus)
    {
      _apiBus = bus;
    }

    public RelayCommand<T> CreateCommand<T>(Action<T> execute, Predicate<T> canExec, ISystemContainerItem container)
    {
      return new RelayCommandExcAsync<T>(execute, canExec, _apiBus, container);
    }

    public ICommand CreateCommand(Action execute, Func<bool> canExec, ISystemItem itemCtx)
    {
      return new RelayCommandExcParameterless(execute, canExec, _apiBus, itemCtx);
    }

    /// <summary>
    /// With no template given, DialogTemplate is used as the window template; the overload below
    /// lets callers pick any Window type with a parameterless constructor.
    /// </summary>
    public RelayCommand<T> CreateConfigurationCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal,
      ISystemContainerItem container)
    {
      return new RelayConfigureCommand<T, DialogTemplate>(execute, canExec, _apiBus, modal, container);
    }

    /// <summary>
    /// Unlike the overload above, execute here must return an ISystemItem rather than any object.
    /// </summary>
    public RelayCommand<T> CreateConfigurationCommand<T, TTemplate>(Func<T, ISystemItem> execute, Predicate<T> canExec, bool modal, 
      ISystemContainerItem container) where TTemplate : Window, new()
    {
      return new RelayConfigureCommand<T, TTemplate>(execute, canExec, _apiBus, modal, container);
    }

    public RelayCommand<T> CreateDisplayWindowCommand<T>(Func<T, object> execute, Predicate<T> canExec, bool modal,
      ISystemContainerItem container)
    {
      return new RelayDisplayWindowCommand<T, DialogTemplate>(execute, canExec, _apiBus, modal, container);
    }

    /// <summary>
    /// The dialog-style commands from here on receive null where the other commands receive a
    /// container or item context, and they take a title plus a content function that is given the
    /// command parameter.
    /// </summary>
    public ICommand CreateYesNoCommand<T>(Action<T> yesAction, Action<T> noAction, Predicate<T> canExec, string title, Func<T, string> content)
    {
      return new RelayYesNoCommand<T>(yesAction, noAction, canExec, _apiBus, null, title, content);
    }

    public ICommand CreateOkCancelCommand<T>(Action<T> yesAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content)
    {
      return new RelayOkCancelCommand<T>(yesAction, cancelAction, canExec, _apiBus, null, title, content);
    }

    public ICommand CreateYesNoCancelCommand<T>(Action<T> yesAction, Action<T> noAction, Action<T> cancelAction, Predicate<T> canExec, string title, Func<T, string> content)
    {
      return new RelayYesNoCancelCommand<T>(yesAction, noAction, cancelAction, canExec, _apiBus, null, title, content);
    }

    public ICommand CreateConfirmationCommand<T>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, bool yesNo = false)
    {
      return new RelayConfirmCommand<T>(execute, canExec, _apiBus, null, title, content, yesNo);
    }

    /// <summary>
    /// Adds a second title and content, with canExec2 mapping the parameter to the T2 value that
    /// content2 receives.
    /// </summary>
    public ICommand CreateConfirmationCommand<T, T2>(Action<T> execute, Predicate<T> canExec, string title, Func<T, string> content, Func<T, T2> canExec2, string title2, Func<T2, string> content2)
    {
      return new RelayConfirmCommandEx<T, T2>(execute, canExec, _apiBus, null, title, content, canExec2, title2, content2);
    }
  }
}
