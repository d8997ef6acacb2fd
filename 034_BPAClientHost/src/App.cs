/*
 * Starts the WPF client. A static constructor prepares process-wide settings and a dedicated STA
 * thread that runs queued API tasks one at a time. OnStartup builds the Autofac container, shows
 * the login dialog, and replaces it with the main window once a session is obtained. OnExit
 * completes the queue so that thread can finish. The same BlockingCollection is handed to
 * TaskProc, so every task submitted through ITaskProcessor runs on that one thread in FIFO order.
 */
using System;
using System.Security.Policy;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Windows.Markup;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Syncfusion.Licensing;
using Autofac;
using BPAClientServices;
using BPAClientControl;
using BPAClientHost.BPAView;
using BPAClientHost.BPAViewModel;
using BPAClientHost.Services.Commands;
using FennoRen.Bpa.BpaApi;
using BPAClientServices.BpaMessageBoxControl;

using System.Windows.Threading;
using System.Collections.Generic;
using BPAClientServices.Interfaces;
using BPAClientServices.Wrappers;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace BPAClientHost
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    private const int E_CONNECTIONLOST = unchecked((int)0x8007274D);
    /// <summary>
    /// Shared by the worker thread below and TaskProc; it is static so it exists before any
    /// instance and before OnStartup registers it.
    /// </summary>
    private static readonly BlockingCollection<Task> ApiCallQueue;
    private IBpaSession _bpaSession = null;

    static App()
    {
      ApiCallQueue = new BlockingCollection<Task>();

      new BpaApi(); // Load all fennoren ahead to prevent side effects to the launch and login.
      ToolStubFlags.SetToolStubDirectCallsForCurrentThread();
      ToolStubFlags.SetToolStubUseExternalAssemblyResolver();

      // Registering Syncfusion licence key to use Syncfusion components.
      SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

      // sets the default / applicaiton wide culture info. There seems to be no other way of 
      // achieving this. Everyting in WPF depends on the language attribute being set correctly.
      FrameworkElement.LanguageProperty.OverrideMetadata(typeof (FrameworkElement),
        new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

      // This thread is the single consumer of ApiCallQueue, so tasks run strictly in submission
      // order and a slow task delays every later one.
      var backgroundTaskProcessor = new Thread(
        () =>
        {
          // IsCompleted becomes true only after CompleteAdding in OnExit and once the queue is
          // empty, so tasks still queued at shutdown are drained first.
          while (!ApiCallQueue.IsCompleted)
          {
            try
            {
              // Blocks until a task is queued; once adding is completed and the queue is empty it
              // throws InvalidOperationException, which is caught below to leave the loop.
              var t = ApiCallQueue.Take();
              // Runs the task on this thread; an exception from its delegate is stored in the task
              // rather than thrown, so the loop continues and the caller sees the fault through
              // the returned Task.
              t.RunSynchronously();
              if (t.IsFaulted && t.Exception != null)
              {
                if (t.Exception != null)
                {
                  var ex = t.Exception;
                  System.Diagnostics.Trace.TraceError(ex.InnerException != null
                      ? $"API BUS [{ex.InnerException.Source}] error: {ex.InnerException.Message}"
                      : $"API BUS [{ex.Source}] error: {ex.Message}");
                }
                else
                {
                  System.Diagnostics.Trace.TraceError($"API BUS [{t.Exception.Source}] error: {t.Exception.Message} ");
                }

              }
            }
            catch (InvalidOperationException)
            {
              // Can be thrown when thread is killed -> will close itself.
              break;
            }
            catch (Exception)
            {
              // Uknown exception.
              break;
            }
          }
        });
      backgroundTaskProcessor.SetApartmentState(ApartmentState.STA);
      backgroundTaskProcessor.Start();
    }

    protected override void OnStartup(StartupEventArgs e)
    {
      var builder = new ContainerBuilder();
      builder.RegisterInstance(BpaApi.WellKnownStepTypeGuids)
           .As<IWellKnownStepTypesGuids>();
      builder.RegisterInstance(new BPAClientServices.Storage.DsRegistry(Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\Allador Software\TaskCentre"))
           .As<BPAClientServices.Storage.IDsRegistry>();
      builder.RegisterInstance(new TaskProc(ApiCallQueue))
           .As<ITaskProcessor>();
      builder.RegisterInstance(new ApplicationWrapper(Current))
           .As<IApplicationWrapper>();
      builder.RegisterModule<ClientHostModule>();
      builder.RegisterModule<BPAClientServices.ClientServicesModule>();
      // The lambda captures the field, so each resolution returns its current value: null before
      // login, and the session set in DataObtained after.
      builder.Register(c => _bpaSession).As<IBpaSession>();
      var container = builder.Build();
      // Resolved here, before login, and blocked on with Wait just before the main window is
      // created.
      var cache = container.Resolve<ClientCache>();
      BPAClientServices.ViewModelBase.Commands.RelayCmdFactory.ExtFactory = container.Resolve<IRelayCommandFactory>();
      try
      {
        NativeMethods.LoadLibrary("RICHED32.DLL");
      }
      catch (Exception)
      {
        // Shutdown is requested before rethrowing, so the application is asked to exit even though
        // the exception propagates out of startup.
        Shutdown();
        throw;
      }
      try
      {
        base.OnStartup(e);
        var loginModel = container.Resolve<BPAViewModel.Login>();
        // True only when the first argument is exactly "ForceLogin"; with no arguments the length
        // check gives false without indexing an empty array.
        loginModel.ForceLogin = e.Args.Length > 0 && e.Args[0] == "ForceLogin";
        var loginDialog = new BPAView.LoginDlg
        {
          DataContext = loginModel
        };
        // The session and the static service instances are set before the main window is resolved,
        // so anything resolving IBpaSession then gets the logged-in session.
        loginModel.DataObtained = () =>
        {
          _bpaSession = loginModel.Session;
          BPAClientServices.Communications.DirectAPI.AuthService.Instance = container.Resolve<IAuthenticationService>();
          BPAClientServices.ViewModelBase.Services.OemService.Instance = container.Resolve<BPAClientServices.ViewModelBase.Services.IOEMService>();
          // Invoke runs the window work on the UI thread and blocks the caller until it finishes.
          Current.Dispatcher.Invoke(() =>
          {
            cache.Wait();
            Current.MainWindow = container.Resolve<MainWindow>();
            // The main window is shown before DialogResult closes the login dialog, so ShowDialog
            // then returns true and the check below does not shut down.
            Current.MainWindow.Show();
            loginDialog.DialogResult = true;
          });
        };
        if (loginDialog.ShowDialog() != true)
          Shutdown();
      }
      catch
      {
        Shutdown();
        throw;
      }
    }

    protected override void OnExit(ExitEventArgs e)
    {
      // Lets the worker finish the remaining tasks and leave its loop; later Add calls on the
      // queue throw.
      ApiCallQueue.CompleteAdding();
      base.OnExit(e);
    }

    private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      e.Handled = true;
      var ex = e.Exception;

      Exception actualException;

      // A resolution failure wraps the real error, so its base exception is taken;
      // PublicOperationException supplies its own innermost one.
      if (ex is Autofac.Core.DependencyResolutionException)
        actualException = ex.GetBaseException();
      else if (ex is PublicOperationException poe)
        actualException = poe.MostInnerException;
      else
        actualException = ex;

      // The checks below run in order and the first match wins; a null exception shows nothing.
      if (actualException == null)
        return;

      else if (actualException is BPAClientServices.Exceptions.UIValidationException validationException)
        BpaMessageBox.Show(Current.MainWindow?.Title, validationException.Message, MessageBoxButton.OK, validationException.IconType);
      else if (actualException.HResult == E_CONNECTIONLOST)
      { } // Failure because of socket is closed. Reconnect modal window appeared and error status has been shown.
      else if (actualException is ServerOutOfLicensesException serverOutOfLicensesException &&
        serverOutOfLicensesException.ObjectClass == ServerOutOfLicensesExceptionObjectClass.Task)
        BpaMessageBox.ShowWarning(Current.MainWindow?.Title, "Cannot create task. Maximum number of licensed tasks has been reached.", MessageBoxButton.OK, Current.MainWindow);
      else
        BpaMessageBox.ShowWarning(Current.MainWindow?.Title, actualException.Message);
    }
  }

  /// <summary>
  /// Each member forwards directly to the wrapped Application, letting consumers depend on
  /// IApplicationWrapper instead of the static Application.Current.
  /// </summary>
  public class ApplicationWrapper : IApplicationWrapper
  {
    private readonly Application _currentApplication;
    public ApplicationWrapper(Application currentApplication)
    {
      _currentApplication = currentApplication;
    }
    public int Run() => _currentApplication.Run();
    public int Run(Window window) => _currentApplication.Run(window);
    public void Shutdown() => _currentApplication.Shutdown();
    public void Shutdown(int exitCode) => _currentApplication.Shutdown(exitCode);
    public object FindResource(object resourceKey) => _currentApplication.FindResource(resourceKey);
    public object TryFindResource(object resourceKey) => _currentApplication.TryFindResource(resourceKey);
    public WindowCollection Windows => _currentApplication.Windows;
    public Window MainWindow { 
      get => _currentApplication.MainWindow; 
      set => _currentApplication.MainWindow = value; 
    }
    public ShutdownMode ShutdownMode { 
      get => _currentApplication.ShutdownMode; 
      set => _currentApplication.ShutdownMode = value; 
    }
    public ResourceDictionary Resources { 
      get => _currentApplication.Resources;
      set => _currentApplication.Resources = value;
    }
    public Uri StartupUri { 
      get => _currentApplication.StartupUri;
      set => _currentApplication.StartupUri = value;
    }
    public System.Collections.IDictionary Properties => _currentApplication.Properties;
    public System.Windows.Threading.Dispatcher Dispatcher => _currentApplication.Dispatcher;
    public bool CheckAccess() => _currentApplication.CheckAccess();
    public void VerifyAccess() => _currentApplication.VerifyAccess();
  }
}
