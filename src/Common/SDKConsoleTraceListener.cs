using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Security.Permissions;

namespace Fenvato.Smartpoint.Plugin.Common
{
    /// <summary>
    /// Allows for the trace and debug information to be
    /// redirected to an observable log.
    /// </summary>
    [HostProtection(Synchronization = true)]
    public class SDKConsoleTraceListener : TraceListener
    {
        #region Instance Data

        /// <summary>
        /// The log we're going to cascade the trace and debug
        /// information into (observable for easy display).
        /// </summary>
        private readonly ObservableCollection<string> log;

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="log">The ObservableCollection object
        /// to which the messages are added</param>
        public SDKConsoleTraceListener(ObservableCollection<string> log)
        {
            // Messages are added straight into this collection, so whatever binds to it sees every
            // trace line as it arrives.
            this.log = log;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Override the TraceListener.Write method
        /// </summary>
        /// <param name="message">The message to write</param>
        public override void Write(string message)
        {
            // Example: "03/07/2024 14:05:09.123 PM" and a space before the message; "tt" repeats
            // AM/PM after a 24-hour clock.
            message = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff tt") + " " + message;
            // Tracing can come from any thread, while a collection bound to the UI may only be
            // changed on its own thread.
            log.Add(message);
        }

        /// <summary>
        /// Override the TraceListener.WriteLine method
        /// </summary>
        /// <param name="message">The message to write</param>
        public override void WriteLine(string message)
        {
            // Same stamp as Write, and no line break is added, so WriteLine differs from Write
            // only in the method called.
            message = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff tt") + " " + message;
            log.Add(message);
        }

        #endregion
    }
}
