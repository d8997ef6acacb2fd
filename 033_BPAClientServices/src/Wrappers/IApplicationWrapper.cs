/*
 * Mirrors members of WPF's System.Windows.Application, so callers can use the running application
 * through an interface.
 */
using System.Collections;
using System.Windows;
using System.Windows.Threading;

namespace BPAClientServices.Wrappers
{
  public interface IApplicationWrapper
  {
    /// <summary>
    /// In WPF's Application, Run returns the application's exit code.
    /// </summary>
    int Run ();
    int Run (Window window);
    void Shutdown ();
    void Shutdown (int exitCode);
    object FindResource (object resourceKey);
    object TryFindResource (object resourceKey);
    WindowCollection Windows { get; }
    Window MainWindow { get; set; }
    ShutdownMode ShutdownMode { get; set; }
    ResourceDictionary Resources { get; set; }
    System.Uri StartupUri { get; set; }
    IDictionary Properties { get; }
    Dispatcher Dispatcher { get; }
    bool CheckAccess ();
    void VerifyAccess ();
  }
}
