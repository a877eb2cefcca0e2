// The session inside its load context: creates the app, lets the phone stand-in launch it, runs one command line per
// user action and prints what happened (the phone's reports) and then the screen: the shown page's visible elements,
// one a line, indented, with what a person sees of them, and the application bar.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStub;

namespace PhoneHost
{
    static class Driver
    {
        const string Commands = "show [NAME], tap NAME-or-TEXT, bar TEXT, back, rotate landscape|portrait, pinch RATIO, wait SECONDS, quit";

        static object[] Start()
        {
            Emulator.Guard(() => new App.App2());
            if (!Emulator.Closed)
            {
                Emulator.Launch();
            }
            Emulator.Settle();
            return new object[] { Output(null), new Func<string, string>(Run), new Func<bool>(() => Emulator.Closed) };
        }

        static string Run(string line)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            double number;
            bool isNumber = double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            if (line.Length == 0)
            {
                return "";
            }
            if (Emulator.Closed)
            {
                return "the app is closed\n";
            }
            switch (command)
            {
                case "show":
                    if (argument.Length == 0)
                    {
                        return Output(null);
                    }
                    UIElement named = Find(argument, false);
                    return named == null ? Missing(argument) : Output(named);
                case "tap":
                    UIElement target = Find(argument, true);
                    if (target == null)
                    {
                        return Missing(argument);
                    }
                    Emulator.Tap(target);
                    break;
                case "bar":
                    ApplicationBarMenuItem item = BarItem(argument);
                    if (item == null)
                    {
                        return "no such application bar item: " + argument + "\n";
                    }
                    if (!item.IsEnabled)
                    {
                        return "application bar item disabled: " + argument + "\n";
                    }
                    Emulator.Click(item);
                    break;
                case "back":
                    Emulator.Back();
                    break;
                case "rotate":
                    if (argument != "landscape" && argument != "portrait")
                    {
                        return "usage: rotate landscape|portrait\n";
                    }
                    Emulator.Rotate(argument == "landscape");
                    break;
                case "pinch":
                    if (!isNumber)
                    {
                        return "usage: pinch RATIO\n";
                    }
                    if (!Emulator.Pinch(number))
                    {
                        return "nothing on the page listens for a pinch\n";
                    }
                    break;
                case "wait":
                    if (!isNumber || number < 0)
                    {
                        return "usage: wait SECONDS\n";
                    }
                    Emulator.Wait(TimeSpan.FromSeconds(number));
                    break;
                case "quit":
                    Emulator.Quit();
                    break;
                default:
                    return "unknown command: " + command + " (" + Commands + ")\n";
            }
            Emulator.Settle();
            return Output(null);
        }

        // The phone's reports, then the screen (or one element's subtree).
        static string Output(UIElement element)
        {
            StringBuilder text = new StringBuilder();
            foreach (string report in Emulator.TakeReports())
            {
                text.Append(report).Append('\n');
            }
            PhoneApplicationPage page = Emulator.Page;
            if (Emulator.Closed || page == null)
            {
                return text.ToString();
            }
            if (element != null)
            {
                Render(text, element, 0);
                return text.ToString();
            }
            text.Append("page ").Append(Emulator.PagePath).Append(" (").Append(Emulator.Landscape ? "landscape" : "portrait").Append(")\n");
            Render(text, page.Content, 0);
            ApplicationBar bar = page.ApplicationBar as ApplicationBar;
            if (bar != null && bar.IsVisible)
            {
                text.Append("appbar: ").Append(Items(bar.Buttons)).Append('\n');
                if (bar.IsMenuEnabled && bar.MenuItems.Count > 0)
                {
                    text.Append("menu: ").Append(Items(bar.MenuItems)).Append('\n');
                }
            }
            return text.ToString();
        }

        static string Items(System.Collections.IList items)
        {
            return string.Join(" | ", items.Cast<ApplicationBarMenuItem>().Select(i => i.Text + (i.IsEnabled ? "" : " (disabled)")));
        }

        static List<UIElement> Visible(UIElement element)
        {
            return Emulator.Children(element).Where(e => e.Visibility == Visibility.Visible).ToList();
        }

