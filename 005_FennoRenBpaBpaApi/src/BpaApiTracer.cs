using System;
using System.Diagnostics;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Sends every message to the "FennoRen.Bpa.BpaApi" TraceSource with event id 0; which
    /// listeners receive it depends on the application configuration.
    /// </summary>
    internal class BpaApiTracer : IBpaApiTracer
    {
        private readonly TraceSource _bpaApiTraceSource = new TraceSource("FennoRen.Bpa.BpaApi");

        public void TraceError(Exception error)
        {
            // A null exception still produces an error trace, with the placeholder text in place
            // of a message.
            TraceError(error?.ToString() ?? "NULL EXCEPTION");

        }

        public void TraceError(string logText)
        {
            _bpaApiTraceSource.TraceEvent(TraceEventType.Error, 0, logText);
        }

        public void TraceWarning(string logText)
        {
            _bpaApiTraceSource.TraceEvent(TraceEventType.Warning, 0, logText);
        }

        public void TraceInfo(string logText)
        {
            _bpaApiTraceSource.TraceEvent(TraceEventType.Information, 0, logText);
        }

        public void TraceVerbose(string logText)
        {
            _bpaApiTraceSource.TraceEvent(TraceEventType.Verbose, 0, logText);
        }
    }
}
