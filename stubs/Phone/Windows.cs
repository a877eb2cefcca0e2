// Stands in for Silverlight's System.Windows core: dependency objects and attached values, elements and their tree
// (parent, Loaded/Unloaded, LayoutUpdated, SizeChanged, FindName), layout values, routed input events, the application.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using PhoneStub;

namespace System.Windows
{
    public sealed class DependencyProperty
    {
        internal readonly object DefaultValue;

        /// <summary>
        /// There is only an internal constructor here, with no default-value metadata beyond this
        /// one value and no change callbacks, and no DependencyProperty.Register or
        /// RegisterAttached, which Silverlight's class provides.
        /// </summary>
        internal DependencyProperty(object defaultValue)
        {
            DefaultValue = defaultValue;
        }
    }

    public class DependencyObject
    {
        Dictionary<DependencyProperty, object> values;

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Main; }
        }

        public object GetValue(DependencyProperty property)
        {
            object value;
            return values != null && values.TryGetValue(property, out value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// Storing a value here raises no change notification and applies no coercion, unlike a
        /// Silverlight dependency object.
        /// </summary>
        public void SetValue(DependencyProperty property, object value)
        {
            (values ?? (values = new Dictionary<DependencyProperty, object>()))[property] = value;
        }
    }

    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Main; }
        }
    }

    public class UIElement : DependencyObject
    {
        /// <summary>
        /// In this stub, Opacity below is a plain property that does not read or write this key, so
        /// GetValue(OpacityProperty) gives 1.0 whatever Opacity holds; in Silverlight, Opacity is
        /// the wrapper around this dependency property.
        /// </summary>
        public static readonly DependencyProperty OpacityProperty = new DependencyProperty(1.0);
        internal UIElement Owner;
        internal bool IsLoaded;
        static readonly UIElement[] none = new UIElement[0];

        public UIElement()
        {
            Opacity = 1;
        }

        public Visibility Visibility { get; set; }
        public double Opacity { get; set; }
        public Transform RenderTransform { get; set; }
        public bool UseLayoutRounding { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>
        /// Nothing is measured or arranged here; the only effect is the Emulator.QueueLayoutUpdated
        /// call, and only for a live element, whereas Silverlight runs layout synchronously.
        /// </summary>
        public void UpdateLayout()
        {
            if (IsLive)
            {
                Emulator.QueueLayoutUpdated();
            }
        }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return none; }
        }

        internal IEnumerable<UIElement> Subtree()
        {
            yield return this;
            foreach (UIElement child in VisualChildren)
            {
                foreach (UIElement e in child.Subtree())
                {
                    yield return e;
                }
            }
        }

        // In the tree of the page that the phone's frame shows.
        internal bool IsLive
        {
            get
            {
                UIElement root = this;
                while (root.Owner != null)
                {
                    root = root.Owner;
                }
                return root is PhoneApplicationFrame;
            }
        }

        internal static void SetOwner(UIElement child, UIElement owner)
        {
            if (child == null)
            {
                return;
            }
            if (owner == null)
            {
                child.Owner = null;
                foreach (UIElement e in new List<UIElement>(child.Subtree()))
                {
                    if (e.IsLoaded)
                    {
                        e.IsLoaded = false;
                        (e as FrameworkElement)?.RaiseUnloaded();
                    }
                }
                return;
            }
            if (child.Owner != null && child.Owner != owner)
            {
                throw new InvalidOperationException("Element is already the child of another element.");
            }
            child.Owner = owner;
            if (owner.IsLive)
            {
                child.Enter();
            }
        }

        // Joins the live tree: size checks, then Loaded, through the dispatcher.
        internal void Enter()
        {
            List<UIElement> joined = new List<UIElement>();
            foreach (UIElement e in Subtree())
            {
                if (!e.IsLoaded)
                {
                    e.IsLoaded = true;
                    joined.Add(e);
                }
            }
            foreach (UIElement e in joined)
            {
                (e as FrameworkElement)?.QueueSizeCheck();
            }
            foreach (UIElement e in joined)
            {
                FrameworkElement fe = e as FrameworkElement;
                if (fe != null)
                {
                    Dispatcher.Main.BeginInvoke(() => fe.RaiseLoaded());
                }
            }
        }

        // A finger's tap: routed from the element up through its ancestors.
        internal static void SimulateTap(UIElement target)
        {
            Route(target, e => e.MouseLeftButtonDown?.Invoke(e, new MouseButtonEventArgs()));
            Route(target, e => e.ManipulationStarted?.Invoke(e, new ManipulationStartedEventArgs()));
            ManipulationCompletedEventArgs completed = new ManipulationCompletedEventArgs { TotalManipulation = new ManipulationDelta() };
            Route(target, e => e.ManipulationCompleted?.Invoke(e, completed));
            for (UIElement e = target; e != null; e = e.Owner)
            {
                System.Windows.Controls.Primitives.ButtonBase button = e as System.Windows.Controls.Primitives.ButtonBase;
                if (button != null)
                {
                    Emulator.Guard(button.OnClick);
                    break;
                }
            }
            Route(target, e => e.Tap?.Invoke(e, new GestureEventArgs()));
        }

        static void Route(UIElement target, Action<UIElement> raise)
        {
            Emulator.Guard(() =>
            {
                for (UIElement e = target; e != null; e = e.Owner)
                {
                    raise(e);
                }
            });
        }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// Width and Height below keep their own fields, so GetValue on these keys stays NaN
        /// whatever the properties hold, unlike Silverlight, where the properties wrap these
        /// dependency properties.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = new DependencyProperty(double.NaN);
        public static readonly DependencyProperty HeightProperty = new DependencyProperty(double.NaN);
        Dictionary<string, object> names;
        internal ResourceDictionary resources;
        double width = double.NaN;
        double height = double.NaN;
        bool sizePending;
        Size reportedSize;

        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event EventHandler LayoutUpdated;
        public event SizeChangedEventHandler SizeChanged;

        public double Width
        {
            get { return width; }
            set { if (!width.Equals(value)) { width = value; QueueSizeCheck(); } }
        }

        public double Height
        {
            get { return height; }
            set { if (!height.Equals(value)) { height = value; QueueSizeCheck(); } }
        }

        // No layout: the size set, else the parent's; the page is the screen.
        public double ActualWidth
        {
            get { return Actual(true); }
        }

        public double ActualHeight
        {
            get { return Actual(false); }
        }

        /// <summary>
        /// Margin and alignment are ignored: an element without a set size takes its parent's full
        /// size, and 0 when it has no FrameworkElement parent.
        /// </summary>
        internal virtual double Actual(bool horizontal)
        {
            double value = horizontal ? width : height;
            if (!double.IsNaN(value))
            {
                return value;
            }
            FrameworkElement parent = Owner as FrameworkElement;
            return parent != null ? parent.Actual(horizontal) : 0;
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        internal void RegisterName(string name, object item)
        {
            (names ?? (names = new Dictionary<string, object>()))[name] = item;
        }

        // The names that LoadComponent registered on this element or an ancestor, else a named element in the tree.
        public object FindName(string name)
        {
            UIElement root = this;
            for (UIElement e = this; e != null; e = e.Owner)
            {
                object found;
                FrameworkElement fe = e as FrameworkElement;
                if (fe != null && fe.names != null && fe.names.TryGetValue(name, out found))
                {
                    return found;
                }
                root = e;
            }
            foreach (UIElement e in root.Subtree())
            {
                FrameworkElement fe = e as FrameworkElement;
                if (fe != null && fe.Name == name)
                {
                    return fe;
                }
            }
            return null;
        }

        internal void QueueSizeCheck()
        {
            if (sizePending)
            {
                return;
            }
            sizePending = true;
            Dispatcher.Main.BeginInvoke(() =>
            {
                sizePending = false;
                Size size = new Size(ActualWidth, ActualHeight);
                if (IsLive && !size.Equals(reportedSize))
                {
                    reportedSize = size;
                    SizeChanged?.Invoke(this, new SizeChangedEventArgs { NewSize = size });
                }
            });
        }

        internal void RaiseLoaded()
        {
            if (IsLoaded)
            {
                Loaded?.Invoke(this, new RoutedEventArgs());
            }
        }

        internal void RaiseUnloaded()
        {
            Unloaded?.Invoke(this, new RoutedEventArgs());
        }

        internal void RaiseLayoutUpdated()
        {
            LayoutUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum TextAlignment
    {
        Center,
        Left,
        Right
    }

    public enum TextWrapping
    {
        Wrap,
        NoWrap
    }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform)
        {
        }

        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this()
        {
            TopLeft = TopRight = BottomRight = BottomLeft = uniformRadius;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type) : this()
        {
            Value = type == GridUnitType.Auto ? 1 : value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }

        public bool IsAbsolute
        {
            get { return GridUnitType == GridUnitType.Pixel; }
        }

        public override string ToString()
        {
            string number = Emulator.Number(Value);
            return GridUnitType == GridUnitType.Auto ? "Auto" : GridUnitType == GridUnitType.Pixel ? number : Value == 1 ? "*" : number + "*";
        }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
            HasTimeSpan = true;
        }

        public static Duration Automatic
        {
            get { return new Duration(); }
        }

        public bool HasTimeSpan { get; private set; }
        public TimeSpan TimeSpan { get; private set; }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(object path)
        {
            Path = path as string;
            Property = path as DependencyProperty;
        }

        public string Path { get; private set; }
        internal DependencyProperty Property { get; private set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public bool Contains(object key)
        {
            return ContainsKey(key);
        }
    }

    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public sealed class ApplicationServiceContext
    {
    }

    public sealed class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception, bool handled)
        {
            ExceptionObject = exception;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
            // The phone's theme: dark, with the blue accent.
            Resources = new ResourceDictionary();
            Resources["PhoneBackgroundColor"] = Color.FromArgb(255, 0, 0, 0);
            Resources["PhoneAccentColor"] = Color.FromArgb(255, 0x1B, 0xA1, 0xE2);
            Resources["PhoneForegroundBrush"] = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            Resources["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            Resources["PhoneFontSizeNormal"] = 20.0;
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public IList ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal bool OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception, false);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator);
        }

        // The app's content file at that path (as packaged beside the app), or null.
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string file = Path.Combine(AppContext.BaseDirectory, Xaml.ResourcePath(uriResource));
            return File.Exists(file) ? new StreamResourceInfo(new MemoryStream(File.ReadAllBytes(file)), null) : null;
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    // The phone's screen, portrait whatever the page's orientation.
    public sealed class Content
    {
        public double ActualWidth
        {
            get { return Emulator.ScreenWidth; }
        }

        public double ActualHeight
        {
            get { return Emulator.ScreenHeight; }
        }
    }
}

namespace System.Windows.Resources
{
    public sealed class StreamResourceInfo
    {
        /// <summary>
        /// The content type is dropped: this stub has no ContentType property, unlike Silverlight's
        /// StreamResourceInfo, which keeps it.
        /// </summary>
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
