/*
 * Entry point that the WiX engine runs through Run. It puts a bootstrapper wrapper into
 * Bootstrapper.Current and sets the bundle name and manufacturer from OemData. Non-embedded runs
 * guard the console with a machine-wide mutex, validate policy, run the wrapper and quit the
 * engine with its result. Embedded runs only uninstall the previous bundle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using TaskCentre_Installer_Console.Bootstrappers;
using TaskCentre_Installer_Console.Helpers;
using TaskCentre_Installer_Console.Policies;

namespace TaskCentre_Installer_Console
{    
    /// <summary>
    /// Main Entry point for bootstrapping wix application
    /// </summary>
    public class TaskCentreBootstrapperApplication : BootstrapperApplication
    {
        private static object m_locker = new object();
        private static string m_appID = "d759bf02-9426-4c92-9ddb-ac14e1f5fc86";

        private EngineWrapper _engineWrapper;

        private Dictionary<string, string> _commandLineArgs;

        /// <summary>
        /// Access to the Wix Engine
        /// </summary>
        public virtual EngineWrapper EngineWrapper
        {
            get
            {
                if (_engineWrapper == null)
                {
                    // The wrapper is created lazily around this application's Engine, unless one
                    // has already been assigned through the setter.
                    _engineWrapper = new EngineWrapper()
                    {
                        WiXEngine = this.Engine
                    };
                }

                return _engineWrapper;
            }

            set
            {
                _engineWrapper = value;
            }
        }

        /// <summary>
        /// Return True if installation running as /q
        /// </summary>
        internal bool IsQuietInstallation => false;

        internal Dictionary<string, string> CommandLineArgs
        {
            get
            {
                if (_commandLineArgs == null)
                {
                    // The arguments are parsed once on first access and then cached.
                    _commandLineArgs = ArgsParser.GetParameters(Command.GetCommandLineArgs());
                }

                return _commandLineArgs;
            }
        }

        /// <summary>
        /// Run method from the base BootstrapperApplication
        /// </summary>
        protected override void Run()
        {
            int result = 0;

            var bootstrapperFactory = new BootstrapperWrapperFactory(this);
            // This must happen before any OemData access, because OemData's static setup reads
            // SetupFolder, which reads Bootstrapper.Current.
            Bootstrapper.Current = bootstrapperFactory.Get(IsQuietInstallation);

            EngineWrapper.SetStringVariable("WixBundleName", OemData.Instance.ProductName);
            EngineWrapper.SetStringVariable("WixBundleManufacturer", OemData.Instance.CompanyName);

            if (Command.Display != Display.Embedded)
            {
                using (var mutex = GetMutexForProcessUniqness())
                {
                    if (!new InstallationConsolePolicyValidator(mutex, Bootstrapper.Current).Validate())
                    {
                        CloseInstallationConsole(mutex);
                        EngineWrapper.Quit(0);
                        return;
                    }

                    try
                    {
                        result = Bootstrapper.Current.Run();
                    }
                    catch (Exception exception)
                    {
                        // The engine exits with -1, and setting ResetEvent lets the wait in
                        // CloseInstallationConsole finish instead of blocking.
                        result = -1;

                        Logger.LogError(exception);
                        Bootstrapper.Current.ResetEvent.Set();
                    }
                    finally
                    {
                        // Runs after success or an exception: it closes the console, relaunches it
                        // if the wrapper asks, then reports the result to the engine.
                        CloseInstallationConsole(mutex);

                        if (Bootstrapper.Current.RestartInstallationConsole)
                            RestartConsole();

                        EngineWrapper.Quit(result);
                    }
                }
            }
            else
            {
                // Embedded runs skip the mutex, the policy check and the explicit Quit call.
                Bootstrapper.Current.UninstallPreviousBundle();
            }
        }
      
        private static void RestartConsole()
        {
          try
          {
            // Relaunches the executable named after the current process from SetupFolder with
            // reset=1, and only logs any failure.
            System.Diagnostics.Process.Start(System.IO.Path.Combine(InstallationHelper.SetupFolder, System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe"), "reset=1");
          }catch(Exception ex)
          {
            Logger.LogError(ex);
          }
        }
        protected static Mutex GetMutexForProcessUniqness()
        {
            // The Global\ prefix makes the name visible across all sessions, so every console
            // instance on the machine shares one mutex.
            return new Mutex(false, @"Global\" + m_appID);
        }

        protected void CloseInstallationConsole(Mutex mutex)
        {            
            // Blocks until the wrapper signals ResetEvent, releases the mutex only if this thread
            // can take it immediately, and then removes prerequisites.
            if (Bootstrapper.Current.ResetEvent != null)
            {
                Bootstrapper.Current.ResetEvent.WaitOne();
            }

            if (mutex.WaitOne(0))
            {
                mutex.ReleaseMutex();
            }

            PrerequisteHelper.UninstallPrerequisite();
        }        
    }
}
