using System;
using System.Windows;
using Fenvato.Smartpoint.Common;
using Fenvato.Smartpoint.Helpers.Core;
using Fenvato.Smartpoint.Helpers.UI;
using Fenvato.Smartpoint.Plugin.Controls;

namespace Fenvato.Smartpoint.Plugin
{
    /// <summary>
    /// SDK Console
    /// Fenvato Smartpoint Plugin 
    /// Host Plugin
    /// 
    /// To clasify this plugin as a Host Plugin the Plugin
    /// type class has to inherit from the Fenvato.Smartpoint.Common.HostPlugin
    /// 
    /// Both HostPlugin and ClientPlugin have a virtual Execute method wich must
    /// be overriden in order to execute the plugin code.
    /// </summary>
    public class Plugin : HostPlugin
    {
        /// <summary>
        /// This method must not be changed any way
        /// </summary>
        public override void Execute()
        {
            // Subscribes to the event triggered when Smartpoint is Ready 
            // waiting to accept input entries
            CoreHelper.Instance.OnSmartpointReady += Instance_OnSmartpointReady;

            // Subscribes to the event raised right before a terminal entry is sent
            CoreHelper.Instance.TerminalCommunication.OnTerminalPreSend += OnTerminalPreSend;
        }

        /// <summary>
        /// Event raised when Smartpoint is ready to accept input
        /// new entries.
        /// This may happen after load or after an entry
        /// gets executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnSmartpointReady(object sender, CoreHelperEventArgs e)
        {
            // The host raises this after each executed entry too, so the console opens on the first
            // ready event only.
            CoreHelper.Instance.OnSmartpointReady -= Instance_OnSmartpointReady;
            CreateSdkWindow();
            
        }

        /// <summary>
        /// This event is triggered right before any terminal
        /// entry is to be executed.
        /// Optionally this event can be subscribed
        /// to the OnTerminalPostSend event which is raised right
        /// after entry execution.
        /// Both PreSend and PostSend have the same parameters
        /// </summary>
        /// <param name="sender">
        /// The termianl communication that issued the event
        /// </param>
        /// <param name="e">
        /// Fenvato.Smartpoint.Common.TerminalEventArgs
        /// Contains the terminal entry to be sent
        /// </param>
        private void OnTerminalPreSend(object sender, TerminalEventArgs e)
        {
            // Matching is case-insensitive via ToUpper, so "#launchconsole" also opens the
            // console; any extra text or spaces around the command makes it pass through
            // unchanged.
            if(e.TerminalEntry.ToUpper() == "#LAUNCHCONSOLE")
            {
                CreateSdkWindow();
                // Emptying the entry and setting Handled keeps the launch command from reaching
                // the host as a real terminal request.
                e.TerminalEntry = string.Empty;
                e.Handled = true;
                // The typed command stays visible in the terminal unless the control is cleared
                // and the cursor returned to the first start-of-message mark.
                UIHelper.Instance.ClearContent(UIHelper.Instance.CurrentTEControl);
                UIHelper.Instance.GoToFirstSOM(UIHelper.Instance.CurrentTEControl);
            }
        }

        private void CreateSdkWindow()
        {
            // Each call builds a fresh window with the same "SDK0" name, so repeated launches give
            // separate consoles.
            var newWindow = UIHelper.Instance.CreateNewSmartpointWindow("SDK0");
            newWindow.ShowInTaskbar = true;
            newWindow.Content = new SdkConsole();
            newWindow.Title = "Fenvato Smartpoint - SDK Console";
            newWindow.Show();
            // Owner is set only after Show; the current terminal window is cast to
            // ISmartpointWindow, which throws if it is not one.
            newWindow.Owner = UIHelper.Instance.GetOwnerWindow((ISmartpointWindow)UIHelper.Instance.CurrentSmartTerminalWindow);
        }

    }
}
