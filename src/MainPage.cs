/*
 * Shows an info page with a side or footer panel that moves with the device orientation. It fills
 * a text block with counters from AppState and offers email feedback, store review and store
 * detail tasks. Named elements are bound in InitializeComponent, which the constructor calls
 * before anything touches them.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Tasks;

namespace App
{
    public sealed class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal Grid ContentGrid;
        internal RowDefinition FooterRow;
        internal Grid TitleGrid;
        internal StackPanel InfoPanel;
        internal TextBlock AppInfoText;
        internal TextBlock VersionText;
        private bool contentLoaded;

        /// <summary>
        /// The width or height, in layout units, given to whichever panel slot ApplyOrientation
        /// opens.
        /// </summary>
        private int panelSize = 90;

        public MainPage()
        {
            InitializeComponent();

            ApplyOrientation(Orientation);
            OrientationChanged += OnOrientationChanged;

            IsolatedStorageExtensions.GetValue<int>(IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(544), 5);

            // Sets an opaque black background and an opaque white foreground; ApplicationBar must
            // come from the loaded markup, or these lines throw.
            ApplicationBar.BackgroundColor = Color.FromArgb(255, 0, 0, 0);
            ApplicationBar.ForegroundColor = Color.FromArgb(255, 255, 255, 255);

            // The counters are read once here, so later changes to AppState are not shown until a
            // new page is built.
            AppInfoText.Text = System.String.Format(StringPool.ReadPackedString(555), AppResources.PRGNAME, AppResources.Letter, AppState.LaunchCount, AppState.ErrorCount, AppState.RetryCount, StringPool.ReadPackedString(606));
        }

        /// <summary>
        /// ContentGrid needs at least three rows and three columns. Landscape collapses row 2 and
        /// opens column 0 for LandscapeRight or column 2 otherwise, each at panelSize. Portrait
        /// opens row 2 at panelSize and collapses both side columns.
        /// </summary>
        private void ApplyOrientation(Microsoft.Phone.Controls.PageOrientation orientation)
        {
            switch (orientation)
            {
                case Microsoft.Phone.Controls.PageOrientation.Landscape:
                case Microsoft.Phone.Controls.PageOrientation.LandscapeLeft:
                case Microsoft.Phone.Controls.PageOrientation.LandscapeRight:
                    ContentGrid.RowDefinitions[2].Height = new System.Windows.GridLength(0);
                    if (orientation == Microsoft.Phone.Controls.PageOrientation.LandscapeRight)
                    {
                        ContentGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(panelSize);
                        ContentGrid.ColumnDefinitions[2].Width = new System.Windows.GridLength(0);
                    }
                    else
                    {
                        ContentGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(0);
                        ContentGrid.ColumnDefinitions[2].Width = new System.Windows.GridLength(panelSize);
                    }

                    break;
                default:
                    ContentGrid.RowDefinitions[2].Height = new System.Windows.GridLength(panelSize);

                    ContentGrid.ColumnDefinitions[0].Width = new System.Windows.GridLength(0);
                    ContentGrid.ColumnDefinitions[2].Width = new System.Windows.GridLength(0);

                    break;
            }

            ContentGrid.UpdateLayout();
        }

        private void OnOrientationChanged(object sender, Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            // Deferred through the dispatcher so that the layout change runs after the orientation
            // event has returned.
            Dispatcher.BeginInvoke(() => ApplyOrientation(e.Orientation));
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var target = sender as Image;
            if (target != null)
            {
                // The tapped image's Tag supplies the store content identifier; a Tag that is not
                // a string yields null.
                if (target != null) new MarketplaceDetailTask { ContentIdentifier = target.Tag as string }.Show();
            }
        }

        private void BClick0(object sender, EventArgs e)
        {
            // The recipient comes from the string pool and the subject from
            // AppState.FeedbackSubject.
            new EmailComposeTask { To = StringPool.ReadPackedString(359), Subject = AppState.FeedbackSubject }.Show();
        }

        private void BClick1(object sender, EventArgs e)
        {
            new MarketplaceReviewTask().Show();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (contentLoaded)
                return;

            contentLoaded = true;
            Application.LoadComponent(this, new System.Uri(StringPool.ReadPackedString(402), System.UriKind.Relative));

            ContentGrid = (Grid) FindName(StringPool.ReadPackedString(64));
            FooterRow = (RowDefinition) FindName(StringPool.ReadPackedString(451));
            TitleGrid = (Grid) FindName(StringPool.ReadPackedString(474));
            InfoPanel = (StackPanel) FindName(StringPool.ReadPackedString(499));
            AppInfoText = (TextBlock) FindName(StringPool.ReadPackedString(520));
            VersionText = (TextBlock) FindName(StringPool.ReadPackedString(531));
        }
    }
}
