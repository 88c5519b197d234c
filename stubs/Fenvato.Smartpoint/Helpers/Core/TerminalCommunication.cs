// Stand-in for the host SDK's terminal communication.
using System;
using Fenvato.Smartpoint.Common;

namespace Fenvato.Smartpoint.Helpers.Core
{
    /// <summary>
    /// Sends the terminal entries.
    /// </summary>
    public class TerminalCommunication
    {
        /// <summary>
        /// Raised right before a terminal entry is sent.
        /// </summary>
        public event EventHandler<TerminalEventArgs> OnTerminalPreSend;

        /// <summary>
        /// Host side: sends an entry; one that no handler takes is executed, after which the host is ready again.
        /// </summary>
        /// <param name="entry">The terminal entry.</param>
        public void Send(string entry)
        {
            var args = new TerminalEventArgs { TerminalEntry = entry };
            this.OnTerminalPreSend?.Invoke(this, args);

            if (!args.Handled)
            {
                CoreHelper.Instance.RaiseSmartpointReady();
            }
        }
    }
}
