/*
 * Sets up the phone application. The constructor hooks the global exception handler, loads the
 * XAML, builds a transition-capable root frame and, when a debugger is attached, turns on
 * profiling aids. The frame becomes the visible root only after its first navigation. The launch
 * handler stores the app name and version in shared state and then asks the common library to
 * check trial mode.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LansaLor.Common;

namespace LansaLor.SMSManager
{
    public partial class App : Application
    {
        /// <summary>
        /// Guards InitializePhoneApplication so a second call does not create another frame or
        /// attach the navigation handlers twice.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // Subscribed before InitializeComponent so exceptions thrown while the XAML loads also
            // reach the handler.
            this.UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);
            this.InitializeComponent();

            // Standard Silverlight initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // Disabling idle detection keeps the device from locking during a debugging
                // session.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Shared.ApplicationName = "定时发送短信";
            // The name and version are stored first, so they are already set when the trial check
            // runs.
            Shared.ApplicationVersion = Business.SharedData.APPLICATION_VERSION;

            ApplicationMode.CheckForTrialMode(ApplicationId.SMSManager);
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Every unhandled exception is marked handled, so the runtime keeps the app running
            // instead of ending it; breaking into the debugger is only an extra step when one is
            // attached.
            e.Handled = true;
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new TransitionFrame();
            RootFrame.Background = new System.Windows.Media.SolidColorBrush(
                                        System.Windows.Media.Colors.Transparent);
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // The frame is assigned as RootVisual on its first Navigated event, and the handler
            // then detaches itself so later navigations leave RootVisual alone.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
