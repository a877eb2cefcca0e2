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

            soundBox.IsChecked = AppSettings2.firstLevel > 0;
            musicBox.IsChecked = AppSettings2.firstOffset > 0;
            backgroundBox.IsChecked = AppSettings2.secondLevel > 0;
            bothButton.IsChecked = AppSettings2.thirdOffset == 0;
            portraitButton.IsChecked = AppSettings2.thirdOffset == 1;
            landscapeButton.IsChecked = AppSettings2.thirdOffset == 2;
        }

        private void OnSoundClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.firstLevel = soundBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnMusicClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.firstOffset = musicBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnBackgroundClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.secondLevel = backgroundBox.IsChecked == true ? 1 : 0;
            AppSettings2.SaveSettings();
        }

        private void OnOrientationClick(object sender, RoutedEventArgs e)
        {
            AppSettings2.thirdOffset = Convert.ToInt32((sender as FrameworkElement).Tag);
            AppSettings2.SaveSettings();
        }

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
