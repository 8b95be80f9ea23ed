using System.Diagnostics;
using System.Windows;
using Microsoft.Phone.Scheduler;

namespace LansaLor.SMSManager.Agent
{
    /// <remarks>
    /// 
    /// To add an periodic agent to your project, add a reference to the Microsoft.Phone.Scheduler assembly, and add the phone unhandled exception
    /// handler (see below) to the Application constructor. Please visit http://go.microsoft.com/fwlink/?LinkID=241700
    /// for further information.
    /// 
    /// To force a crash when a background agent exceeds quota during debugging via the debugger, under the Debug menu in Visual Studio, click 
    /// "Distrubuted Debugging" and choose "Break on Unhandled Exceptions" (note that this only forces a crash when the debugger is attached). When
    /// the application is not running under the debugger, the agent will simply abort without a crash. 
    /// </remarks>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <summary>
        /// Static so the handler is attached once per process even if the agent is constructed more
        /// than once.
        /// </summary>
        private static volatile bool _classInitialized;

        /// <remarks>
        /// ScheduledAgent constructor, initializes the UnhandledException handler
        /// </remarks>
        public ScheduledAgent()
        {
            if (!_classInitialized)
            {
                // Set before dispatching so a second constructor call does not queue another
                // subscription.
                _classInitialized = true;
                // Subscribe to the managed exception handler
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// <summary>
        /// Code to execute on Unhandled Exceptions
        /// </summary>
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Without a debugger the exception is left unhandled and the agent aborts.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        protected override void OnInvoke(ScheduledTask task)
        {
            LiveTiles.UpdateTile();

            // Signals the scheduler that this run finished; it is reached only when UpdateTile
            // does not throw.
            NotifyComplete();
        }
    }
}
