/*
 * Keeps a process-wide stack of cleanup callbacks and runs them when the current application
 * domain unloads or the process exits. The static constructor creates the lock, then the single
 * instance, whose constructor hooks its own handler to both events. AddHandler pushes under that
 * lock and the unload handler enumerates under it, so the newest callback runs first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace RuntimeSupport
{
	internal class ModuleUninitializer : System.Collections.Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(System.EventHandler handler)
		{
			// Monitor.Enter sets this only once the lock is held, so the finally block releases it
			// only when it was acquired.
			bool lockTaken = false;
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				System.Threading.Monitor.Enter(@lock, ref lockTaken);
				// Prepares the callback ahead of time for the constrained unload path.
				RuntimeHelpers.PrepareDelegate(handler);
				base.Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			ModuleUninitializer.@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			System.EventHandler eventHandler = new System.EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				System.Collections.IEnumerator enumerator = base.GetEnumerator();
				try
				{
					// A throwing callback stops the loop, but both finally blocks still dispose
					// the enumerator and release the lock.
					while (enumerator.MoveNext())
					{
						((System.EventHandler)enumerator.Current)(source, arguments);
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}
	}
}
