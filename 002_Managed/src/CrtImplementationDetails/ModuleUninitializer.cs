/*
 * Keeps one lock-guarded stack of EventHandler delegates and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the single instance. Its private
 * constructor subscribes SingletonDomainUnload to both events. AddHandler pushes handlers under
 * the shared lock, and SingletonDomainUnload takes the same lock before invoking each stored
 * handler with the event's source and arguments.
 */
using System;
using System.Collections;

namespace CrtImplementationDetails
{
	internal class ModuleUninitializer : System.Collections.Stack
	{
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[System.Security.SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				// Enter sets lockTaken only once the lock is held, so the finally block releases it
				// only if it was taken.
				System.Threading.Monitor.Enter(@lock, ref lockTaken);
				// Readies the delegate for constrained execution before it is stored, so the
				// unload path does not depend on preparing it later.
				System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(@lock);
				}
			}
		}

		[System.Security.SecurityCritical]
		static ModuleUninitializer()
		{
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[System.Security.SecuritySafeCritical]
		private ModuleUninitializer()
		{
			var eventHandler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[System.Runtime.ConstrainedExecution.PrePrepareMethod]
		[System.Security.SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				System.Threading.Monitor.Enter(@lock, ref lockTaken);

				var enumerator = GetEnumerator();
				try
				{
					// Stack enumerates from the top, so the handler added last runs first: after
					// AddHandler(a) then AddHandler(b), b is invoked before a.
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current).Invoke(source, arguments);
					}
				}
				finally
				{
					(enumerator as IDisposable)?.Dispose();
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(@lock);
				}
			}
		}
	}
}
