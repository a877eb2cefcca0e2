using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace App
{
    /// <summary>
    /// What the XAML compiler makes of XAML/MainPage.xaml: the named elements the page's code uses.
    /// </summary>
    public sealed partial class MainPage2
    {
        internal Storyboard pulseStoryboard;
        internal ColorAnimationUsingKeyFrames colorAnimation;
        internal Grid rootGrid;
        internal Grid optionsGrid;
        internal StackPanel confirmPanel;
        internal Border confirmBorder;
        internal Button cancelButton;
        internal Border cancelBorder;
        internal Button confirmButton;
        internal ScrollViewer boardScroll;
        internal Grid boardGrid;
        internal ProgressBar loadingBar;
        internal Image splashImage;
        private bool contentLoaded;

        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (contentLoaded)
                return;

            contentLoaded = true;
            Application.LoadComponent(this, new System.Uri("/App;component/XAML/MainPage.xaml", System.UriKind.Relative));

            pulseStoryboard = (Storyboard) FindName("pulseStoryboard");
            colorAnimation = (ColorAnimationUsingKeyFrames) FindName("colorAnimation");
            rootGrid = (Grid) FindName("rootGrid");
            optionsGrid = (Grid) FindName("optionsGrid");
            confirmPanel = (StackPanel) FindName("confirmPanel");
            confirmBorder = (Border) FindName("confirmBorder");
            cancelButton = (Button) FindName("cancelButton");
            cancelBorder = (Border) FindName("cancelBorder");
            confirmButton = (Button) FindName("confirmButton");
            boardScroll = (ScrollViewer) FindName("boardScroll");
            boardGrid = (Grid) FindName("boardGrid");
            loadingBar = (ProgressBar) FindName("loadingBar");
            splashImage = (Image) FindName("splashImage");
        }
    }
}
