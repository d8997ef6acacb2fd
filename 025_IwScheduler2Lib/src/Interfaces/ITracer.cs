/*
 * Declares a three-level tracer whose messages are delegates, so the text is built only when an
 * implementation invokes them.
 */
using System;

namespace IwScheduler2Lib.Interfaces
{
    public interface ITracer
    {
        void Error(Func<string> log);
        void Info(Func<string> log);
        void Debug(Func<string> log);
    }
}
