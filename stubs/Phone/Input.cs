// Stands in for Silverlight's System.Windows.Input: the event data of a finger's tap (mouse button, manipulation, tap gesture).
namespace System.Windows.Input
{
    public sealed class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class ManipulationStartedEventArgs : RoutedEventArgs
    {
    }

    // A tap moves and scales nothing.
    public sealed class ManipulationDelta
    {
        public Point Scale { get; internal set; }
        public Point Translation { get; internal set; }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public ManipulationDelta TotalManipulation { get; internal set; }
    }

    public sealed class GestureEventArgs : RoutedEventArgs
    {
    }
}
