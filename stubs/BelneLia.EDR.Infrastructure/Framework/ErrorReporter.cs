// Stands in for the host's BelneLia.EDR.Infrastructure.ErrorReporter: error reports go to the trace log.
using System;
using System.Diagnostics;

namespace BelneLia.EDR.Infrastructure.ErrorReporter
{
    public enum ErrorLevel
    {
        Critical,
        UserError,
        Info,
        Information
    }

    /// <summary>Writes each report to the trace log: critical and user errors as errors, the rest as information.</summary>
    public static class ErrorReporter
    {
        public static void ReportError(string source, ErrorLevel level, string message)
        {
            if (level == ErrorLevel.Critical || level == ErrorLevel.UserError)
            {
                Trace.TraceError("{0}: {1}", source, message);
            }
            else
            {
                Trace.TraceInformation("{0}: {1}", source, message);
            }
        }

        public static void ReportError(string source, ErrorLevel level, string message, bool showMessage, bool writeLog, bool modal)
        {
            ReportError(source, level, message);
        }

        public static void ReportError(Exception ex, bool showMessage, bool writeLog, bool modal)
        {
            ReportError(ex.Source, ErrorLevel.Critical, ex.ToString());
        }
    }
}
