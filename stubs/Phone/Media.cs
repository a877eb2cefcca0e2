// Stands in for Silverlight's System.Windows.Media (colours, brushes, transforms), .Imaging (bitmaps that keep their
// source), .Animation (storyboards that only keep time: Completed comes on the dispatcher's clock when the longest child
// has run; no value is animated) and System.Windows.Shapes.
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Threading;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(255, 0, 0, 0); }
        }

        public static Color White
        {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }

        public static Color Red
        {
            get { return Color.FromArgb(255, 255, 0, 0); }
        }

        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public sealed class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }

    public enum Stretch
    {
        UniformToFill
    }

    public abstract class Transform : DependencyObject
    {
    }

    public sealed class ScaleTransform : Transform
    {
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }

    public sealed class RotateTransform : Transform
    {
        public static readonly DependencyProperty AngleProperty = new DependencyProperty(0.0);

        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        /// <summary>
        /// The size is ignored and no pixels are kept, unlike Silverlight, whose WriteableBitmap
        /// holds a Pixels array of that width times height.
        /// </summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
        }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }
        public bool AutoReverse { get; set; }

        // How long one run takes: its Duration, else what its content needs; twice that when it reverses.
        internal TimeSpan Length
        {
            get { return TimeSpan.FromTicks((Duration.HasTimeSpan ? Duration.TimeSpan : NaturalLength).Ticks * (AutoReverse ? 2 : 1)); }
        }

        internal virtual TimeSpan NaturalLength
        {
            get { return TimeSpan.Zero; }
        }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        object run;

        public TimelineCollection Children { get; } = new TimelineCollection();

        public event EventHandler Completed;

        internal override TimeSpan NaturalLength
        {
            get
            {
                TimeSpan longest = TimeSpan.Zero;
                foreach (Timeline child in Children)
                {
                    longest = child.Length > longest ? child.Length : longest;
                }
                return longest;
            }
        }

        public void Begin()
        {
            Stop();
            run = Dispatcher.Main.Schedule(Length, () =>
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

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline timeline, PropertyPath path)
        {
            timeline.TargetProperty = path;
        }
    }

    /// <summary>
    /// Without a Duration this takes no time here, while Silverlight runs such an animation for one
    /// second. A storyboard that holds only such animations therefore completes at once.
    /// </summary>
    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }
    }

    public abstract class ColorKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public Color Value { get; set; }
    }

    public sealed class LinearColorKeyFrame : ColorKeyFrame
    {
    }

    public sealed class ColorKeyFrameCollection : Collection<ColorKeyFrame>
    {
    }

    [ContentProperty("KeyFrames")]
    public sealed class ColorAnimationUsingKeyFrames : Timeline
    {
        public ColorKeyFrameCollection KeyFrames { get; } = new ColorKeyFrameCollection();

        // Without a Duration it lasts until its last key time.
        internal override TimeSpan NaturalLength
        {
            get
            {
                TimeSpan last = TimeSpan.Zero;
                foreach (ColorKeyFrame frame in KeyFrames)
                {
                    last = frame.KeyTime.TimeSpan > last ? frame.KeyTime.TimeSpan : last;
                }
                return last;
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public System.Windows.Media.Brush Fill { get; set; }
        public System.Windows.Media.Brush Stroke { get; set; }
    }

    public sealed class Rectangle : Shape
    {
    }

    public sealed class Ellipse : Shape
    {
    }
}
