using System;
using System.Diagnostics;
using System.Globalization;

namespace Evveto.SharedComponents.Applications.ServiceController
{
    /// <summary>
    /// Trace/debug utilities
    /// </summary>
    public static class Trace
    {
        /// <summary>
        /// Shell trace switch
        /// </summary>
        public static readonly TraceSwitch Switch = new TraceSwitch(typeof(Trace).Namespace, typeof(Trace).Namespace);

        /// <summary>
        /// Write an error message when the switch traces errors.
        /// </summary>
        public static void Error(this TraceSwitch traceSwitch, string message)
        {
            System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceError, message, traceSwitch.DisplayName);
        }

        /// <summary>
        /// Write an exception when the switch traces errors.
        /// </summary>
        public static void Exception(this TraceSwitch traceSwitch, Exception exception)
        {
            System.Diagnostics.Trace.WriteLineIf(traceSwitch.TraceError, exception, traceSwitch.DisplayName);
        }

        /// <summary>
        /// Write a formatted informational message when the switch traces information.
        /// </summary>
        public static void Info(this TraceSwitch traceSwitch, string format, params object[] args)
        {
            WriteFormatIf(traceSwitch.TraceInfo, traceSwitch, format, args);
        }

        /// <summary>
        /// Write a formatted detailed message when the switch traces everything.
        /// </summary>
        public static void Verbose(this TraceSwitch traceSwitch, string format, params object[] args)
        {
            WriteFormatIf(traceSwitch.TraceVerbose, traceSwitch, format, args);
        }

        private static void WriteFormatIf(bool condition, TraceSwitch traceSwitch, string format, object[] args)
        {
            if (condition)
            {
                System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, format, args), traceSwitch.DisplayName);
            }
        }
    }
}
