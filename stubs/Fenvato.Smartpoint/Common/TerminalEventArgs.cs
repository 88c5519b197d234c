// Stand-in for the host SDK's terminal entry event data.
using System;

namespace Fenvato.Smartpoint.Common
{
    /// <summary>
    /// Carries a terminal entry about to be sent.
    /// </summary>
    public class TerminalEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the terminal entry.
        /// </summary>
        public string TerminalEntry { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a handler took the entry, so the host does not send it.
        /// </summary>
        public bool Handled { get; set; }
    }
}
