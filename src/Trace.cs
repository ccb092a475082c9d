using System.Diagnostics;

namespace Evveto.SharedComponents.Applications.ServiceController
{
    /// <summary>
    /// Trace/debug utilties
    /// </summary>
    public static class Trace
    {
        /// <summary>
        /// Shell trace switch
        /// </summary>
        public static readonly TraceSwitch Switch = new TraceSwitch(typeof(Trace).Namespace, typeof(Trace).Namespace);
    }
}
