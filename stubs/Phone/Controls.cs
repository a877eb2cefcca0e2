// Stands in for Silverlight's System.Windows.Controls (and .Primitives): panels, Grid with its rows and columns,
// Canvas, Border, text, images, buttons, check and radio boxes, the scroll viewer, user controls and pages.
// State in plain properties; no layout, no templates.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            UIElement.SetOwner(item, owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            UIElement.SetOwner(this[index], null);
            UIElement.SetOwner(item, owner);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            UIElement.SetOwner(item, null);
        }

        protected override void ClearItems()
        {
            List<UIElement> items = new List<UIElement>(this);
            base.ClearItems();
            foreach (UIElement item in items)
            {
                UIElement.SetOwner(item, null);
            }
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public Brush Background { get; set; }
        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(0.0);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(0);

        public static double GetLeft(UIElement element)
        {
            return (double) element.GetValue(LeftProperty);
        }

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }

        public static double GetTop(UIElement element)
        {
            return (double) element.GetValue(TopProperty);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetValue(TopProperty, length);
        }

        public static void SetZIndex(UIElement element, int value)
        {
            element.SetValue(ZIndexProperty, value);
        }
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public sealed class RowDefinition : DependencyObject
    {
        internal Grid Grid;

        public RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Height { get; set; }

        public double ActualHeight
        {
            // A row that is not absolute reports the whole grid's ActualHeight in this stub,
            // whatever the other rows take; in Silverlight, layout shares the grid's height out
            // among its rows.
            get { return Height.IsAbsolute ? Height.Value : Grid == null ? 0 : Grid.ActualHeight; }
        }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        internal Grid Grid;

        public ColumnDefinition()
        {
            Width = new GridLength(1, GridUnitType.Star);
        }

        public GridLength Width { get; set; }

        public double ActualWidth
        {
            // Any column that is not absolute likewise claims the whole grid's ActualWidth here,
            // where Silverlight's layout divides the width among the columns.
            get { return Width.IsAbsolute ? Width.Value : Grid == null ? 0 : Grid.ActualWidth; }
        }
    }

    public sealed class RowDefinitionCollection : Collection<RowDefinition>
    {
        readonly Grid grid;

        internal RowDefinitionCollection(Grid grid)
        {
            this.grid = grid;
        }

        protected override void InsertItem(int index, RowDefinition item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
        }
    }

    public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition>
    {
        readonly Grid grid;

        internal ColumnDefinitionCollection(Grid grid)
        {
            this.grid = grid;
        }

        protected override void InsertItem(int index, ColumnDefinition item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
        }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty(0);
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty(0);
        public static readonly DependencyProperty RowSpanProperty = new DependencyProperty(1);
        public static readonly DependencyProperty ColumnSpanProperty = new DependencyProperty(1);

        public Grid()
        {
            RowDefinitions = new RowDefinitionCollection(this);
            ColumnDefinitions = new ColumnDefinitionCollection(this);
        }

        public RowDefinitionCollection RowDefinitions { get; private set; }
        public ColumnDefinitionCollection ColumnDefinitions { get; private set; }

        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetValue(RowProperty, value);
        }

        public static void SetColumn(FrameworkElement element, int value)
        {
            element.SetValue(ColumnProperty, value);
        }

        public static void SetRowSpan(FrameworkElement element, int value)
        {
            element.SetValue(RowSpanProperty, value);
        }

        public static void SetColumnSpan(FrameworkElement element, int value)
        {
            element.SetValue(ColumnSpanProperty, value);
        }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        UIElement child;

        public Brush Background { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }

        public UIElement Child
        {
            get { return child; }
            set { UIElement.SetOwner(child, null); UIElement.SetOwner(value, this); child = value; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return child == null ? base.VisualChildren : new[] { child }; }
        }
    }

    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set { UIElement.SetOwner(content as UIElement, null); UIElement.SetOwner(value as UIElement, this); content = value; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { UIElement child = content as UIElement; return child == null ? base.VisualChildren : new[] { child }; }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        UIElement content;

        public UIElement Content
        {
            get { return content; }
            set { UIElement.SetOwner(content, null); UIElement.SetOwner(value, this); content = value; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return content == null ? base.VisualChildren : new[] { content }; }
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }
    }

    public sealed class Button : Primitives.ButtonBase
    {
    }

    public class CheckBox : Primitives.ToggleButton
    {
    }

    public sealed class RadioButton : Primitives.ToggleButton
    {
        // Checks itself and unchecks the radio buttons beside it.
        internal override void Toggle()
        {
            Panel panel = Owner as Panel;
            if (panel != null)
            {
                foreach (UIElement sibling in panel.Children)
                {
                    RadioButton other = sibling as RadioButton;
                    if (other != null && other != this)
                    {
                        other.IsChecked = false;
                    }
                }
            }
            IsChecked = true;
        }
    }

    public sealed class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public enum ScrollBarVisibility
    {
        Disabled,
        Auto
    }

    public sealed class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
        public double VerticalOffset { get; private set; }

        public void ScrollToVerticalOffset(double offset)
        {
            // The offset is stored as given, even if it is negative or past the content;
            // Silverlight's ScrollViewer keeps VerticalOffset between 0 and its ScrollableHeight.
            VerticalOffset = offset;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Toggle();
            Click?.Invoke(this, new RoutedEventArgs());
        }

        internal virtual void Toggle()
        {
        }
    }

    public class ToggleButton : ButtonBase
    {
        public ToggleButton()
        {
            IsChecked = false;
        }

        public bool? IsChecked { get; set; }

        internal override void Toggle()
        {
            IsChecked = IsChecked != true;
        }
    }
}
