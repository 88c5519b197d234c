// Stand-in for the host program: it loads the SDK Console plug-in as the host does.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Helpers.UI;

namespace Fenvato.Smartpoint.Host
{
    /// <summary>
    /// Shows the host's main window with one terminal window, then runs the plug-in.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var application = new Application();
            var entry = new TextBox();
            var terminal = new SmartTerminalWindow { Content = entry };
            var mainWindow = new Window { Title = "Host", Content = terminal, Width = 800, Height = 600 };

            UIHelper.Instance.MainWindow = mainWindow;
            UIHelper.Instance.SmartTerminalWindows.Add(terminal);
            UIHelper.Instance.CurrentSmartTerminalWindow = terminal;
            UIHelper.Instance.CurrentTEControl = entry;

            entry.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    CoreHelper.Instance.TerminalCommunication.Send(entry.Text);
                }
            };

            new Fenvato.Smartpoint.Plugin.Plugin().Execute();
            mainWindow.ContentRendered += (sender, e) => CoreHelper.Instance.RaiseSmartpointReady();
            application.Run(mainWindow);
        }
    }
}
