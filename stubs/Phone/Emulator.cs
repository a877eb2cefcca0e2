// Stands in for the phone itself, for the host that plays its part: starts the app as the phone does (lifetime
// services, Launching, the manifest's start page), runs the dispatcher and its virtual clock, turns the user's actions
// (tap, application bar, back key, rotation, pinch, leaving) into the app's events, routes exceptions that escape to
// Application.UnhandledException and closes the app when they are not handled, and collects what the phone reports.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneStub
{
    public static class Emulator
    {
        internal const double ScreenWidth = 480;
        internal const double ScreenHeight = 800;
        internal static PhoneApplicationFrame Frame;
        internal static bool DeviceLandscape;
        static readonly List<string> reports = new List<string>();
        static bool layoutPending;

        public static bool Closed { get; private set; }

        public static PhoneApplicationPage Page
        {
            get { return Frame == null ? null : Frame.Content as PhoneApplicationPage; }
        }

        // The shown page's XAML path, as navigated to ("XAML/MainPage.xaml").
        public static string PagePath
        {
            get { return Page == null ? null : Page.Path; }
        }

        public static bool Landscape
        {
            get { return Page != null && PhoneApplicationPage.IsLandscape(Page.Orientation); }
        }

        public static IEnumerable<UIElement> Children(UIElement element)
        {
            return element.VisualChildren;
        }

        public static void Report(string line)
        {
            lock (reports)
            {
                reports.Add(line);
            }
        }

        public static List<string> TakeReports()
        {
            lock (reports)
            {
                List<string> taken = new List<string>(reports);
                reports.Clear();
                return taken;
            }
        }

        internal static string Quote(string text)
        {
            return text == null ? "null" : "\"" + text + "\"";
        }

        public static string Number(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // Runs what the app's code does for the phone; what escapes goes to Application.UnhandledException,
        // and the app closes unless that marks it handled.
        public static void Guard(Action action)
        {
            if (Closed)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                bool handled = false;
                try
                {
                    handled = Application.Current != null && Application.Current.OnUnhandledException(e);
                }
                catch (Exception)
                {
                }
                if (!handled)
                {
                    string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
                    at = at.IndexOf(" in ", StringComparison.Ordinal) > 0 ? at.Substring(0, at.IndexOf(" in ", StringComparison.Ordinal)) : at;
                    bool plain = e.Message.StartsWith("Exception of type", StringComparison.Ordinal);
                    Report("unhandled exception: " + e.GetType().FullName + (plain ? "" : ": " + e.Message) + (at.Length > 0 ? " (" + at + ")" : ""));
                    Close();
                }
            }
        }

        static void Close()
        {
            if (!Closed)
            {
                Closed = true;
                Dispatcher.Main.Clear();
                Report("app closed");
            }
        }

        // After the app object was created: its lifetime services start, Launching, then the manifest's start page.
        public static void Launch()
        {
            Guard(() =>
            {
                foreach (object service in Application.Current.ApplicationLifetimeObjects.Cast<object>().ToList())
                {
                    (service as IApplicationService)?.StartService(new ApplicationServiceContext());
                }
                PhoneApplicationService.Current?.RaiseLaunching();
                XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
                string start = (string) manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
                if (Frame == null)
                {
                    throw new InvalidOperationException("the app made no PhoneApplicationFrame");
                }
                Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            });
        }

        // Runs the dispatcher until it stays empty for a short quiet time, so that work the app's threads hand back is done.
        public static void Settle()
        {
            for (int quiet = 0; quiet < 5 && !Closed;)
            {
                if (Dispatcher.Main.Run())
                {
                    quiet = 0;
                }
                else
                {
                    quiet++;
                    Thread.Sleep(20);
                }
            }
        }

        public static void Wait(TimeSpan span)
        {
            Dispatcher.Main.Advance(span);
            Settle();
        }

        public static void Tap(UIElement element)
        {
            UIElement.SimulateTap(element);
        }

        // An application bar button or menu item; a menu item is reached by opening the menu, which closes as it is tapped.
        public static void Click(ApplicationBarMenuItem item)
        {
            ApplicationBar bar = Page == null ? null : Page.ApplicationBar as ApplicationBar;
            if (bar != null && bar.MenuItems.Contains(item))
            {
                Guard(() => bar.RaiseStateChanged(true));
                Guard(() => bar.RaiseStateChanged(false));
            }
            Guard(item.RaiseClick);
        }

        // The back key: the page may cancel it; else back a page, or out of the app from the first one.
        public static void Back()
        {
            PhoneApplicationPage page = Page;
            CancelEventArgs e = new CancelEventArgs();
            if (page != null)
            {
                Guard(() => page.BackKeyPressed(e));
            }
            if (Closed || e.Cancel)
            {
                return;
            }
            if (Frame != null && Frame.CanGoBack)
            {
                Guard(Frame.GoBack);
            }
            else
            {
                Leave(false);
            }
        }

        // The user leaves the app (the Start key): Deactivated, then Closing as the phone ends it.
        public static void Quit()
        {
            Leave(true);
        }

        static void Leave(bool deactivate)
        {
            PhoneApplicationPage page = Page;
            if (page != null)
            {
                Guard(() => page.NavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"))));
            }
            if (deactivate)
            {
                Guard(() => PhoneApplicationService.Current?.RaiseDeactivated());
            }
            // Closing follows here on every way out. On a phone the Start key raises only
            // Deactivated, and Closing comes only from backing out of the first page.
            Guard(() => PhoneApplicationService.Current?.RaiseClosing());
            Guard(() =>
            {
                foreach (object service in Application.Current.ApplicationLifetimeObjects.Cast<object>().ToList())
                {
                    (service as IApplicationService)?.StopService();
                }
            });
            Close();
        }

        // The phone is turned; the shown page follows as far as its SupportedOrientations allow.
        public static void Rotate(bool landscape)
        {
            DeviceLandscape = landscape;
            PhoneApplicationPage page = Page;
            if (page != null)
            {
                Guard(page.FollowDevice);
                if (!Closed && PhoneApplicationPage.IsLandscape(page.Orientation) != landscape)
                {
                    Report("rotate: the page supports " + page.SupportedOrientations + " only");
                }
            }
        }

        // A pinch on the first visible element of the page that has a gesture listener for it; false if none has.
        public static bool Pinch(double ratio)
        {
            foreach (UIElement element in Visible(Page))
            {
                GestureListener listener = GestureService.Find(element);
                if (listener != null && listener.HasPinch)
                {
                    Guard(() => listener.RaisePinchCompleted(element, ratio));
                    return true;
                }
            }
            return false;
        }

        static IEnumerable<UIElement> Visible(UIElement element)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
            {
                yield break;
            }
            yield return element;
            foreach (UIElement child in element.VisualChildren)
            {
                foreach (UIElement e in Visible(child))
                {
                    yield return e;
                }
            }
        }

        // LayoutUpdated, once per dispatcher turn, on every element of the shown page that listens.
        internal static void QueueLayoutUpdated()
        {
            if (layoutPending)
            {
                return;
            }
            layoutPending = true;
            Dispatcher.Main.BeginInvoke(() =>
            {
                layoutPending = false;
                if (Frame != null)
                {
                    foreach (UIElement element in Frame.Subtree().ToList())
                    {
                        (element as FrameworkElement)?.RaiseLayoutUpdated();
                    }
                }
            });
        }
    }
}
