/*
 * Hosts the phone application: the constructor hooks the unhandled-exception handler, loads the
 * markup, builds the root frame and creates the shared image cache. The frame becomes the visible
 * root only after its first navigation completes. State is saved through MainPage2 and AppState on
 * deactivation, on closing, and when ThrowStartupException's private exception reaches the
 * unhandled-exception handler.
 */
namespace App
{
    public sealed class App2 : System.Windows.Application
    {
        /// <summary>
        /// Static and assigned only in the constructor, so it is null until an App2 has been
        /// created.
        /// </summary>
        public static ImageCache Images;

        private bool phoneApplicationInitialized;
        private bool contentLoaded;
        private Microsoft.Phone.Controls.PhoneApplicationFrame rootFrame;

        public App2()
        {
            // Subscribed first so that exceptions raised by the initialization below also reach
            // the handler.
            UnhandledException += Application_UnhandledException;

            InitializeComponent();
            InitializePhoneApplication();

            Images = new ImageCache();
            Images.GetImage(StringPool.ReadPackedString(326));
        }

        public Microsoft.Phone.Controls.PhoneApplicationFrame RootFrame
        {
            get { return rootFrame; }
            private set { rootFrame = value; }
        }

        /// <summary>
        /// Throws an exception type that only this class can create, which
        /// Application_UnhandledException recognizes in order to save state.
        /// </summary>
        public static void ThrowStartupException()
        {
            throw new StartupException();
        }

        private void Application_Launching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
        {
            MainPage2.SaveState();
            AppState.SaveState();
        }

        private void Application_Closing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
        {
            MainPage2.SaveState();
            AppState.SaveState();
        }

        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, System.Windows.ApplicationUnhandledExceptionEventArgs e)
        {
            // State is saved here, but e.Handled stays false, so the exception is still treated as
            // unhandled.
            if (e.ExceptionObject is StartupException)
            {
                MainPage2.SaveState();
                AppState.SaveState();
                return;
            }

            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #region Phone application initialization

        /// <summary>
        /// The flag turns repeated calls into no-ops, so the frame and its handlers are set up only
        /// once.
        /// </summary>
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new Microsoft.Phone.Controls.PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // RootVisual is assigned on the first Navigated event rather than at construction;
            // unsubscribing afterwards keeps this to a single run.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (contentLoaded)
                return;

            contentLoaded = true;
            LoadComponent(this, new System.Uri(StringPool.ReadPackedString(281), System.UriKind.Relative));
        }

        #endregion

        private sealed class StartupException : System.Exception
        {
        }
    }
}
