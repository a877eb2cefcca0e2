// Stands in for Microsoft.Phone: the frame and its navigation (System.Windows.Navigation), pages with orientation, the
// back key and the application bar, PhoneApplicationService, the system tray, launchers that only report what would
// open; and for the phone toolkit's WrapPanel, gesture listener (pinch) and transitions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStub;

namespace System.Windows.Navigation
{
    public sealed class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation
    {
        Portrait = 1,
        Landscape = 2,
        PortraitUp = 5,
        LandscapeLeft = 18,
        LandscapeRight = 34
    }

    public enum SupportedPageOrientation
    {
        Portrait = 1,
        Landscape = 2,
        PortraitOrLandscape = 3
    }

    public sealed class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            Orientation = orientation;
        }

        public PageOrientation Orientation { get; private set; }
    }

    // The app's frame (the last one made) is the phone's; it navigates asynchronously, through the dispatcher.
    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        readonly NavigationService navigation;

        public PhoneApplicationFrame()
        {
            navigation = new NavigationService(this);
            Emulator.Frame = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        internal override double Actual(bool horizontal)
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            return page != null ? page.Actual(horizontal) : horizontal ? Emulator.ScreenWidth : Emulator.ScreenHeight;
        }

        public bool Navigate(Uri source)
        {
            Dispatcher.Main.BeginInvoke(() => Go(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("Cannot go back when CanGoBack is false.");
            }
            Dispatcher.Main.BeginInvoke(() =>
            {
                if (CanGoBack)
                {
                    PhoneApplicationPage page = backStack.Pop();
                    Show(page);
                }
            });
        }

        void Go(Uri source)
        {
            string path = Xaml.ResourcePath(source);
            Type type = Xaml.ClassOf(Application.Current.GetType().Assembly, path);
            if (type == null || !typeof(PhoneApplicationPage).IsAssignableFrom(type))
            {
                Emulator.Report("navigation failed: " + source.OriginalString);
                Exception failure = new InvalidOperationException("No XAML was found at the location '" + source.OriginalString + "'.");
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, failure));
                return;
            }
            PhoneApplicationPage page = (PhoneApplicationPage) Activator.CreateInstance(type);
            page.Source = source;
            page.Path = path;
            page.NavigationService = navigation;
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                backStack.Push(old);
            }
            Show(page);
        }

        void Show(PhoneApplicationPage page)
        {
            NavigationEventArgs e = new NavigationEventArgs(page, page.Source);
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.NavigatedFrom(e);
            }
            Content = page;
            page.FollowDevice();
            Navigated?.Invoke(this, e);
            page.NavigatedTo(e);
            Emulator.QueueLayoutUpdated();
        }
    }

    public class PhoneApplicationPage : Page
    {
        SupportedPageOrientation supported;
        internal Uri Source;
        internal string Path;

        public PhoneApplicationPage()
        {
            Orientation = PageOrientation.PortraitUp;
            supported = SupportedPageOrientation.Portrait;
        }

        public IApplicationBar ApplicationBar { get; set; }
        public PageOrientation Orientation { get; set; }

        public SupportedPageOrientation SupportedOrientations
        {
            get { return supported; }
            set { supported = value; FollowDevice(); }
        }

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        internal static bool IsLandscape(PageOrientation orientation)
        {
            return (orientation & PageOrientation.Landscape) != 0;
        }

        internal override double Actual(bool horizontal)
        {
            // A page without a set Width or Height fills the whole screen here, swapped to match
            // its Orientation; on the phone, a visible system tray or application bar takes part
            // of that space.
            double set = horizontal ? Width : Height;
            return !double.IsNaN(set) ? set : horizontal == IsLandscape(Orientation) ? Emulator.ScreenHeight : Emulator.ScreenWidth;
        }

        /// <summary>
        /// The stub has no BackKeyPress event, so only an override of this method sees the back
        /// key; on the phone this method also raises that event.
        /// </summary>
        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            OrientationChanged?.Invoke(this, e);
        }

        internal void BackKeyPressed(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }

        // The shown page turns as the phone is held, as far as its SupportedOrientations allow.
        internal void FollowDevice()
        {
            if (!IsLive)
            {
                return;
            }
            bool landscape = supported == SupportedPageOrientation.Landscape || (Emulator.DeviceLandscape && supported != SupportedPageOrientation.Portrait);
            if (landscape == IsLandscape(Orientation))
            {
                return;
            }
            // A page turning to landscape always becomes LandscapeLeft in this stub, while the
            // phone reports LandscapeRight when the device is turned the other way.
            Orientation = landscape ? PageOrientation.LandscapeLeft : PageOrientation.PortraitUp;
            foreach (UIElement e in Subtree())
            {
                (e as FrameworkElement)?.QueueSizeCheck();
            }
            OnOrientationChanged(new OrientationChangedEventArgs(Orientation));
        }
    }

    public class WrapPanel : Panel
    {
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
    }

    public sealed class PinchGestureEventArgs : EventArgs
    {
        public double DistanceRatio { get; internal set; }
    }

    public sealed class GestureListener
    {
        public event EventHandler<PinchGestureEventArgs> PinchCompleted;

        internal bool HasPinch
        {
            get { return PinchCompleted != null; }
        }

        internal void RaisePinchCompleted(UIElement element, double ratio)
        {
            PinchCompleted?.Invoke(element, new PinchGestureEventArgs { DistanceRatio = ratio });
        }
    }

    public static class GestureService
    {
        static readonly DependencyProperty GestureListenerProperty = new DependencyProperty(null);

        public static GestureListener GetGestureListener(DependencyObject element)
        {
            GestureListener listener = (GestureListener) element.GetValue(GestureListenerProperty);
            if (listener == null)
            {
                listener = new GestureListener();
                element.SetValue(GestureListenerProperty, listener);
            }
            return listener;
        }

        public static void SetGestureListener(DependencyObject element, GestureListener value)
        {
            element.SetValue(GestureListenerProperty, value);
        }

        internal static GestureListener Find(DependencyObject element)
        {
            return (GestureListener) element.GetValue(GestureListenerProperty);
        }
    }

    public interface ITransition
    {
        event EventHandler Completed;
        void Begin();
        void Stop();
    }

    // A transition that takes no time: Completed comes on the dispatcher right after Begin.
    sealed class Transition : ITransition
    {
        object run;

        public event EventHandler Completed;

        public void Begin()
        {
            Stop();
            run = Dispatcher.Main.Schedule(TimeSpan.Zero, () =>
            {
                run = null;
                Completed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Stop()
        {
            Dispatcher.Main.Cancel(run);
            run = null;
        }
    }

    public abstract class TransitionElement : DependencyObject
    {
        /// <summary>
        /// Every transition element returns the same zero-length transition, whatever its Mode and
        /// whatever element is passed, while the toolkit's transitions animate the element over
        /// time.
        /// </summary>
        public ITransition GetTransition(UIElement element)
        {
            return new Transition();
        }
    }

    public enum RotateTransitionMode
    {
        In180Clockwise
    }

    public enum SlideTransitionMode
    {
        SlideRightFadeOut
    }

    public enum SwivelTransitionMode
    {
        ForwardIn
    }

    public enum TurnstileTransitionMode
    {
        BackwardIn
    }

    public sealed class RotateTransition : TransitionElement
    {
        public RotateTransitionMode Mode { get; set; }
    }

    public sealed class SlideTransition : TransitionElement
    {
        public SlideTransitionMode Mode { get; set; }
    }

    public sealed class SwivelTransition : TransitionElement
    {
        public SwivelTransitionMode Mode { get; set; }
    }

    public sealed class TurnstileTransition : TransitionElement
    {
        public TurnstileTransitionMode Mode { get; set; }
    }

    public sealed class RollTransition : TransitionElement
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        double Opacity { get; set; }
        Color BackgroundColor { get; set; }
        Color ForegroundColor { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
        event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
    }

    [ContentProperty("Buttons")]
    public sealed class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            IsMenuEnabled = true;
            Opacity = 1;
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; set; }

        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }

        public event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;

        internal void RaiseStateChanged(bool menuVisible)
        {
            StateChanged?.Invoke(this, new ApplicationBarStateChangedEventArgs { IsMenuVisible = menuVisible });
        }
    }

    public sealed class ApplicationBarStateChangedEventArgs : EventArgs
    {
        public bool IsMenuVisible { get; internal set; }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem()
        {
            IsEnabled = true;
        }

        public string Text { get; set; }
        public bool IsEnabled { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Here this derives from ApplicationBarMenuItem. On the phone the two classes are separate and
    /// only share the IApplicationBarMenuItem interface, so a test such as "is
    /// ApplicationBarMenuItem" holds for icon buttons only in this stub.
    /// </summary>
    public sealed class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton()
        {
        }

        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public sealed class LaunchingEventArgs : EventArgs
    {
    }

    public sealed class ActivatedEventArgs : EventArgs
    {
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
    }

    public sealed class ClosingEventArgs : EventArgs
    {
    }

    public sealed class PhoneApplicationService : IApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// No method here raises Activated, so handlers for returning to the app never run under
        /// this stub.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
        }

        void IApplicationService.StopService()
        {
        }

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseDeactivated()
        {
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public static class SystemTray
    {
        static readonly DependencyProperty IsVisibleProperty = new DependencyProperty(true);

        public static bool GetIsVisible(DependencyObject element)
        {
            return (bool) element.GetValue(IsVisibleProperty);
        }

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.SetValue(IsVisibleProperty, isVisible);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Emulator.Report("launcher: EmailComposeTask To=" + Emulator.Quote(To) + " Subject=" + Emulator.Quote(Subject) + " Body=" + Emulator.Quote(Body));
        }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            Emulator.Report("launcher: MarketplaceDetailTask ContentIdentifier=" + Emulator.Quote(ContentIdentifier));
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Emulator.Report("launcher: MarketplaceReviewTask");
        }
    }
}
