// Stand-in for the host SDK's terminal window and the interfaces it implements.
using System.Windows.Controls;
using System.Windows.Input;

namespace Fenvato.Smartpoint.Common
{
    /// <summary>
    /// A window of the host.
    /// </summary>
    public interface ISmartpointWindow
    {
        /// <summary>
        /// Raised when the mouse moves over the window.
        /// </summary>
        event MouseEventHandler MouseMove;
    }

    /// <summary>
    /// A terminal window of the host.
    /// </summary>
    public interface ISmartTerminalWindow
    {
    }

    /// <summary>
    /// The host's terminal window: an element that holds the terminal entry control.
    /// </summary>
    public class SmartTerminalWindow : ContentControl, ISmartTerminalWindow, ISmartpointWindow
    {
    }
}