        // One line an element, with its size where one is set. A canvas of bare elements (a board's cell) takes one
        // line; many unnamed look-alikes without text (decoration) are counted.
        static void Render(StringBuilder text, UIElement element, int depth)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
            {
                return;
            }
            FrameworkElement fe = (FrameworkElement) element;
            text.Append(' ', depth * 2).Append(Describe(element));
            if (!double.IsNaN(fe.Width) || !double.IsNaN(fe.Height))
            {
                text.Append(" size=").Append(Size(fe.Width)).Append('x').Append(Size(fe.Height));
            }
            List<UIElement> children = Visible(element);
            if (element is Canvas && children.Count > 0 && children.All(c => Visible(c).Count == 0))
            {
                text.Append(": ").Append(string.Join(", ", children.Select(Describe))).Append('\n');
                return;
            }
            if (children.Count >= 5 && children.All(c => c.GetType() == children[0].GetType() && string.IsNullOrEmpty(((FrameworkElement) c).Name) && !HasText(c)))
            {
                text.Append(": ").Append(children.Count).Append(" x ").Append(children[0].GetType().Name).Append('\n');
                return;
            }
            text.Append('\n');
            foreach (UIElement child in children)
            {
                Render(text, child, depth + 1);
            }
        }

        static string Size(double length)
        {
            return double.IsNaN(length) ? "auto" : Emulator.Number(length);
        }

        static bool HasText(UIElement element)
        {
            return TextOf(element) != null || Visible(element).Any(HasText);
        }

        static string TextOf(UIElement element)
        {
            TextBlock block = element as TextBlock;
            ContentControl control = element as ContentControl;
            if (block != null)
            {
                return block.Text;
            }
            return control != null && control.Content != null && !(control.Content is UIElement) ? control.Content.ToString() : null;
        }

        static string Describe(UIElement element)
        {
            FrameworkElement fe = (FrameworkElement) element;
            StringBuilder text = new StringBuilder(element.GetType().Name);
            if (!string.IsNullOrEmpty(fe.Name))
            {
                text.Append(' ').Append(fe.Name);
            }
            ToggleButton toggle = element as ToggleButton;
            if (toggle != null)
            {
                text.Append(element is RadioButton ? (toggle.IsChecked == true ? " (o)" : " ( )") : (toggle.IsChecked == true ? " [x]" : " [ ]"));
            }
            string shown = TextOf(element);
            if (shown != null)
            {
                text.Append(" \"").Append(shown.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n")).Append('"');
            }
            if (element is Image && Source((Image) element) != null)
            {
                text.Append(' ').Append(Source((Image) element));
            }
            Shape shape = element as Shape;
            if (shape != null && shape.Fill is SolidColorBrush)
            {
                text.Append(" fill=").Append(((SolidColorBrush) shape.Fill).Color);
            }
            Brush background = element is Panel ? ((Panel) element).Background : element is Border ? ((Border) element).Background
                : element is Control ? ((Control) element).Background : null;
            if (background is SolidColorBrush && ((SolidColorBrush) background).Color.A > 0)
            {
                text.Append(" bg=").Append(((SolidColorBrush) background).Color);
            }
            Grid grid = element as Grid;
            if (grid != null && grid.RowDefinitions.Count > 0)
            {
                text.Append(" rows=").Append(Lengths(grid.RowDefinitions.Select(r => r.Height)));
            }
            if (grid != null && grid.ColumnDefinitions.Count > 0)
            {
                text.Append(" cols=").Append(Lengths(grid.ColumnDefinitions.Select(c => c.Width)));
            }
            if (element is ProgressBar && ((ProgressBar) element).IsIndeterminate)
            {
                text.Append(" busy");
            }
            if (element.Opacity < 1)
            {
                text.Append(" opacity=").Append(Emulator.Number(element.Opacity));
            }
            return text.ToString();
        }

        // "Auto,*,90"; a run of equal lengths as "Auto(x5)".
        static string Lengths(IEnumerable<GridLength> lengths)
        {
            List<string> parts = new List<string>();
            string last = null;
            int run = 0;
            foreach (string length in lengths.Select(l => l.ToString()).Concat(new string[] { null }))
            {
                if (length == last)
                {
                    run++;
                    continue;
                }
                if (last != null)
                {
                    parts.Add(run > 1 ? last + "(x" + run + ")" : last);
                }
                last = length;
                run = 1;
            }
            return string.Join(",", parts);
        }

        static string Missing(string what)
        {
            bool hidden = Emulator.Page != null && Emulator.Page.FindName(what) is UIElement;
            return (hidden ? "not visible: " : "no such element: ") + what + "\n";
        }

        // A visible element of the shown page by name, else (for a tap) one showing that text or image: all of it,
        // else all of it ignoring case, else a part of it.
        static UIElement Find(string what, bool byText)
        {
            List<UIElement> shown = new List<UIElement>();
            Collect(Emulator.Page, shown);
            UIElement found = shown.FirstOrDefault(e => ((FrameworkElement) e).Name == what);
            if (found != null || !byText)
            {
                return found;
            }
            return shown.FirstOrDefault(e => Shows(e) == what)
                ?? shown.FirstOrDefault(e => string.Equals(Shows(e), what, StringComparison.OrdinalIgnoreCase))
                ?? shown.FirstOrDefault(e => Shows(e) != null && Shows(e).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        // Its text, or an image's source.
        static string Shows(UIElement element)
        {
            Image image = element as Image;
            return image != null ? Source(image) : TextOf(element);
        }

        static string Source(Image image)
        {
            BitmapImage bitmap = image.Source as BitmapImage;
            return bitmap != null && bitmap.UriSource != null ? bitmap.UriSource.OriginalString : null;
        }

        static void Collect(UIElement element, List<UIElement> shown)
        {
            if (element != null && element.Visibility == Visibility.Visible)
            {
                shown.Add(element);
                foreach (UIElement child in Emulator.Children(element))
                {
                    Collect(child, shown);
                }
            }
        }

        static ApplicationBarMenuItem BarItem(string text)
        {
            PhoneApplicationPage page = Emulator.Page;
            ApplicationBar bar = page == null ? null : page.ApplicationBar as ApplicationBar;
            if (bar == null || !bar.IsVisible)
            {
                return null;
            }
            IEnumerable<object> items = bar.IsMenuEnabled ? bar.Buttons.Cast<object>().Concat(bar.MenuItems.Cast<object>()) : bar.Buttons.Cast<object>();
            return items.Cast<ApplicationBarMenuItem>().FirstOrDefault(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase));
        }
    }
}
