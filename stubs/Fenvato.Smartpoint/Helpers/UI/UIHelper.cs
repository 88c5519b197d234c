// Stand-in for the host SDK's UI helper: the host registers its windows here.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fenvato.Smartpoint.Common;

namespace Fenvato.Smartpoint.Helpers.UI
{
    /// <summary>
    /// The host's windows and controls.
    /// </summary>
    public class UIHelper
    {
        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static UIHelper Instance { get; } = new UIHelper();

        /// <summary>
        /// Gets or sets the host's main window.
        /// </summary>
        public Window MainWindow { get; set; }

        /// <summary>
        /// Gets the terminal windows.
        /// </summary>
        public List<ISmartTerminalWindow> SmartTerminalWindows { get; } = new List<ISmartTerminalWindow>();

        /// <summary>
        /// Gets or sets the terminal window in use.
        /// </summary>
        public ISmartTerminalWindow CurrentSmartTerminalWindow { get; set; }

        /// <summary>
        /// Gets or sets the terminal entry control in use.
        /// </summary>
        public TextBox CurrentTEControl { get; set; }

        /// <summary>
        /// Creates a window of the host.
        /// </summary>
        /// <param name="name">The window's name.</param>
        public Window CreateNewSmartpointWindow(string name)
        {
            return new Window { Name = name };
        }

        /// <summary>
        /// Gets the window that holds the given host window.
        /// </summary>
        public Window GetOwnerWindow(ISmartpointWindow window)
        {
            return Window.GetWindow((DependencyObject)window);
        }

        /// <summary>
        /// Empties the terminal entry control.
        /// </summary>
        public void ClearContent(TextBox control)
        {
            control.Clear();
        }

        /// <summary>
        /// Puts the cursor of the terminal entry control on its first start-of-message mark, its start here.
        /// </summary>
        public void GoToFirstSOM(TextBox control)
        {
            control.CaretIndex = 0;
        }

        /// <summary>
        /// Shows a message to the user.
        /// </summary>
        public MessageBoxResult ShowMessageBox(string message, MessageBoxButton button = MessageBoxButton.OK)
        {
            return MessageBox.Show(message, string.Empty, button);
        }
    }
}
