/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the single instance, and that
 * instance's constructor subscribes to both events. AddHandler pushes under a shared lock, and the
 * unload handler walks the stack under the same lock, so handlers run newest first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;

namespace b
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        public OpenMPWithMultipleAppdomainsException()
        {
        }

        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    internal class ModuleUninitializer : Stack
    {
        static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler EH = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += EH;
            AppDomain.CurrentDomain.ProcessExit += EH;
        }

        [SecurityCritical]
        [PrePrepareMethod]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            lock (@lock)
            {
                IEnumerator e = GetEnumerator();
                while (e.MoveNext())
                    ((EventHandler)e.Current).Invoke(source, arguments);
            }
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            lock (@lock)
            {
                // Prepares the delegate in advance, so invoking it during unload needs no JIT
                // compilation at that point.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
        }
    }
}
