/*
 * Shows the AppSettings2 values as check boxes and orientation radio buttons. Each click writes
 * the control's state back and saves it at once. InitializeComponent must fill the fields before
 * the constructor reads them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace App
{
    /// <summary>
    /// The settings the game page reads: sound, music, the animated background and the orientation.
    /// </summary>
    public sealed class SettingsPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal CheckBox soundBox;
        internal CheckBox musicBox;
        internal CheckBox backgroundBox;
        internal RadioButton bothButton;
        internal RadioButton portraitButton;
        internal RadioButton landscapeButton;
        private bool contentLoaded;

        public SettingsPage()
        {
            InitializeComponent();

            // Only values above 0 show as checked, so a negative setting shows as off.
            soundBox.IsChecked = AppSettings2.sound > 0;
            musicBox.IsChecked = AppSettings2.music > 0;
            backgroundBox.IsChecked = AppSettings2.particles > 0;
            // An orientation outside 0 to 2 leaves all three radio buttons unchecked.
            bothButton.IsChecked = AppSettings2.orientation == 0;
            portraitButton.IsChecked = AppSettings2.orientation == 1;
            landscapeButton.IsChecked = AppSettings2.orientation == 2;
        }

        private void OnSoundClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state is stored as 0, like
            // unchecked.
            AppSettings2.sound = soundBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnMusicClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.music = musicBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnBackgroundClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.particles = backgroundBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnOrientationClick(object sender, RoutedEventArgs e)
        {
            // The orientation number is taken from the clicked button's Tag, so each button's Tag
            // must match the value the constructor compares it with. A null Tag gives 0 (both),
            // and text that is not a number throws.
            AppSettings2.orientation = Convert.ToInt32((sender as FrameworkElement).Tag);
            AppSettings2.SaveSettings();
        }

        /// <summary>
        /// The contentLoaded flag makes repeated calls do nothing. The fields are set only after
        /// LoadComponent has built the element tree that FindName searches.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (contentLoaded)
                return;

            contentLoaded = true;
            Application.LoadComponent(this, new System.Uri("/Settings.xaml", System.UriKind.Relative));

            soundBox = (CheckBox) FindName("soundBox");
            musicBox = (CheckBox) FindName("musicBox");
            backgroundBox = (CheckBox) FindName("backgroundBox");
            bothButton = (RadioButton) FindName("bothButton");
            portraitButton = (RadioButton) FindName("portraitButton");
            landscapeButton = (RadioButton) FindName("landscapeButton");
        }
    }
}
