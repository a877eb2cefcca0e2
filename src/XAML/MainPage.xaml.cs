/*
 * Runs a puzzle game screen: a board of tapped cells, a tile-based level selector, help and
 * message overlays, a confirmation panel and an application bar. Each navigation to the page sets
 * a flag, and the next layout pass queues InitPage, which loads settings, checks the stored
 * version record and then either restores the saved puzzle from "cur1.txt" or starts the first
 * level. Starting a level clears the board and starts a thread whose only work is posted back to
 * the dispatcher: it looks the puzzle up in menuTree and raises mainevent with Mode.Auto, and
 * OnMainEvent answers by building the grid. Tapping a selector tile raises Mode.On, which starts
 * that level. A change in the reported cell state shows a message and records a pending action in
 * restart, so the next tap on that message either loads nextLevel or undoes every move.
 * currentPuzzle and nextLevel are static so that the static SaveState, called when the page
 * unloads, can write them out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;

namespace App
{
    public sealed partial class MainPage2 : PhoneApplicationPage
    {
        /// <summary>
        /// Replaced on every level start, restore or random level; while it is non-null a board
        /// counts as shown, which InitPage, OpenLevelSelector and OnBackKeyPress all test.
        /// </summary>
        BoardView boardView;
        /// <summary>
        /// Grid built by boardView.BuildGrid for the current puzzle; it sits in boardGrid at
        /// z-index 3, above the particle field at z-index 0.
        /// </summary>
        Grid gameGrid;
        /// <summary>
        /// Optional background that exists only while AppSettings2.particles is above 0; it is
        /// re-added after every boardGrid.Children.Clear so that it survives board rebuilds.
        /// </summary>
        ParticleField particleField;
        /// <summary>
        /// Non-null only while the level selector is on screen; in that state the back key closes
        /// the selector and BuildApplicationBar hides the bar.
        /// </summary>
        TileMenu tileMenu;
        public delegate void MainEventHandler(object sender, ModelHolder e);
        /// <summary>
        /// Carries work from the deferred loaders back into OnMainEvent: Mode.On starts a level and
        /// Mode.Auto shows the one that was looked up.
        /// </summary>
        public event MainEventHandler mainevent = null;
        /// <summary>
        /// Help and message overlays are null whenever they are not shown, and each Remove method
        /// resets its field to null.
        /// </summary>
        Border helpBorder = null;
        Border messageBorder = null;
        /// <summary>
        /// Set only for a message that fades out; a pulsing message leaves it null.
        /// </summary>
        Storyboard fadeStoryboard = null;
        Thread loadThread;
        /// <summary>
        /// Set by ShowLevelSelector to the listed item whose Label equals the selected label, or to
        /// null when none matches.
        /// </summary>
        MenuTile selectedTile;
        Thread selectorThread;
        /// <summary>
        /// 0 when the selector lists top-level items, 2 when it lists the levels of the current
        /// category and group.
        /// </summary>
        int selectorDepth;
        /// <summary>
        /// The list that ShowLevelSelectorInBackground turns into tiles; it must be assigned before
        /// the selector thread starts.
        /// </summary>
        List<MenuTile> selectorItems;
        /// <summary>
        /// Pixels given to the bottom row in portrait or to one side column in landscape by
        /// ApplyOrientation.
        /// </summary>
        int sideBarSize = 90;
        public static LevelResult currentPuzzle = null;
        /// <summary>
        /// Written as the "tokens=" line of the save file and read back on restore. After a win it
        /// names the level that a tap on the message loads; it is set from a tile's Next, from
        /// GetStatusMessage and from the save file.
        /// </summary>
        public static string nextLevel = "";
        /// <summary>
        /// selectedCategory, selectedGroup and selectedLevel form the three-part path that
        /// menuTree.FindTarget resolves to a puzzle.
        /// </summary>
        string selectedLevel;
        string selectedGroup;
        string selectedCategory;
        MenuTree menuTree;
        ApplicationBarIconButton levelsButton;
        ApplicationBarIconButton restartButton;
        ApplicationBarIconButton undoButton;
        ApplicationBarIconButton helpButton;
        ApplicationBarMenuItem randomMenuItem;
        ApplicationBarMenuItem settingsMenuItem;
        ApplicationBarMenuItem aboutMenuItem;
        ApplicationBarMenuItem buyMenuItem;
        /// <summary>
        /// Last cell state handled by OnCellTapped; only a change from this value shows a message
        /// or plays a sound, so a repeated report of the same state does nothing.
        /// </summary>
        int lastState;
        /// <summary>
        /// Pending action for the next tap on the message overlay: 1 loads nextLevel, -1 undoes
        /// every move and 0 does nothing.
        /// </summary>
        int restart;
        /// <summary>
        /// 0 means the board fills the scroll viewer; each step up to 5 scales it by 1.2, so the
        /// largest board is about 2.49 times the fitted size.
        /// </summary>
        public int zoomLevel = 0;
        /// <summary>
        /// Set by OnNavigatedTo and cleared by the next LayoutUpdated, so InitPage runs once per
        /// navigation and only after a layout pass.
        /// </summary>
        bool navigated;

        public MainPage2()
        {
            lastState = 0;
            zoomLevel = 0;
            InitializeComponent();
            // ApplyOrientation resizes rows and columns of rootGrid, so it has to come after
            // InitializeComponent creates that grid.
            ApplyOrientation(Orientation);
            splashImage.Source = new BitmapImage(new Uri("/Content/Images/InitPage/random-cell.png", UriKind.Relative));
            ShowLoading(true);
            UpdateLayout();
            rootGrid.Background = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            // The board grid gets a nearly invisible brush (alpha 1 of 255) rather than none,
            // because a null background leaves its empty areas out of hit testing.
            boardGrid.Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            boardGrid.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
            OrientationChanged += new EventHandler<OrientationChangedEventArgs>(OnOrientationChanged);
            Unloaded += new RoutedEventHandler(MainPage_Unloaded);
            // This handler is what eventually runs InitPage, by way of the navigated flag.
            LayoutUpdated += new EventHandler(MainPage_LayoutUpdated);
        }

        /// <summary>
        /// Only one help overlay exists at a time, so an older one is removed first. The text panel
        /// sits in the third row, below fixed rows of 70 and 16 pixels, inside a grey backdrop of
        /// alpha 100 at z-index 10 above the board. Any tap on the backdrop removes it.
        /// </summary>
        public void ShowHelp(string text)
        {
            if (helpBorder != null)
            {
                RemoveHelp();
            }
            Grid g = new Grid();
            Border b = new Border();
            TextBlock t = new TextBlock();
            b.Background = new SolidColorBrush(Color.FromArgb(252, 250, 250, 190));
            b.BorderThickness = new Thickness(0, 0, 0, 0);
            b.Margin = new Thickness(20, 5, 20, 20);
            b.Padding = new Thickness(5, 5, 5, 1);
            b.CornerRadius = new CornerRadius(18);
            t.HorizontalAlignment = HorizontalAlignment.Stretch;
            t.VerticalAlignment = VerticalAlignment.Center;
            t.TextAlignment = TextAlignment.Left;
            t.TextWrapping = TextWrapping.Wrap;
            t.FontSize = 20;
            t.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            g.RowDefinitions.Add(new RowDefinition());
            g.RowDefinitions.Add(new RowDefinition());
            g.RowDefinitions.Add(new RowDefinition());
            g.RowDefinitions[0].Height = new GridLength(70);
            g.RowDefinitions[1].Height = new GridLength(16);
            b.Child = t;
            t.Text = text;
            g.Children.Add(b);
            Grid.SetRow(b, 2);
            helpBorder = new Border();
            helpBorder.Background = new SolidColorBrush(Color.FromArgb(100, 128, 128, 128));
            helpBorder.BorderThickness = new Thickness(0, 0, 0, 0);
            helpBorder.CornerRadius = new CornerRadius(18);
            helpBorder.MouseLeftButtonDown += new MouseButtonEventHandler(help_MouseLeftButtonDown);
            helpBorder.Child = g;
            boardGrid.Children.Add(helpBorder);
            Canvas.SetZIndex(helpBorder, 10);
        }

        /// <summary>
        /// Does nothing when no help overlay is shown; it checks Children before removing in case
        /// the board grid was cleared in the meantime.
        /// </summary>
        private void RemoveHelp()
        {
            if (helpBorder != null)
            {
                if (boardGrid.Children.Contains(helpBorder))
                {
                    boardGrid.Children.Remove(helpBorder);
                }
                helpBorder = null;
            }
        }

        private void help_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RemoveHelp();
        }

        /// <summary>
        /// An existing message is always removed first, so calling this with an empty string just
        /// clears the overlay. changeColor gives an opaque panel centred on the board with a
        /// 20-pixel text margin; otherwise the panel has alpha 200 and sits at the top right.
        /// playOneShot makes the text pulse until the message is removed; otherwise the overlay
        /// fades over 20 seconds and then removes itself.
        /// </summary>
        public void ShowMessage(string text, bool changeColor = false, bool playOneShot = false)
        {
            if (messageBorder != null)
            {
                RemoveMessage();
            }
            if (text == "")
            {
                return;
            }
            Border b1 = new Border();
            TextBlock t = new TextBlock();
            t.Name = "Someone";
            b1.BorderThickness = new Thickness(0, 0, 0, 0);
            b1.Margin = new Thickness(6, 6, 6, 6);
            b1.Padding = new Thickness(5, 5, 5, 5);
            b1.CornerRadius = new CornerRadius(10);
            t.HorizontalAlignment = HorizontalAlignment.Center;
            t.VerticalAlignment = VerticalAlignment.Center;
            t.TextAlignment = TextAlignment.Center;
            t.TextWrapping = TextWrapping.Wrap;
            t.FontSize = 18;
            t.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            b1.Child = t;
            t.Text = text;
            messageBorder = new Border();
            messageBorder.Background = new SolidColorBrush(Color.FromArgb(100, 128, 128, 128));
            messageBorder.BorderThickness = new Thickness(0, 0, 0, 0);
            messageBorder.CornerRadius = new CornerRadius(18);

            if (changeColor)
            {
                b1.Background = new SolidColorBrush(Color.FromArgb(255, 250, 250, 190));
                messageBorder.VerticalAlignment = VerticalAlignment.Center;
                messageBorder.HorizontalAlignment = HorizontalAlignment.Center;
                t.Margin = new Thickness(20, 20, 20, 20);
            }
            else
            {
                b1.Background = new SolidColorBrush(Color.FromArgb(200, 250, 250, 190));
                messageBorder.VerticalAlignment = VerticalAlignment.Top;
                messageBorder.HorizontalAlignment = HorizontalAlignment.Right;
            }
            messageBorder.MouseLeftButtonDown += new MouseButtonEventHandler(message_MouseLeftButtonDown);
            messageBorder.Child = b1;
            boardGrid.Children.Add(messageBorder);
            Canvas.SetZIndex(messageBorder, 10);
            if (playOneShot)
            {
                // The pulse animation is a page resource, so it is retargeted to this message's
                // new TextBlock each time.
                Storyboard.SetTarget(colorAnimation, t);
                // The handler is removed before it is added so that repeated pulsing messages keep
                // exactly one Completed subscription rather than restarting the pulse several
                // times.
                pulseStoryboard.Completed -= new EventHandler(pulseStoryboard_Completed);
                pulseStoryboard.Completed += new EventHandler(pulseStoryboard_Completed);
                pulseStoryboard.Begin();
                return;
            }
            DoubleAnimation opa = new DoubleAnimation();
            opa.From = 1.0;
            opa.To = 0.0;
            opa.Duration = new Duration(TimeSpan.FromMilliseconds(20000));
            opa.AutoReverse = false;
            fadeStoryboard = new Storyboard();
            fadeStoryboard.Children.Add(opa);
            Storyboard.SetTarget(opa, messageBorder);
            Storyboard.SetTargetProperty(opa, new PropertyPath(UIElement.OpacityProperty));
            fadeStoryboard.Completed += new EventHandler(fadeStoryboard_Completed);
            fadeStoryboard.Begin();
        }

        /// <summary>
        /// Starting the pulse again when it completes makes it repeat until RemoveMessage stops it.
        /// </summary>
        private void pulseStoryboard_Completed(object sender, EventArgs e)
        {
            pulseStoryboard.Begin();
        }

        /// <summary>
        /// Ends a fading message once its opacity reaches 0.
        /// </summary>
        private void fadeStoryboard_Completed(object sender, EventArgs e)
        {
            RemoveMessage();
        }

        /// <summary>
        /// Both animations are stopped before the overlay is detached: the fade if this message had
        /// one, and the shared pulse in any case, because it may be running for this message.
        /// </summary>
        private void RemoveMessage()
        {
            if (messageBorder != null)
            {
                if (fadeStoryboard != null)
                {
                    fadeStoryboard.Stop();
                    fadeStoryboard = null;
                }
                pulseStoryboard.Stop();
                if (boardGrid.Children.Contains(messageBorder))
                {
                    boardGrid.Children.Remove(messageBorder);
                }
                messageBorder = null;
            }
        }

        /// <summary>
        /// Both values pass through TextHelper.Escape before they go into the father_level and
        /// level query parameters of MapPage.
        /// </summary>
        void NavigateToMap(string fatherLevel, string level)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("/MapPage.xaml?father_level={0}&level={1}", TextHelper.Escape(fatherLevel), TextHelper.Escape(level));
            NavigationService.Navigate(new Uri(sb.ToString(), UriKind.Relative));
        }

        /// <summary>
        /// Static so it can run without a page instance; MainPage_Unloaded calls it. Settings are
        /// always saved, but cur1.txt is rewritten only while a puzzle is loaded: a "tokens=" line
        /// carrying nextLevel, then the puzzle's serialized text. RestoreState looks up level,
        /// collection and select keys in the same file, so it can only succeed when the serialized
        /// text supplies them.
        /// </summary>
        public static void SaveState()
        {
            AppSettings2.SaveSettings();
            if (currentPuzzle != null)
            {
                // CreateFile overwrites any earlier save file.
                using (IsolatedStorageFileStream isf = IsolatedStorageFile.GetUserStoreForApplication().CreateFile("cur1.txt"))
                {
                    using (StreamWriter sr = new StreamWriter(isf))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("tokens={0}\r", nextLevel);
                        sb.Append(currentPuzzle.Serialize());
                        sr.Write(sb.ToString());
                    }
                }
            }
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
        /// <summary>
        /// Runs on every navigation to the page. Settings load before CheckVersion because that
        /// method may reset and save them. Orientation setting 1 allows portrait only, 2 landscape
        /// only, and any other value allows both.
        /// </summary>
        void InitPage()
        {
            ShowLoading(true);
            AppSettings2.LoadSettings();
            CheckVersion();
            Thread.CurrentThread.CurrentCulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureInfo.CurrentCulture.Name);
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // InitPage calls.
            this.mainevent -= new MainEventHandler(OnMainEvent);
            this.mainevent += new MainEventHandler(OnMainEvent);
            switch (AppSettings2.orientation)
            {
                case 1:
                    SupportedOrientations = SupportedPageOrientation.Portrait;
                    break;
                case 2:
                    SupportedOrientations = SupportedPageOrientation.Landscape;
                    break;
                default:
                    SupportedOrientations = SupportedPageOrientation.PortraitOrLandscape;
                    break;
            }
            BuildApplicationBar();
            if (currentPuzzle != null)
            {
                // Volume is reapplied because the sound setting may have changed on the settings
                // page.
                currentPuzzle.SetVolume(AppSettings2.sound);
            }
            this.confirmButton.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            this.cancelButton.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            cancelBorder.Background = new SolidColorBrush(Color.FromArgb(200, 0, 0, 0));
            confirmBorder.Background = new SolidColorBrush(Color.FromArgb(200, 0, 0, 0));
            Notifier.PlayMusic("Content/Audio/GameInit.wma", MediaPlayer.State == MediaState.Playing ? 0 : AppSettings2.music, false, true);

            if (menuTree == null)
            {
                menuTree = new MenuTree();
            }
            rootGrid.Background = new SolidColorBrush(Colors.Black);
            // The particle field is matched to the setting: it is dropped when particles is 0,
            // created with 20 when the setting is positive and none exists, and put back at
            // z-index 0 if it is not in the board grid.
            if (AppSettings2.particles == 0 && particleField != null)
            {
                if (boardGrid.Children.Contains(particleField))
                {
                    boardGrid.Children.Remove(particleField);
                }
                particleField = null;
            }
            if (particleField == null && AppSettings2.particles > 0)
            {
                particleField = new ParticleField(20);
            }
            if (particleField != null)
            {
                if (!boardGrid.Children.Contains(particleField))
                {
                    boardGrid.Children.Add(particleField);
                    Canvas.SetZIndex(particleField, 0);
                }
            }
            // On the first entry there is no board yet, so the saved puzzle is restored, or the
            // first level is started when that fails; later entries only refresh the layout of the
            // existing board.
            if (boardView == null)
            {
                selectedLevel = "";
                selectedCategory = "";
                selectedGroup = "";
                if (!RestoreState())
                {
                    StartFirstLevel();
                }
            }
            else
            {
                boardView.RefreshLayout();
            }
            ShowLoading(false);
        }
        /// <summary>
        /// The tag is kept on confirmPanel so that OnBMQuit knows which action was confirmed. The
        /// string for index 1164 selects quit labels and the one for 920 selects restart labels;
        /// the board and application bar stay hidden while the panel shows.
        /// </summary>
        private void ShowConfirm(string tag)
        {
            confirmPanel.Tag = tag;
            confirmPanel.Visibility = Visibility.Visible;
            gameGrid.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = false;
            if (tag == StringPool.ReadPackedString(1164))
            {
                cancelButton.Content = AppResources.BM_CANCEL;
                confirmButton.Content = AppResources.BM_QUIT;
            }
            else if (tag == StringPool.ReadPackedString(920))
            {
                confirmButton.Content = AppResources.BM_RESTART;
                cancelButton.Content = AppResources.BM_CANCEL;
            }
        }
        private void HideConfirm()
        {
            confirmPanel.Visibility = Visibility.Collapsed;
            gameGrid.Visibility = Visibility.Visible;
            ApplicationBar.IsVisible = true;
        }
        void OnBMContinue(object sender, EventArgs e)
        {
            HideConfirm();
        }

        void OnBMSelect(object sender, EventArgs e)
        {
            HideConfirm();
            OpenLevelSelector();
        }

        /// <summary>
        /// The tag is read before HideConfirm; the quit tag calls App2.ThrowStartupException and
        /// the restart tag undoes every move.
        /// </summary>
        void OnBMQuit(object sender, EventArgs e)
        {
            string s = confirmPanel.Tag as string;
            HideConfirm();
            if (s == StringPool.ReadPackedString(1164))
            {
                App2.ThrowStartupException();
            }
            else if (s == StringPool.ReadPackedString(920))
            {
                RestartLevel();
            }
        }
        /// <summary>
        /// The buttons are removed as well as hidden, so only ShowApplicationBar, which re-adds
        /// them, brings them back.
        /// </summary>
        private void HideApplicationBar()
        {
            ApplicationBar.IsVisible = false;
            ApplicationBar.IsMenuEnabled = false;
            ApplicationBar.Buttons.Clear();
            optionsGrid.Visibility = System.Windows.Visibility.Collapsed;
            ShowLoading(false);
        }
        /// <summary>
        /// Does nothing when the record file is missing. Otherwise the number after the key and "="
        /// up to "\r" is compared with AppState.PendingCount. When it is lower, settings are reset
        /// and saved and both the record file and cur1.txt are deleted, so RestoreState then finds
        /// no save and the first level starts. A failure during that cleanup is swallowed and
        /// startup carries on.
        /// </summary>
        private void CheckVersion()
        {
            if (IsolatedStorageFile.GetUserStoreForApplication().FileExists(StringPool.ReadPackedString(615)))
            {
                string result = "";
                using (IsolatedStorageFileStream isf = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(StringPool.ReadPackedString(615), FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(isf))
                    {
                        result = sr.ReadToEnd();
                    }
                }
                int version = TextHelper.ExtractNumber(result, StringPool.ReadPackedString(1173), "=", "\r", -1, 0);
                if (version < AppState.PendingCount)
                {
                    try
                    {
                        AppSettings2.ResetSettings();
                        AppSettings2.SaveSettings();
                        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile(StringPool.ReadPackedString(615));
                        IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("cur1.txt");
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        private bool RestoreState()
        {
            // A restore is attempted only when no puzzle is in memory and a save file exists.
            if (currentPuzzle == null && IsolatedStorageFile.GetUserStoreForApplication().FileExists("cur1.txt"))
            {
                using (IsolatedStorageFileStream isf = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("cur1.txt", FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(isf))
                    {
// Every line is kept because the same list later goes to Deserialize as well as to the key
// lookups.
List<String> text=new List<String>();
while(!sr.EndOfStream)
{
text.Add(sr.ReadLine());
}
                        selectedLevel = TextHelper.ExtractKey(text, "level", "=", "\r",true);
                        selectedCategory = TextHelper.ExtractKey(text, "collection", "=", "\r",true);
                        selectedGroup = TextHelper.ExtractKey(text, "select", "=", "\r",true);
                        nextLevel = TextHelper.ExtractKey(text, "tokens", "=", "\r",true);
                        // Needs a non-empty level and non-null category and group; anything else
                        // returns false, and InitPage then starts the first level.
                        if (selectedLevel != "" && selectedCategory != null && selectedGroup != null)
                        {
                            if (boardView != null)
                            {
                                boardView.ClearGrid();
                            }
                            boardView = new BoardView();
                            boardView.Pause = false;
                            boardGrid.Children.Clear();
                            if (particleField != null)
                            {
                                boardGrid.Children.Add(particleField);
                            }
                            // If the saved path no longer resolves, false is returned after the
                            // board has already been replaced; StartFirstLevel then clears it
                            // again.
                            currentPuzzle = menuTree.FindTarget(selectedCategory, selectedGroup, selectedLevel);
                            if (currentPuzzle == null)
                            {
                                return false;
                            }
                            currentPuzzle.Deserialize(text);
                            currentPuzzle.SetVolume(AppSettings2.sound);
                            gameGrid = boardView.BuildGrid(currentPuzzle);
                            boardGrid.Children.Add(gameGrid);
                            Canvas.SetZIndex(gameGrid, 3);
                            boardView.ArrangeCells(boardGrid.ActualWidth, boardGrid.ActualHeight);
                            boardView.CellTapped += new BoardView.CellTappedHandler(OnCellTapped);
                            // The puzzle's own name replaces the saved level label, so the
                            // selector later highlights and scrolls by that name.
                            selectedLevel = currentPuzzle.GetName();
                            ShowApplicationBar();
                            rootGrid.UpdateLayout();
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Opens at the level list of the current category and group (depth 2) when a board is
        /// shown and both are non-empty; otherwise it opens at the top-level list (depth 0). The
        /// board is paused until CloseLevelSelector, and any pending message action is cancelled.
        /// </summary>
        private void OpenLevelSelector()
        {
            restart = 0;
            if (menuTree == null)
            {
                menuTree = new MenuTree();
            }
            List<MenuTile> l = menuTree.GetAllItems();
            int depth = 0;
            if (boardView !=null)
            {
                boardView.Pause = true;
                if (selectedCategory != null && selectedGroup != null && selectedGroup.Length > 0 && selectedCategory.Length > 0)
                {
                    l = menuTree.LoadChildItems(selectedCategory, selectedGroup);
                    depth = 2;
                }
            }
            ShowLevelSelector(depth, l, selectedLevel);
        }
        /// <summary>
        /// 游戏开始
        /// </summary>
        private void StartFirstLevel()
        {
            restart = 0;
            if (menuTree == null)
            {
                menuTree = new MenuTree();
            }
            // Picks the first entry at every level: first category, its first group, then the
            // first level of that group. An empty list at any level throws
            // ArgumentOutOfRangeException on index 0.
            List<MenuTile> l = menuTree.GetAllItems();
            selectedCategory = l[0].Label;
            l = menuTree.GetChildItems(selectedCategory);
            selectedGroup = l[0].Label;
            l = menuTree.LoadChildItems(selectedCategory, selectedGroup);
            selectedLevel = l[0].Label;
            StartLevel();
        }
        /// <summary>
        /// Mode.On comes from a tile tap and starts loading; Mode.Auto comes from the deferred
        /// lookup and shows the result.
        /// </summary>
        void OnMainEvent(object sender, ModelHolder e)
        {
            switch (e.Model)
            {
                case Mode.On:
                    StartLevel();
                    break;
                case Mode.Auto:
                    ShowLoadedLevel();                    
                    ShowLoading(false);
                    break;
            }
        }
        /// <summary>
        /// The tile's Text becomes the level and its Next becomes nextLevel, while category and
        /// group stay as they were. Mode.On is raised through the event, not by calling StartLevel
        /// directly.
        /// </summary>
        private void OnTileTapped(object sender, TileTappedArgs e)
        {
            selectedLevel = e.Text;
            nextLevel = e.Next;
            CloseLevelSelector();
            ShowLoading(true);
            this.ApplicationBar.IsVisible = false;
            this.UpdateLayout();
            if (mainevent != null)
            {
                mainevent(this, new ModelHolder(Mode.On));
            }
        }
        /// <summary>
        /// The board is unpaused and the bar restored only when a board exists; at first start with
        /// no board the bar stays as it was.
        /// </summary>
        public void CloseLevelSelector()
        {
            if (boardView != null)
            {
boardView.Pause = false;
                ShowApplicationBar();
            }
            rootGrid.Children.Remove(tileMenu);
            tileMenu = null;
        }
        /// <summary>
        /// Acts on the pending action recorded by OnCellTapped. After a win (1), nextLevel becomes
        /// the level and is loaded in the same category and group, and StartLevel resets restart.
        /// After a loss (-1), every move is undone and lastState goes back to 0, so the next state
        /// change shows a message again.
        /// </summary>
        void message_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RemoveMessage();
            switch (restart)
            {
                case 1:
                    selectedLevel = nextLevel;
                    ShowLoading(true);
                    StartLevel();
                    break;
                case -1:
                    currentPuzzle.UndoAll();
                    restart = 0;
                    lastState = 0;
                    break;
                case 0:
                default:
                    break;
            }
        }
        /// <summary>
        /// Zooming changes boardGrid's size and lands here, so the cells are always arranged to the
        /// current board size.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (boardView != null)
            {
                boardView.ArrangeCells(e.NewSize.Width, e.NewSize.Height);
                boardView.RefreshLayout();
            }
        }
        /// <summary>
        /// rootGrid uses three columns and at least three rows. sideBarSize goes to the left column
        /// in LandscapeRight, the right column in LandscapeLeft or plain Landscape, and the bottom
        /// row in portrait, with the other two set to 0. For example, portrait with 90 gives row 2
        /// a height of 90 and both side columns a width of 0.
        /// </summary>
        private void ApplyOrientation(PageOrientation o)
        {
            switch (o)
            {
                case PageOrientation.LandscapeLeft:
                case PageOrientation.LandscapeRight:
                case PageOrientation.Landscape:
                    rootGrid.RowDefinitions[2].Height = new GridLength(0);
                    if (o == PageOrientation.LandscapeRight)
                    {
                        rootGrid.ColumnDefinitions[0].Width = new GridLength(sideBarSize);
                        rootGrid.ColumnDefinitions[2].Width = new GridLength(0);
                    }
                    else
                    {
                        rootGrid.ColumnDefinitions[0].Width = new GridLength(0);
                        rootGrid.ColumnDefinitions[2].Width = new GridLength(sideBarSize);
                    }
                    break;
                default:
                    rootGrid.RowDefinitions[2].Height = new GridLength(sideBarSize);
                    rootGrid.ColumnDefinitions[0].Width = new GridLength(0);
                    rootGrid.ColumnDefinitions[2].Width = new GridLength(0);
                    break;
            }
            rootGrid.UpdateLayout();
        }
        private void OnOrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                ApplyOrientation(e.Orientation);

                // Only at zoom 0 is the board refitted to the scroll viewer's new size; at higher
                // zoom its enlarged size stays.
                if (boardView != null && zoomLevel == 0)
                {
                    boardGrid.Height = boardScroll.ActualHeight;
                    boardGrid.Width = boardScroll.ActualWidth;
                    boardGrid.UpdateLayout();
                }
                if (tileMenu != null)
                {
                    // The selector is resized to the centre cell of rootGrid, column 1 and row 1.
                    tileMenu.Resize(this.rootGrid.ColumnDefinitions[1].ActualWidth, this.rootGrid.RowDefinitions[1].ActualHeight);
                }
            });
        }

        /// <summary>
        /// Arranges the cells to the whole host content size instead of the board grid size.
        /// </summary>
        private void Content_Resized(object sender, EventArgs e)
        {
            double h = Application.Current.Host.Content.ActualHeight;
            double w = Application.Current.Host.Content.ActualWidth;
            if (boardView != null)
            {
                boardView.ArrangeCells(w, h);
                boardView.RefreshLayout();
            }
        }
        /// <summary>
        /// Runs on loadThread, but its whole body is posted to the dispatcher, so the lookup and
        /// the event both run on the UI thread; the thread only delays the work until after the
        /// caller returns.
        /// </summary>
        public static void LoadPuzzleInBackground(object source)
        {
            MainPage2 mainPage = source as MainPage2;
            mainPage.Dispatcher.BeginInvoke(() =>
            {
                currentPuzzle = mainPage.menuTree.FindTarget(mainPage.selectedCategory, mainPage.selectedGroup, mainPage.selectedLevel);
                if (mainPage.mainevent != null)
                {
                    mainPage.mainevent(source, new ModelHolder(Mode.Auto));
                }
            });
        }
        /// <summary>
        /// selectedLevel, selectedCategory and selectedGroup must already name the level. The old
        /// board is cleared, a fresh one is created, restart and lastState are reset and the
        /// particle field is re-added; ShowLoadedLevel finishes once the lookup raises Mode.Auto.
        /// </summary>
        private void StartLevel()
        {
            if (this.boardView != null)
            {
                this.boardView.ClearGrid();
            }
            restart = 0;
            boardView = new BoardView();
            this.boardView.Pause = false;
            lastState = 0;
            boardGrid.Children.Clear();
            if (this.particleField != null)
            {
                boardGrid.Children.Add(particleField);
            }
            loadThread = new Thread(LoadPuzzleInBackground);
            loadThread.Start(this);
        }
        private void ShowLoadedLevel()
        {
            // A failed lookup, such as a nextLevel that names no level, falls back to the very
            // first level.
            if (currentPuzzle == null)
            {
                StartFirstLevel();
                return;
            }
            // The status message of the loaded puzzle becomes the level that a later win leads to.
            nextLevel = currentPuzzle.GetStatusMessage();
            currentPuzzle.SetVolume(AppSettings2.sound);
            gameGrid = boardView.BuildGrid(currentPuzzle);
            boardGrid.Children.Add(gameGrid);
            Canvas.SetZIndex(gameGrid, 3);
            boardView.ArrangeCells(boardGrid.ActualWidth, boardGrid.ActualHeight);
            // Each new board gets its own subscription; the previous board has been replaced, so
            // its handler no longer matters.
            boardView.CellTapped += new BoardView.CellTappedHandler(OnCellTapped);
            ShowApplicationBar();
            rootGrid.UpdateLayout();
        }
        /// <summary>
        /// Same deferral pattern as LoadPuzzleInBackground. It builds a TileMenu sized to the
        /// centre cell of rootGrid, adds one tile per selector item and hooks Loaded, which scrolls
        /// the selector and hides the splash, and TileTapped.
        /// </summary>
        public static void ShowLevelSelectorInBackground(object source)
        {
            MainPage2 mainPage = source as MainPage2;
            mainPage.Dispatcher.BeginInvoke(
                () =>{
            mainPage.tileMenu = new TileMenu(mainPage.rootGrid.ColumnDefinitions[1].ActualWidth, mainPage.rootGrid.RowDefinitions[1].ActualHeight);
            mainPage.rootGrid.Children.Add(mainPage.tileMenu);
            Grid.SetRow(mainPage.tileMenu, 1);
            Grid.SetColumn(mainPage.tileMenu, 1);
            for (int i = 0; i < mainPage.selectorItems.Count; i++)
            {
                mainPage.tileMenu.AddTile(mainPage.selectorItems[i]);
            }
            mainPage.tileMenu.TilePanel.Loaded += new RoutedEventHandler(mainPage.tilePanel_Loaded);
            mainPage.tileMenu.TileTapped += new TileMenu.TileTappedHandler(mainPage.OnTileTapped);
                }
           );
        }
        /// <summary>
        /// The splash shows and the game grid hides before the tiles are built; any older selector
        /// is removed. The fields read by ShowLevelSelectorInBackground are set before the thread
        /// starts.
        /// </summary>
        private void ShowLevelSelector(int depth, List<MenuTile> items, string selected = "")
        {
            selectedTile = null;
            selectorItems = items;
            selectorDepth = depth;
            selectorThread = new Thread(ShowLevelSelectorInBackground);
            if (gameGrid != null)
            {
                gameGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            ShowLoading(true);
            UpdateLayout();
            if (tileMenu != null)
            {
                tileMenu.Visibility = System.Windows.Visibility.Collapsed;
                if (rootGrid.Children.Contains(tileMenu))
                {
                    rootGrid.Children.Remove(tileMenu);
                    rootGrid.UpdateLayout();
                }
            }
            if (selected != "")
            {
                // When several items share the selected label, the last one wins.
                for (int i = 0; i < items.Count; i++)
                {
                    MenuTile tile = selectorItems[i];
                    if (tile.Label == selected)
                    {
                        selectedTile = tile;
                    }
                }
            }
            selectorThread.Start(this);
        }
        private void ShowLoading(bool show)
        {
            if (show)
            {
                // z-index 255 keeps the splash above the board, overlays and selector.
                Canvas.SetZIndex(splashImage, 255);
                splashImage.Visibility = Visibility.Visible;
                loadingBar.Visibility = Visibility.Visible;
            }
            else
            {
                splashImage.Visibility = Visibility.Collapsed;
                loadingBar.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The selected label is read as a number to choose the tile to scroll to: "7" scrolls to
        /// 7, a non-numeric label throws FormatException and falls back to 1, and a null label
        /// converts to 0. Afterwards the game grid is shown again behind the selector and the bar
        /// is hidden.
        /// </summary>
        private void tilePanel_Loaded(object sender, RoutedEventArgs e)
        {
            int x = 1;
            try
            {
                x = Convert.ToInt32(selectedLevel);
            }
            catch (Exception)
            {
                x = 1;
            }
            tileMenu.ScrollToItem(x);
            ShowLoading(false);
            if (gameGrid != null)
            {
                gameGrid.Visibility = Visibility.Visible;
            }
            HideApplicationBar();
        }
        void levels_Click(object sender, EventArgs e)
        {
            OpenLevelSelector();
        }
        void mAbout_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }
        void help_Click(object sender, EventArgs e)
        {
            if (currentPuzzle != null)
            {
                ShowHelp(currentPuzzle.GetTitle());
            }
        }
        void undo_Click(object sender, EventArgs e)
        {
            restart = 0;
            if (currentPuzzle != null)
            {
                currentPuzzle.Undo();
            }
        }
        void zoomIn_Click(object sender, EventArgs e)
        {
            if (zoomLevel < 5)
            {
                zoomLevel++;
                // A height that was never set is NaN, meaning auto size; Equals is used because it
                // treats NaN as equal to NaN, where == would not. On the first zoom the board
                // takes the scroll viewer's actual size before scaling.
                if (boardGrid.Height.Equals(double.NaN))
                {
                    boardGrid.Height = boardScroll.ActualHeight;
                    boardGrid.Width = boardScroll.ActualWidth;
                }
                // Each step multiplies both sides by 1.2, so 400 becomes 480 and then 576.
                boardGrid.Height = boardGrid.Height * 1.2;
                boardGrid.Width = boardGrid.Width * 1.2;
                boardScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                boardScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                boardScroll.UpdateLayout();
            }
        }
        void zoomOut_Click(object sender, EventArgs e)
        {
            // The board shrinks by 1.2 only above level 1 and only while it is still larger than
            // the viewport in both directions; otherwise it snaps back to the viewport size with
            // scrollbars off and level 0. So from level 1 a single zoom-out resets it, and at
            // level 2 a board of 480 becomes 400.
            if (zoomLevel > 1 && boardGrid.Height > boardScroll.ActualHeight && boardGrid.Width > boardScroll.ActualWidth)
            {
                boardGrid.Height = boardGrid.Height / 1.2;
                boardGrid.Width = boardGrid.Width / 1.2;
                boardGrid.UpdateLayout();
                zoomLevel--;
            }
            else
            {
                boardGrid.Height = boardScroll.ActualHeight;
                boardGrid.Width = boardScroll.ActualWidth;
                boardScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                boardScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                boardScroll.UpdateLayout();
                zoomLevel = 0;
            }
        }
        /// <summary>
        /// Assumes a loaded puzzle; restart_Click checks for one before showing the confirmation
        /// that leads here.
        /// </summary>
        private void RestartLevel()
        {
            restart = 0;
            currentPuzzle.UndoAll();
        }
        void restart_Click(object sender, EventArgs e)
        {
            if (currentPuzzle != null)
            {
                ShowConfirm(StringPool.ReadPackedString(920));
            }
        }
        /// <summary>
        /// Handled in this order: close help, close the selector, then toggle the quit confirmation
        /// while a board exists. Only with no overlay and no board does back leave the page.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
            if (helpBorder != null)
            {
                RemoveHelp();
                e.Cancel = true;
                return;
            }
            if (tileMenu != null)
            {
                CloseLevelSelector();
                e.Cancel = true;
                return;
            }
            if (boardView != null)
            {
                if (confirmPanel.Visibility == Visibility.Collapsed)
                {
                    ShowConfirm(StringPool.ReadPackedString(1164));
                }
                else
                {
                    HideConfirm();
                }
                e.Cancel = true;
            }
        }
        /// <summary>
        /// The board is rebuilt from the same currentPuzzle without a menu lookup. When IsLocked is
        /// false, only the RANDOMNO message is shown and the board stays as it was.
        /// </summary>
        void StartRandomLevel()
        {
            restart = 0;
            if (!currentPuzzle.IsLocked())
            {
                ShowMessage(AppResources.RANDOMNO, false, false);
                return;
            }
            if (boardView != null)
            {
                boardView.ClearGrid();
            }
            boardView = new BoardView();
            this.boardView.Pause = false;
            boardGrid.Children.Clear();
            if (particleField != null)
            {
                boardGrid.Children.Add(particleField);
            }
            gameGrid = boardView.BuildGrid(currentPuzzle);
            boardGrid.Children.Add(gameGrid);
            Canvas.SetZIndex(gameGrid, 3);
            boardView.ArrangeCells(boardGrid.ActualWidth, boardGrid.ActualHeight);
            boardView.CellTapped += new BoardView.CellTappedHandler(OnCellTapped);
            ShowApplicationBar();
            rootGrid.UpdateLayout();
            UpdateLayout();
        }
        void mBuy_Click(object sender, EventArgs e)
        {
            MarketplaceDetailTask market = new MarketplaceDetailTask();
            market.ContentIdentifier = null;
            market.Show();
        }
        /// <summary>
        /// With a puzzle whose IsDraw is true the random level starts in place; otherwise the page
        /// navigates to MapPage with RANDOM as the father level and RANDOMNO as the level.
        /// </summary>
        void mRandom_Click(object sender, EventArgs e)
        {
            if (currentPuzzle != null && currentPuzzle.IsDraw())
            {
                StartRandomLevel();
                return;
            }
            else
            {
                NavigateToMap(AppResources.RANDOM, AppResources.RANDOMNO);
            }
        }
        /// <summary>
        /// States 1 and -1 count as win and loss and play WinSound or LostSound; 0 is neutral. Only
        /// a change from lastState is handled. Any non-zero state shows the source's note centred,
        /// and it pulses only for 1. For example, reports of 0, 0, 1 act only on the third: the
        /// note is shown, restart becomes 1 and the result is saved.
        /// </summary>
        void OnCellTapped(object sender, CellTappedEventArgs e)
        {
            if (lastState != e.State)
            {
                if (e.State != 0)
                {
                    ShowMessage(e.Source.GetNote(), true, e.State == 1);
                }
                if (AppSettings2.sound > 0)
                {
                    switch (e.State)
                    {
                        case 1:
                            Notifier.PlaySound(e.Source.WinSound, -1f, false);
                            break;
                        case -1:
                            Notifier.PlaySound(e.Source.LostSound, -1f, false);
                            break;
                    }
                }
                // Other non-zero states show a note but leave restart as it was, so tapping that
                // note does nothing extra.
                if (e.State == 1 || e.State == -1)
                {
                    restart = e.State;
                }
                if (e.State == 1 && currentPuzzle != null)
                {
                    currentPuzzle.SaveResult();
                }
                lastState = e.State;
            }
        }
        
        void mSettings_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }
        /// <summary>
        /// Each direction button forwards to one puzzle hook and does nothing without a loaded
        /// puzzle: left calls OnStart, right OnFinish, up OnWin and down OnLose.
        /// </summary>
        void leftButton_Click(object sender, System.EventArgs e)
        {
            if (currentPuzzle != null)
            {
                currentPuzzle.OnStart();
            }
        }
        void rightButton_Click(object sender, System.EventArgs e)
        {
            if (currentPuzzle != null)
            {
                currentPuzzle.OnFinish();
            }
        }
        void upButton_Click(object sender, System.EventArgs e)
        {
            if (currentPuzzle != null)
            {
                currentPuzzle.OnWin();

            }
        }
        void downButton_Click(object sender, System.EventArgs e)
        {
            if (currentPuzzle != null)
            {
                currentPuzzle.OnLose();
            }
        }

        /// <summary>
        /// While the menu is open, the bar rises to 0.6 opacity and the board dims to 0.6; on close
        /// the board returns to full opacity and the bar to the 0.2 that BuildApplicationBar sets.
        /// </summary>
        void ApplicationBar_StateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {
            if (e.IsMenuVisible)
            {
                ApplicationBar.Opacity = 0.6;
                boardGrid.Opacity = 0.6;
            }
            else
            {
                boardGrid.Opacity = 1.0;
                ApplicationBar.Opacity = 0.2;
            }
        }
        
        /// <summary>
        /// Refills the bar from the fields created by BuildApplicationBar, so that method must run
        /// first, as InitPage ensures. The bar is hidden while it is refilled. Buy appears only
        /// when AppState.IsSaved is true and Random only for a puzzle whose IsDraw is true;
        /// Settings and About always come last.
        /// </summary>
        private void ShowApplicationBar()
        {
            ApplicationBar.IsVisible = false;
            ApplicationBar.Buttons.Clear();
            ApplicationBar.MenuItems.Clear();
            ApplicationBar.Buttons.Add(levelsButton);
            ApplicationBar.Buttons.Add(restartButton);
            ApplicationBar.Buttons.Add(undoButton);
            ApplicationBar.Buttons.Add(helpButton);
            if (AppState.IsSaved)
            {
                ApplicationBar.MenuItems.Add(buyMenuItem);
            }
            if (currentPuzzle != null && currentPuzzle.IsDraw())
            {
                ApplicationBar.MenuItems.Add(randomMenuItem);
            }
            ApplicationBar.MenuItems.Add(settingsMenuItem);
            ApplicationBar.MenuItems.Add(aboutMenuItem);
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.IsVisible = true;
            optionsGrid.Visibility = System.Windows.Visibility.Visible;
            ShowLoading(false);
        }
        /// <summary>
        /// An existing bar is reused with its visibility and menu flags kept, while a new one
        /// starts hidden. Every call creates fresh buttons and menu items with their own handlers.
        /// </summary>
        private void BuildApplicationBar()
        {
            bool wasVisible = false;
            bool wasMenuEnabled = false;
            bool firstLoad = true;
            if (ApplicationBar != null)
            {
                ApplicationBar.MenuItems.Clear();
                ApplicationBar.Buttons.Clear();
                wasVisible = ApplicationBar.IsVisible;
                wasMenuEnabled = ApplicationBar.IsMenuEnabled;
                firstLoad = false;
            }
            else
            {
                ApplicationBar = new ApplicationBar();
            }
            ApplicationBar.IsVisible = wasVisible;
            ApplicationBar.IsMenuEnabled = wasMenuEnabled;
            ApplicationBar.Opacity = 0.2;
            ApplicationBar.BackgroundColor = Color.FromArgb(255, 0, 0, 0);
            ApplicationBar.ForegroundColor = Color.FromArgb(255, 255, 255, 255);
            levelsButton = new ApplicationBarIconButton(new Uri("/Icons/appbar.home.rest.png", UriKind.Relative));
            levelsButton.Click += new EventHandler(levels_Click);
            levelsButton.Text = AppResources.LEVELS;
            restartButton = new ApplicationBarIconButton(new Uri("/Icons/appbar.sync.rest.png", UriKind.Relative));
            restartButton.Click += new EventHandler(restart_Click);
            restartButton.Text = AppResources.RESTART;
            undoButton = new ApplicationBarIconButton(new Uri("/Icons/appbar.back.rest.png", UriKind.Relative));
            undoButton.Click += new EventHandler(undo_Click);
            undoButton.Text = AppResources.UNDO;
            helpButton = new ApplicationBarIconButton(new Uri("/Icons/appbar.question.rest.png", UriKind.Relative));
            helpButton.Click += new EventHandler(help_Click);
            helpButton.Text = AppResources.HELP;
            randomMenuItem = new ApplicationBarMenuItem();
            randomMenuItem.Text = AppResources.RANDOM;
            randomMenuItem.Click += new EventHandler(mRandom_Click);
            buyMenuItem = new ApplicationBarMenuItem();
            buyMenuItem.Text = AppResources.BUY;
            buyMenuItem.Click += new EventHandler(mBuy_Click);
            settingsMenuItem = new ApplicationBarMenuItem();
            settingsMenuItem.Text = AppResources.SETTINGS;
            settingsMenuItem.Click += new EventHandler(mSettings_Click);
            ApplicationBar.MenuItems.Add(settingsMenuItem);
            aboutMenuItem = new ApplicationBarMenuItem();
            aboutMenuItem.Text = AppResources.ABOUT;
            aboutMenuItem.Click += new EventHandler(mAbout_Click);
            ApplicationBar.MenuItems.Add(aboutMenuItem);
            this.ApplicationBar.StateChanged += new EventHandler<ApplicationBarStateChangedEventArgs>(ApplicationBar_StateChanged);

            // With the selector open the bar is hidden. A reused bar is refilled; a new one stays
            // hidden with only Settings and About until a level is shown.
            if (tileMenu != null)
            {
                HideApplicationBar();
            }
            else
            {
                if(!firstLoad)
                {
                    ShowApplicationBar();
                }
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            navigated = true;
        }
        /// <summary>
        /// LayoutUpdated fires on every layout pass, so the flag limits InitPage to one call per
        /// navigation, and BeginInvoke runs it after the current pass.
        /// </summary>
        void MainPage_LayoutUpdated(object sender, EventArgs e)
        {
            if (navigated) {
                navigated = false;
                this.Dispatcher.BeginInvoke(() =>
                    {
                        InitPage();
                    }
                );
            }
        }
        /// <summary>
        /// Follows the same zoom steps as the buttons, but with a fitted size 8 pixels smaller than
        /// the scroll viewer. A ratio above 1 zooms in and a ratio below 1 zooms out; exactly 1, or
        /// a ratio of 0 or less, changes nothing.
        /// </summary>
        void PinchComplete(object sender, PinchGestureEventArgs e)
        {

            if (e.DistanceRatio > 0)
            {
                if (e.DistanceRatio > 1)
                {
                    if (zoomLevel < 5)
                    {
                        zoomLevel++;
                        if (boardGrid.Height.Equals(double.NaN))
                        {
                            boardGrid.Height = boardScroll.ActualHeight - 8;
                            boardGrid.Width = boardScroll.ActualWidth - 8;
                        }
                        boardGrid.Height = boardGrid.Height * 1.2;
                        boardGrid.Width = boardGrid.Width * 1.2;
                        boardScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        boardScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        boardGrid.UpdateLayout();
                    }
                }
                else
                    if (e.DistanceRatio < 1)
                    {
                        if (zoomLevel > 1 && boardGrid.Height > boardScroll.ActualHeight && boardGrid.Width > boardScroll.ActualWidth)
                        {
                            boardGrid.Height = boardGrid.Height / 1.2;
                            boardGrid.Width = boardGrid.Width / 1.2;
                            boardGrid.UpdateLayout();
                            zoomLevel--;
                        }
                        else
                        {
                            boardGrid.Height = boardScroll.ActualHeight - 8;
                            boardGrid.Width = boardScroll.ActualWidth - 8;
                            boardGrid.UpdateLayout();
                            zoomLevel = 0;
                            boardScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                            boardScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        }
                    }
            }
        }
        /// <summary>
        /// Saves on every unload, including moves to the settings, about and map pages.
        /// </summary>
        void MainPage_Unloaded(object sender, RoutedEventArgs e)
        {
            SaveState();
        }
    }
}
