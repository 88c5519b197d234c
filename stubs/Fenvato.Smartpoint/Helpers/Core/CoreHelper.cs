// Stand-in for the host SDK's core helper: the host's events and its dispatcher pump.
using System;
using System.Windows.Threading;

namespace Fenvato.Smartpoint.Helpers.Core
{
    /// <summary>
    /// The host's core services.
    /// </summary>
    public class CoreHelper
    {
        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static CoreHelper Instance { get; } = new CoreHelper();

        /// <summary>
        /// Raised when the host is ready to accept an entry.
        /// </summary>
        public event EventHandler<CoreHelperEventArgs> OnSmartpointReady;

        /// <summary>
        /// Gets the terminal communication.
        /// </summary>
        public TerminalCommunication TerminalCommunication { get; } = new TerminalCommunication();

        /// <summary>
        /// Processes the dispatcher's pending work.
        /// </summary>
        public void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Host side: tells the plug-ins that the host is ready.
        /// </summary>
        public void RaiseSmartpointReady()
        {
            this.OnSmartpointReady?.Invoke(this, new CoreHelperEventArgs());
        }
    }

    /// <summary>
    /// Data of the core helper's events.
    /// </summary>
    public class CoreHelperEventArgs : EventArgs
    {
    }
}
