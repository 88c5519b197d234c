using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Fenvato.Smartpoint.Plugin.Common;
using Xunit;

namespace Fenvato.Smartpoint.Plugin.Tests
{
    /// <summary>
    /// The console's log, fed as the console feeds it.
    /// </summary>
    public class SDKConsoleTraceListenerTests
    {
        /// <summary>
        /// Trace output reaches the log with its timestamp in front.
        /// </summary>
        [Fact]
        public void TraceOutputReachesTheLogAfterItsTimestamp()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var log = new ObservableCollection<string>();
            var listener = new SDKConsoleTraceListener(log);
            Trace.Listeners.Add(listener);

            try
            {
                Trace.WriteLine("ready");
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3} [AP]M ready$", Assert.Single(log));
        }
    }
}
