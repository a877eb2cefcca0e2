/*
 * A transparent grid that hosts a scroll viewer around a wrap panel of 140 by 140 tiles. Tiles
 * added through AddTile get a tap handler that raises TileTapped with the tapped tile's label and
 * the next tile's label when the tap is allowed. Whenever the grid's size changes, the scroller is
 * set to the grid's Width and Height, and ScrollToItem uses that width to work out rows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace App {
    internal sealed class TileMenu:Grid {
        public ScrollViewer Scroller;
        public WrapPanel TilePanel;
        public int SelectedIndex;
        public TileMenu(double width, double height) {
            Scroller = new ScrollViewer();
            TilePanel = new WrapPanel();
            // The panel starts collapsed and is made visible only after the layout has been set up
            // at the end of the constructor.
            TilePanel.Visibility = System.Windows.Visibility.Collapsed;
            TilePanel.ItemHeight = 140;
            TilePanel.ItemWidth = 140;
            TilePanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Background = new SolidColorBrush(Colors.Transparent);

            SelectedIndex = 0;
            Width = width;
            Height = height;
            VerticalAlignment = System.Windows.VerticalAlignment.Center;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Children.Add(Scroller);
            Scroller.Content = TilePanel;
            Scroller.Background = new SolidColorBrush(Colors.Transparent);
            TilePanel.Background = new SolidColorBrush(Colors.Transparent);
            RowDefinition rd = new RowDefinition();
            // A single auto-sized row and column let the grid size itself to the scroller.
            rd.Height = new GridLength(1, GridUnitType.Auto);
            RowDefinitions.Add(rd);
            ColumnDefinition cd = new ColumnDefinition();
            cd.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinitions.Add(cd);
            SetColumn(Scroller, 0);
            SetRow(Scroller, 0);
            TilePanel.UseLayoutRounding = true;
            TilePanel.Margin = new Thickness(0, 0, 0, 0);
            TilePanel.Visibility = System.Windows.Visibility.Visible;
            this.SizeChanged += new SizeChangedEventHandler(TileMenu_SizeChanged);
        }
        public event TileTappedHandler TileTapped;
        public void ScrollToItem(int i) {
            // Tiles per row come from the scroller width divided by the tile width. For example,
            // 480 / 140 gives 3 columns, so item 7 is in row 2 and the offset is 140 * (2 - 1) =
            // 140, one row above the item. With one column or fewer, the row is the index itself.
            int numColumns = (int)(Scroller.Width / TilePanel.ItemWidth);
            int numRows = (numColumns > 1 ? i / numColumns : i);
            Scroller.ScrollToVerticalOffset(TilePanel.ItemHeight * (numRows-1));
        }
        public void AddTile(MenuTile t) {
            t.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(t_Tap);
            TilePanel.Children.Add(t);
        }
        void t_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            if (sender is MenuTile) {
                MenuTile s = sender as MenuTile;
                // The label is parsed as an integer and used as a child index, so labels are
                // expected to be numeric and to match panel order.
                int i = Convert.ToInt32(s.Label);
                string next = "";
                // Next is filled only when a following tile exists and, while IsSaved is set, only
                // for i below 16. For example, with 20 tiles and IsSaved set, tapping 15 takes
                // tile 16's label, while tapping 16 leaves it empty.
                if (i >= 0 && i < TilePanel.Children.Count - 1) {
                    if (!AppState.IsSaved || i < 16) {
                        next = TilePanel.Children[i + 1].ToString();
                    }
                }
                if (TileTapped != null) {
                    // The event fires only when a handler is attached and the tile is both
                    // available and unlocked.
                    if (s.IsAvailable && !s.IsLocked) {
                        TileTapped(sender, new TileTappedArgs(s.Label, next));
                    }
                }
            }
        }
        public void Resize(double width, double height) {
            this.Width = width;
            this.Height = height;
        }
        public delegate void TileTappedHandler(object sender, TileTappedArgs e);
        void TileMenu_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Copies the grid's assigned Width and Height, not the new size carried by the event.
            Scroller.Width = this.Width;
            Scroller.Height = this.Height;
        }
    }
}
